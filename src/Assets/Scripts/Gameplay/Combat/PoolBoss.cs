/*
 * Keeps, per sound, the AudioSource objects it has created and started. Spawn makes a new
 * GameObject on each call, and Live prunes destroyed entries before every read. The two Despawn
 * overloads destroy either all of one sound's sources or a single transform's object.
 */
using System.Collections.Generic;
using UnityEngine;

// Spawns pooled sounds as playing audio sources, finds them again and despawns them.
public class PoolBoss
{
    /// <summary>
    /// A list may still hold sources destroyed elsewhere, so members read it through Live.
    /// </summary>
    public static readonly Dictionary<PoolNames.MasterAudioSound, List<AudioSource>> _sounds = new Dictionary<PoolNames.MasterAudioSound, List<AudioSource>>();

    static List<AudioSource> Live(PoolNames.MasterAudioSound inSound)
    {
        List<AudioSource> list;
        if (!_sounds.TryGetValue(inSound, out list))
            _sounds[inSound] = list = new List<AudioSource>();
        // Destroyed Unity objects compare equal to null, so this drops them before callers count
        // or index the list.
        list.RemoveAll(s => s == null);
        return list;
    }

    public static AudioSource Spawn(PoolNames.MasterAudioSound inSound)
    {
        AudioSource source = new GameObject(inSound.ToString()).AddComponent<AudioSource>();
        source.Play();
        Live(inSound).Add(source);
        return source;
    }

    public static void Despawn(PoolNames.MasterAudioSound inSound)
    {
        foreach (AudioSource source in Live(inSound))
            Object.Destroy(source.gameObject);
        // Removing the key makes the next Live call start a fresh list.
        _sounds.Remove(inSound);
    }

    public static void Despawn(Transform inTransform)
    {
        if (inTransform == null)
            return;
        // A MasterAudio variation goes back to its group, stopped.
        var variation = inTransform.GetComponent<DarkTonic.MasterAudio.SoundGroupVariation>();
        // A MasterAudio variation is only stopped; its object and the lists stay as they are.
        if (variation != null) { variation.Stop(); return; }
        foreach (List<AudioSource> list in _sounds.Values)
            list.RemoveAll(s => s == null || s.transform == inTransform);
        Object.Destroy(inTransform.gameObject);
    }

    // The component of the first live spawn of that sound.
    public static T AttachBehaviourToComponent<T>(PoolNames.MasterAudioSound inSound) where T : Component
    {
        List<AudioSource> list = Live(inSound);
        return list.Count > 0 ? list[0].GetComponent<T>() : null;
    }
}
