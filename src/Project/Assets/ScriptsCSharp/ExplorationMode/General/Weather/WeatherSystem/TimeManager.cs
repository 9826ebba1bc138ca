using System.Collections;
using UnityEngine;

// The game's running clock: the weather keeps its countdown in the save relative to it.
public class TimeManager : TalneRex.Manager.AbstractGameManager
{
    public static TimeManager Inst;

    public float timer;

    void Awake()
    {
        Inst = this;
    }

    public override IEnumerator Init()
    {
        yield break;
    }

    void Update()
    {
        timer += Time.deltaTime;
    }
}
