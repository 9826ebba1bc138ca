// A boss fight's music: spawned while one of its clips plays.
[System.Serializable]
public class BossMusicController
{
    public MusicManager.MusicClip[] clips = new MusicManager.MusicClip[0];

    public bool isSpawned
    {
        get
        {
            if (!MusicManager.Available)
                return false;
            foreach (MusicManager.MusicClip clip in clips)
                if (MusicManager.Inst.ClipIsPlaying(clip))
                    return true;
            return false;
        }
    }
}
