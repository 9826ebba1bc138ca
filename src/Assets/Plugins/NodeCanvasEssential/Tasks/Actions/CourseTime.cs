using UnityEngine;

// The game's course of time that the tasks run on: the frame's scaled time, so that slowed time slows them.
public static class CourseTime
{
    public static float deltaTime => Time.deltaTime;
}
