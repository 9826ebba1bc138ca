using UnityEngine;

// A forced nock: the bow waits before it lets go of the nock or aim, for at least the locked time.
public partial class Player
{
    public void ForceNock()
    {
        _curTime = _waitToRelease;
    }

    public void LockForceNockTime(float inTime)
    {
        _curTime = Mathf.Max(_curTime, inTime);
    }
}
