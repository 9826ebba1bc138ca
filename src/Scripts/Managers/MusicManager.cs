/*
 * Plays game music through MasterAudio's playlist controller, as a singleton that Init registers.
 * PlayClip maps each MusicClip to a playlist name. For each clip it fades the MasterBus sound
 * group out, brings the playlist volume back to 1.0, starts the playlist, records the clip in
 * _currentClip and raises onPlayClipChange. StopMusic(MusicClip) acts only on the clip that is
 * current, fading the playlist to 0 over a per-clip time from _crossFadeTimes before stopping it.
 * Init must run before the stop and clear methods, because they read the controller it stores.
 */
using AwesomeTechnologies.VegetationSystem;
using DarkTonic.MasterAudio;
using TalneRex.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class MusicManager : AbstractGameManager
{
    /// <summary>
    /// Each boss or area gets its own block of explicit values (100s, 110s and so on), so adding a
    /// member inside a block shifts only the implicit values after it, up to the next explicit one.
    /// music_tut_boss_active is value 122 like TutorialGroundCombatLoop, so PlayClip handles it
    /// through that case and CurrentClip then compares equal to both names.
    /// </summary>
    public enum MusicClip
    {
        None = 0,
        SkirmishLoop,
        MenuLoop,
        // YETI ( 100s )
        YetiIntroLoop = 100,
        YetiStinger,
        YetiCombatLoop,
        Boss_End,
        BossLong_End = 104,
        BossFinal_End = 105,
        // PHOENIX ( 110s )
        PhoenixIntroLoop = 110,
        PhoenixStinger,
        PhoenixGroundCombatLoop,
        PhoenixDownedLoop,
        PhoenixAirCombatLoop,
        // TUTORIAL ( 120s )
        TutorialIntroLoop = 120,
        TutorialStinger,
        TutorialGroundCombatLoop,
        TutorialOnCombatLoop,
        music_tut_boss_active = TutorialGroundCombatLoop, // the tutorial boss's active music, by its clip name
        // BOAR ( 130s )
        BoarIntroLoop = 130,
        BoarStinger,
        BoarCombatLoop,
        BoarCombatAngryLoop,
        BoarDownedLoop,
        // TOWER ( 140s )
        TowerStinger = 140,
        TowerCombatLoop,
        TowerOnCombatLoop,
        TowerDownedLoop,
        // AIR DRAGON ( 150s )
        AirDragonIntroLoop = 150,
        AirDragonStinger,
        AirDragonGroundCombatLoop,
        AirDragonAirCombatLoop,
        AirDragonCombatAngryLoop,
        // CASTLE ( 160s )
        CastleBossTension1Loop = 160,
        CastleBossTension2Loop,
        CastleBossStinger,
        CastleBossGroundCombatLoop,
        CastleBossOnCombatLoop,
        // END BOSS ( 170s )
        EndBossStinger = 170,
        EndBossLavaBossCombatLoop,
        // NORNS 180s
        NornsLoop = 180,
        // ENDINGS ( 1000s )
        Temple_End = 1000,
        HymnCutscene1_End = 1001,
        HymnCutscene2_End = 1002,
        HymnCutscene3_End = 1003,
        HymnCutscene4_End = 1004,
        HymnCutscene5_End = 1005,
        HymnCutscene6_End = 1006,
        HymnCutscene7_End = 1007,
        HymnCutscene8_1_End = 1008,
        HymnCutscene8_2 = 1009,
        MainThemeCredits_End = 1010
    }

    /// <summary>
    /// StopWeather repeats the WeatherPlaylistName text as a literal instead of reading this
    /// constant, so both must change together.
    /// </summary>
    public const string MusicPlaylistName = "PlaylistControllerMusic";
    public const string WeatherPlaylistName = "PlaylistControllerSFX";

    /// <summary>
    /// Times in seconds. fadeOutMusicTime is the MasterBus fade in every FadeOutMusic overload and
    /// the default stop fade in StopMusic(MusicClip). fadeInMusicTime is how long PlayClip takes to
    /// bring the playlist back to 1.0. changeVolumeTime is the ramp SetVolume passes on.
    /// </summary>
    public float fadeOutMusicTime = 2.0f;
    public float fadeInMusicTime = 2.0f;
    public float changeVolumeTime = 0.5f;
    /// <summary>
    /// Last volume accepted by SetVolume; PlayClip does not read it and sets the playlist to 1.0
    /// regardless.
    /// </summary>
    public float _currentVolume = 1.0f;

    /// <summary>
    /// Filled by Init from MasterAudio.PlaylistsController and null until then; ClearMusicQueue and
    /// StopMusic() need it set.
    /// </summary>
    public PlaylistController _playlistControllerMusic;
    public PlaylistController PlaylistControllerMusic
    {
        get
        {
            return _playlistControllerMusic;
        }
    }

    /// <summary>
    /// Raised with the clip now current: the new clip after PlayClip, or None after
    /// StopMusic(MusicClip).
    /// </summary>
    public event Action<MusicClip> onPlayClipChange;

    /// <summary>
    /// Set only by PlayClip and StopMusic(MusicClip); None means no clip is tracked, even while a
    /// playlist is still fading out.
    /// </summary>
    public MusicClip _currentClip = MusicClip.None;
    public MusicClip CurrentClip
    {
        get
        {
            return _currentClip;
        }
    }

    /// <summary>
    /// Gate for SetVolume: only a call naming this clip may change the volume. It starts as None.
    /// </summary>
    public MusicClip _lowPriorityClip = MusicClip.None;
    public bool _musicPlaylistFaded = false;
    public bool _musicPlaylistStopped = false;

    /// <summary>
    /// Assigned in Init; Available, Inst and instance all read it, so they give false or null
    /// before Init has run.
    /// </summary>
    public static MusicManager _inst;

    public static bool Available
    {
        get
        {
            return _inst != null;
        }
    }

    public static MusicManager Inst
    {
        get
        {
            return _inst;
        }
    }

    // Second names that the music triggers and behaviours use.
    public static MusicManager instance => _inst;
    /// <summary>
    /// Forwards subscriptions to onPlayClipChange, so handlers added through either name share one
    /// invocation list.
    /// </summary>
    public event Action<MusicClip> OnClipChange { add => onPlayClipChange += value; remove => onPlayClipChange -= value; }
    public void PlayMusic(MusicClip musicClip) => PlayClip(musicClip);

    public int triggeredClipPlayMax = int.MaxValue;
    /// <summary>
    /// Incremented once per PlayClip call that gets past the None check.
    /// </summary>
    public int PlayClipCount { get; private set; }
    /// <summary>
    /// Per-clip stop fades used by StopMusic(MusicClip); a clip with no entry falls back to
    /// fadeOutMusicTime.
    /// </summary>
    public Dictionary<MusicClip, float> _crossFadeTimes = new Dictionary<MusicClip, float>();

    /// <summary>
    /// True only when a real clip is the tracked one and the controller reports playing. For
    /// example, once StopMusic(clip) starts a fade, _currentClip is None, so this is false even
    /// while the sound is still fading.
    /// </summary>
    public bool ClipIsPlaying(MusicClip musicClip)
    {
        return musicClip != MusicClip.None && _currentClip == musicClip && _playlistControllerMusic != null && _playlistControllerMusic.IsPlaying;
    }

    /// <summary>
    /// Overwrites any earlier value for the clip; a value of 0 or less makes StopMusic(MusicClip)
    /// stop at once instead of fading.
    /// </summary>
    public void SetCurrentCrossFadeTime(MusicClip musicClip, float fadeTime)
    {
        _crossFadeTimes[musicClip] = fadeTime;
    }

    // Stops the clip if it is the one playing, fading out over its cross-fade time (fadeOutMusicTime unless set).
    public void StopMusic(MusicClip musicClip)
    {
        // A clip that is not the current one, or not playing, is ignored, so stopping a stale clip
        // cannot cut off newer music.
        if (!ClipIsPlaying(musicClip))
            return;
        // Example: with no entry for YetiCombatLoop, fadeTime is fadeOutMusicTime (2.0); after
        // SetCurrentCrossFadeTime(YetiCombatLoop, 0.5) it is 0.5.
        float fadeTime = _crossFadeTimes.TryGetValue(musicClip, out var t) ? t : fadeOutMusicTime;
        // Cleared before the fade starts, because FadeThenStop stops the playlist only if this is
        // still None when its wait ends.
        _currentClip = MusicClip.None;
        if (fadeTime <= 0f)
            StopMusic();
        else
            StartCoroutine(FadeThenStop(fadeTime));
        // Subscribers hear None right away, not when the fade finishes.
        onPlayClipChange?.Invoke(_currentClip);
    }

    /// <summary>
    /// Lowers the playlist volume to 0 over fadeTime, waits that long, then stops only if no clip
    /// was played in the meantime. Example: a stop at t=0 with 2.0 seconds, then
    /// PlayClip(BoarCombatLoop) at t=1, sets _currentClip again, so at t=2 the check fails and the
    /// new playlist keeps playing; PlayClip has already issued its own fade back to 1.0.
    /// </summary>
    IEnumerator FadeThenStop(float fadeTime)
    {
        MasterAudio.FadeInPlaylist(0f, fadeTime);
        yield return new WaitForSeconds(fadeTime);
        if (_currentClip == MusicClip.None)
            StopMusic();
    }

    /// <summary>
    /// Registers this object as the singleton and caches MasterAudio's playlist controller, then
    /// yields one frame. Members that touch the controller assume this has run.
    /// </summary>
    public override IEnumerator Init()
    {
        _inst = this;
        _playlistControllerMusic = MasterAudio.PlaylistsController;

        Debug.Log("MusicManager: Initialized");
        yield return null;
    }

    public void PlayClip(MusicClip musicClip)
    {
        switch (musicClip)
        {
            // In Some Cases we don't know what kind of Music we want to play
            // E.x : Music should be changed depend on what surfaceType we walk on.
            // Althougth we can check On Update(), but it will modify music 'constantly'.
            // Whatever we really want is only return if the music is as same as last one.
            // In These kind of cases, we use this section.
            case MusicClip.None:
                // Returning here also skips PlayClipCount and onPlayClipChange, so None leaves all
                // state unchanged.
                return;

            // Each case follows the same order. It fades the MasterBus group out over
            // fadeOutMusicTime, then brings the playlist volume back to 1.0 over fadeInMusicTime,
            // since an earlier stop fade may have left it at 0. It then starts the playlist by
            // name and records the clip so ClipIsPlaying and StopMusic(MusicClip) can match it.
            // The name string must match the MasterAudio playlist exactly.
            case MusicClip.SkirmishLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("SkirmishLoop");
                _currentClip = MusicClip.SkirmishLoop;
                break;
            case MusicClip.MenuLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("MenuLoop");
                _currentClip = MusicClip.MenuLoop;
                break;


            // YETI
            case MusicClip.YetiIntroLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("YetiIntroLoop");
                _currentClip = MusicClip.YetiIntroLoop;
                break;
            case MusicClip.YetiStinger:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("YetiStinger");
                _currentClip = MusicClip.YetiStinger;
                break;
            case MusicClip.YetiCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("YetiCombatLoop");
                _currentClip = MusicClip.YetiCombatLoop;
                break;
            case MusicClip.Boss_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Boss_End");
                _currentClip = MusicClip.Boss_End;
                break;
            case MusicClip.BossLong_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("BossLong_End");
                _currentClip = MusicClip.BossLong_End;
                break;
            case MusicClip.BossFinal_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("BossFinal_End");
                _currentClip = MusicClip.BossFinal_End;
                break;

            // NornsLoop (180) sits among the Yeti cases; switch order does not matter since each
            // case matches one value.
            case MusicClip.NornsLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("NornsLoop");
                _currentClip = MusicClip.NornsLoop;
                break;
            

            // PHOENIX
            case MusicClip.PhoenixIntroLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("PhoenixIntroLoop");
                _currentClip = MusicClip.PhoenixIntroLoop;
                break;
            case MusicClip.PhoenixStinger:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("PhoenixStinger");
                _currentClip = MusicClip.PhoenixStinger;
                break;
            case MusicClip.PhoenixGroundCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("PhoenixGroundCombatLoop");
                _currentClip = MusicClip.PhoenixGroundCombatLoop;
                break;
            // This case leaves out FadeOutMusic, so whatever plays on MasterBus is not faded
            // before the loop starts. The same holds for AirDragonAirCombatLoop,
            // CastleBossTension2Loop, CastleBossGroundCombatLoop and EndBossLavaBossCombatLoop.
            case MusicClip.PhoenixDownedLoop:
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("PhoenixDownedLoop");
                _currentClip = MusicClip.PhoenixDownedLoop;
                break;
            case MusicClip.PhoenixAirCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("PhoenixAirCombatLoop");
                _currentClip = MusicClip.PhoenixAirCombatLoop;
                break;


            // TUTORIAL
            case MusicClip.TutorialIntroLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("TutorialIntroLoop");
                _currentClip = MusicClip.TutorialIntroLoop;
                break;
            case MusicClip.TutorialStinger:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("TutorialStinger");
                _currentClip = MusicClip.TutorialStinger;
                break;
            // Also reached for music_tut_boss_active, which shares value 122.
            case MusicClip.TutorialGroundCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("TutorialGroundCombatLoop");
                _currentClip = MusicClip.TutorialGroundCombatLoop;
                break;
            case MusicClip.TutorialOnCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("TutorialOnCombatLoop");
                _currentClip = MusicClip.TutorialOnCombatLoop;
                break;


            // BOAR
            case MusicClip.BoarIntroLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("BoarIntroLoop");
                _currentClip = MusicClip.BoarIntroLoop;
                break;
            case MusicClip.BoarStinger:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("BoarStinger");
                _currentClip = MusicClip.BoarStinger;
                break;
            case MusicClip.BoarCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("BoarCombatLoop");
                _currentClip = MusicClip.BoarCombatLoop;
                break;
            case MusicClip.BoarCombatAngryLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("BoarCombatAngryLoop");
                _currentClip = MusicClip.BoarCombatAngryLoop;
                break;
            case MusicClip.BoarDownedLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("BoarDownedLoop");
                _currentClip = MusicClip.BoarDownedLoop;
                break;


            // TOWER
            case MusicClip.TowerStinger:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("TowerStinger");
                _currentClip = MusicClip.TowerStinger;
                break;
            case MusicClip.TowerCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("TowerCombatLoop");
                _currentClip = MusicClip.TowerCombatLoop;
                break;
            case MusicClip.TowerOnCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("TowerOnCombatLoop");
                _currentClip = MusicClip.TowerOnCombatLoop;
                break;
            case MusicClip.TowerDownedLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("TowerDownedLoop");
                _currentClip = MusicClip.TowerDownedLoop;
                break;


            // AIR DRAGON
            case MusicClip.AirDragonIntroLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("AirDragonIntroLoop");
                _currentClip = MusicClip.AirDragonIntroLoop;
                break;
            case MusicClip.AirDragonStinger:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("AirDragonStinger");
                _currentClip = MusicClip.AirDragonStinger;
                break;
            case MusicClip.AirDragonGroundCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("AirDragonGroundCombatLoop");
                _currentClip = MusicClip.AirDragonGroundCombatLoop;
                break;
            case MusicClip.AirDragonAirCombatLoop:
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("AirDragonAirCombatLoop");
                _currentClip = MusicClip.AirDragonAirCombatLoop;
                break;
            case MusicClip.AirDragonCombatAngryLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("AirDragonCombatAngryLoop");
                _currentClip = MusicClip.AirDragonCombatAngryLoop;
                break;


            // CASTLE
            case MusicClip.CastleBossTension1Loop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("CastleBossTension1Loop");
                _currentClip = MusicClip.CastleBossTension1Loop;
                break;
            case MusicClip.CastleBossTension2Loop:
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("CastleBossTension2Loop");
                _currentClip = MusicClip.CastleBossTension2Loop;
                break;
            case MusicClip.CastleBossStinger:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("CastleBossStinger");
                _currentClip = MusicClip.CastleBossStinger;
                break;
            case MusicClip.CastleBossGroundCombatLoop:
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("CastleBossGroundCombatLoop");
                _currentClip = MusicClip.CastleBossGroundCombatLoop;
                break;
            case MusicClip.CastleBossOnCombatLoop:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("CastleBossOnCombatLoop");
                _currentClip = MusicClip.CastleBossOnCombatLoop;
                break;


            // END BOSS
            case MusicClip.EndBossStinger:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("EndBossStinger");
                _currentClip = MusicClip.EndBossStinger;
                break;
            case MusicClip.EndBossLavaBossCombatLoop:
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("EndBossLavaBossCombatLoop");
                _currentClip = MusicClip.EndBossLavaBossCombatLoop;
                break;


            // ENDING
            case MusicClip.Temple_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Temple_End");
                _currentClip = MusicClip.Temple_End;
                break;
            // From here the playlist names differ from the enum names: they use hyphens, and 8_1
            // becomes 8.1.
            case MusicClip.HymnCutscene1_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene1_End");
                _currentClip = MusicClip.HymnCutscene1_End;
                break;
            case MusicClip.HymnCutscene2_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene2_End");
                _currentClip = MusicClip.HymnCutscene2_End;
                break;
            case MusicClip.HymnCutscene3_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene3_End");
                _currentClip = MusicClip.HymnCutscene3_End;
                break;
            case MusicClip.HymnCutscene4_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene4_End");
                _currentClip = MusicClip.HymnCutscene4_End;
                break;
            case MusicClip.HymnCutscene5_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene5_End");
                _currentClip = MusicClip.HymnCutscene5_End;
                break;
            case MusicClip.HymnCutscene6_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene6_End");
                _currentClip = MusicClip.HymnCutscene6_End;
                break;
            case MusicClip.HymnCutscene7_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene7_End");
                _currentClip = MusicClip.HymnCutscene7_End;
                break;
            case MusicClip.HymnCutscene8_1_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene8.1_End");
                _currentClip = MusicClip.HymnCutscene8_1_End;
                break;
            // The enum member has no _End suffix, but the playlist name it starts does.
            case MusicClip.HymnCutscene8_2:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("Hymn-Cutscene8.2_End");
                _currentClip = MusicClip.HymnCutscene8_2;
                break;
            case MusicClip.MainThemeCredits_End:
                FadeOutMusic();
                MasterAudio.FadeInPlaylist(1.0f, fadeInMusicTime);
                MasterAudio.StartPlaylist("MainTheme-Credits_End");
                _currentClip = MusicClip.MainThemeCredits_End;
                break;
        }

        // Counted even when the same clip was already current, since no case compares against
        // _currentClip first.
        PlayClipCount++;

        // Learn : When Play new clip( = When _currentClip is changed ), we should let other instances to know it
        // Commonly, it is for updating 'PermanenetData'
        if (onPlayClipChange != null)
        {
            onPlayClipChange(_currentClip);
        }
    }

    /// <summary>
    /// Stops whatever playlist the controller has loaded, with the same effect as StopMusic(); a
    /// null PlaylistName skips the call.
    /// </summary>
    public void ClearMusicQueue()
    {
        if (_playlistControllerMusic.PlaylistName != null)
        {
            MasterAudio.StopPlaylist(_playlistControllerMusic.PlaylistName);
        }
    }

    /// <summary>
    /// Example: while _lowPriorityClip is still None, SetVolume(None, 0.3) stores 0.3 and ramps to
    /// it over changeVolumeTime, while a call with any other clip does nothing.
    /// </summary>
    public void SetVolume(MusicClip musicClip, float volume)
    {
        if (_lowPriorityClip == musicClip)
        {
            _currentVolume = volume;

            MasterAudio.SetPlaylistVolume(_currentVolume, changeVolumeTime);
        }
    }

    public void StopAndClearMusicAndWeather()
    {
        // Only fades the playlist volume to 0 over 2 seconds; no StopPlaylist call is made here.
        FadeAllPlaylists(0.0f, 2.0f);
    }

    /// <summary>
    /// Stops at once with no fade. StopMusic(MusicClip) uses it for fade times of 0 or less and at
    /// the end of FadeThenStop. It does not change _currentClip.
    /// </summary>
    public void StopMusic()
    {
        if (_playlistControllerMusic.PlaylistName != null)
        {
            MasterAudio.StopPlaylist(_playlistControllerMusic.PlaylistName);
        }
    }

    public void StopWeather()
    {
        // Looks up the second controller by the WeatherPlaylistName text and stops its playlist if
        // it has a name.
        var weatherPlaylist = MasterAudio.GrabPlaylist("PlaylistControllerSFX");
        if (weatherPlaylist.PlaylistName != null)
        {
            MasterAudio.StopPlaylist(weatherPlaylist.PlaylistName);
        }
    }

    /// <summary>
    /// Fades every sound in the MasterBus group, not only the music playlist, over
    /// fadeOutMusicTime; PlayClip calls this before most clips.
    /// </summary>
    public void FadeOutMusic()
    {
        MasterAudio.FadeOutAllOfSound("MasterBus", fadeOutMusicTime);
    }

    /// <summary>
    /// Fades only if musicClip is the current one, so a late call for an earlier clip leaves newer
    /// music alone.
    /// </summary>
    public void FadeOutMusic(MusicClip musicClip)
    {
        if (_currentClip == musicClip)
        {
            MasterAudio.FadeOutAllOfSound("MasterBus", fadeOutMusicTime);
        }
    }

    /// <summary>
    /// Same check against a set of clips; an empty list never fades, and the list must not be null.
    /// </summary>
    public void FadeOutMusic(List<MusicClip> musicClips)
    {
        if (musicClips.Contains(_currentClip))
        {
            MasterAudio.FadeOutAllOfSound("MasterBus", fadeOutMusicTime);
        }
    }

    /// <summary>
    /// FadeInPlaylist sets a volume target, so the same call fades both up and down; a volume of 0
    /// fades out.
    /// </summary>
    public void FadeAllPlaylists(float volume, float fadeTime)
    {
        MasterAudio.FadeInPlaylist(volume, fadeTime);
    }

    public void FadeWeatherPlaylist(float volume, float fadeTime)
    {
        
    }

    public void Update()
    {
    }
}
