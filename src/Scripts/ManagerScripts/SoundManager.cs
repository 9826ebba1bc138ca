/*
 * Plays each sound once through MasterAudio by sound group name, with no handle kept.
 * PlaySoundEffect and the cursor shortcut pass an effect's enum name, and Broadcast passes the
 * given sound name.
 */
using DarkTonic.MasterAudio;

/// <summary>
/// ToString of each member is the group that plays, so renaming a member changes which group is
/// asked for.
/// </summary>
public enum SoundEffect
{
    MenuBack,
    MenuSelect,
    UIMoveCursor
}

public static class SoundKeys
{
    public const string Play2DSound = "Play2DSound";
    public const string MapOpen = "MapOpen";
    public const string MapNoteSelect = "MapNoteSelect";
}

namespace TalneRex.Manager
{
    // The menus' sounds, played through MasterAudio by group name.
    public partial class SoundManager
    {
        public static readonly SoundManager Instance = new SoundManager();
        public static SoundManager Inst => Instance;

        public void PlaySoundEffect(SoundEffect inEffect)
        {
            MasterAudio.PlaySoundAndForget(inEffect.ToString());
        }

        public void PlayUIMoveCursorClip()
        {
            PlaySoundEffect(SoundEffect.UIMoveCursor);
        }

        public void Broadcast(string inMessage, string inSound)
        {
            // Any other message plays nothing.
            if (inMessage == SoundKeys.Play2DSound)
                MasterAudio.PlaySoundAndForget(inSound);
        }
    }
}
