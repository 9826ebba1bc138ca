/*
 * On Awake, sets the named Animator bool to boolValue, waits a random number of seconds between
 * randTime.x and randTime.y, then sets it false.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;

public class RandomStartTimeBool : MonoBehaviour {

    public Animator target;
    public Vector2 randTime;
    public string boolName;
    public bool boolValue;

    public float _time;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake () {
        StopAllCoroutines ();
        StartCoroutine (WaitToStart());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitToStart () {
        target.SetBool (boolName, boolValue);
        yield return new WaitForSeconds (Random.Range (randTime.x, randTime.y));
        target.SetBool (boolName, false);
    }
}
