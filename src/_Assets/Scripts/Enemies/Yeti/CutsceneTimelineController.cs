using UnityEngine;

// The timeline part of a cutscene, told which boss battle it ends.
public class CutsceneTimelineController : MonoBehaviour
{
    public Boss bossBattle;
}
