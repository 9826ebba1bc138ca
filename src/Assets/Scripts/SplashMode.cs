using UnityEngine;
using System.Collections;
using TalneRex.Manager.GameEvent;
using TalneRex.Data;
using TalneRex.MathUnit;

public class SplashMode : MonoBehaviour
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator Start() {
        GameMain.Instance();

        yield return new WaitForSecondsRealtime(5f);
    }
}
