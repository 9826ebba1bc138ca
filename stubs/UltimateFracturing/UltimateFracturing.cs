// Stand-in for Ultimate Fracturing: fractured objects that collapse or explode, and the timers that remove their chunks, as the game uses them.
using Obi;
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
    public GameObject container;
    public ObiSolver obiSolver;
    public float PercentBroken;
    public void CollapseTarget() => PercentBroken = 1f;
    public void ExplodeTarget(Vector3 position, float force, float radius) => PercentBroken = 1f;
}

namespace UltimateFracturing
{
    public enum TimerType { Normal, InstaSink }

    // Counts down once per frame (the engine's Update or a manager calling Update), then removes the chunk.
    public class DieTimer : MonoBehaviour
    {
        public float SecondsToDie;
        public TimerType timerType;
        float elapsed; int lastFrame = -1;
        public void Update()
        {
            if (this == null || lastFrame == Time.frameCount) return;
            lastFrame = Time.frameCount;
            elapsed += Time.deltaTime;
            if (timerType == TimerType.InstaSink || elapsed >= SecondsToDie) Destroy(gameObject);
        }
    }
}
