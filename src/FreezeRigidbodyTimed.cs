/*
 * Makes a rigidbody kinematic for freezeTimer seconds, at Start and when a scene is about to load,
 * then gives back the kinematic flag it had before. Start and Freeze save the flag and set the
 * countdown, and Update counts down and restores it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
public class FreezeRigidbodyTimed : MonoBehaviour
{
    public float freezeTimer;
    public bool freezeOnStart;
    public bool freezeOnSceneLoad;
    public float _currentTime;
    public bool _kinematic;
    public Rigidbody _rb;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (freezeOnStart)
        {
            _rb = GetComponent<Rigidbody>();
            _kinematic = _rb.isKinematic;
            _rb.isKinematic = true;
            _currentTime = freezeTimer;
        }
        
        if (freezeOnSceneLoad)
            GameMain.Inst.onSceneAboutToLoad += Freeze;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Freeze(GameScene inCurrent, GameScene inNew)
    {
        if (_rb == null)
        {
            _rb = GetComponent<Rigidbody>();
            if (_rb != null)
                _kinematic = _rb.isKinematic;
        }

        if (_rb != null)
        {
            _rb.isKinematic = true;
            _currentTime = freezeTimer;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (_currentTime > 0)
            _currentTime -= Time.deltaTime;
        else if (_rb != null)
        {
            _rb.isKinematic = _kinematic;
            // Clearing _rb makes the restore happen once, and lets the next Freeze read the flag
            // again.
            _rb = null;
        }
    }
}
