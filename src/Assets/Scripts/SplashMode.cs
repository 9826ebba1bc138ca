/*
 * Holds the splash scene for five real-time seconds, unaffected by time scale, then has GameMain
 * load the menu scene.
 */
using UnityEngine;
using System.Collections;
using TalneRex.Data;

public class SplashMode : MonoBehaviour
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator Start() {
        GameMain _gameMain = GameMain.inst;

        yield return new WaitForSecondsRealtime(5f);

        _gameMain.LoadScene(_gameMain.m_MenuSceneName);
    }
}
