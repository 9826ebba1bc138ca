using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace TalneRex.Manager
{
    public partial class VibrationManager : MonoBehaviour
    {
        [Serializable]
        public struct CuveVibrationSetting
        {
            public AnimationCurve animationCurve;

            public bool useCurve;
        }
        
        
        [Serializable]
        public enum TriggerEffect
        {
            None,
            Weapon,
            Vibration,
            Feedback
        }

        [Serializable]
        public struct TriggerEffectFeedbackParam
        {
            [Range(0, 9), Tooltip("Position where the strength of target trigger start changing (0~9).")]
            public byte position;

            [Range(0, 8), Tooltip("Strength that the motor arm pushes back target trigger (0~8 (0: Same as Off mode)).")]
            public byte strength;
        }
        
        [Serializable]
        public struct TriggerEffectWeaponParam
        {
            [Range(2, 7), Tooltip("Position where the stiffness of triger start changing (2~7).")]
            public byte startPosition;

            [Range(1, 8), Tooltip("Position where the stiffness of trigger finish changing (startPosition+1~8).")]
            public byte endPosition;

            [Range(0, 8), Tooltip("Strength of gun trigger (0~8 (0: Same as Off mode)).")]
            public byte strength;
        }
        
        [Serializable]
        public struct TriggerEffectVibrationParam
        {
            [Range(0, 9), Tooltip("Position where the motor arm start vibrating (0~9).")]
            public byte position;

            [Range(0, 8), Tooltip("Vibration amplitude (0~8 (0: Same as Off mode)).")]
            public byte amplitude;

            [Range(0, 255), Tooltip("Vibration frequency (0~255[Hz] (0: Same as Off mode)).")]
            public byte frequency;
        }
        
        [Serializable]
        public struct TriggerEffectParams
        {
            [Tooltip("Weapon type is like a shotgun that stiffness will hapeen between start and end. Once over the end then no stiffness\nVibration type is like a machine gun that trigger will keep vibrating\nFeedback type is like bow that stiffness will always there")]
            public TriggerEffect type;
            public TriggerEffectWeaponParam weaponParams;
            public TriggerEffectVibrationParam vibrationParams;
            public TriggerEffectFeedbackParam feedbackParams;
        }

        [Serializable]
        public class VibrationSetting
        {
            [Tooltip("Name for this setting. If we want to play automatic from MasterAudio, then this need to match with MasterAudio group name.")]
            public string name;

            [Tooltip("Vibration wav clip. PS5 can use this for controller vibration")]
            public AudioClip vibrationClip;

            [Tooltip("Vibration wav clip is loop or not")]
            public bool vibrationClipLoop;

            [Tooltip("Also play the sound from MasterAudio on Controller speaker.")]
            public bool masterAudioToSpeaker;

            [Tooltip("Controller speaker wav clip. If we have this, then we will not play from master audio.")]
            public AudioClip speakerClip;

            [Tooltip("Controller speaker wav clip is loop or not")]
            public bool speakerClipLoop;

            [Tooltip("Can play from beginning while this wav is already playing?")]
            public bool interruptableWav;

            [Tooltip("Vibration intensity for PS4, PS5 and XBOX one. This is used when the vibration wav can not be used. X is large motor and Y is small motor.")]
            public Vector2 intensity;

            [Tooltip("The distance to fade out vibration. 0 means no distance fade")]
            public float distanceFade;

            [Tooltip("How long this vibration lest. 0 means infinite and need to call StopVibration")]
            public float duration;

            public CuveVibrationSetting intensityXCurve;
            public CuveVibrationSetting intensityYCurve;
            public CuveVibrationSetting pitchCurve;
            public CuveVibrationSetting volumeCurve;
            public CuveVibrationSetting distanceFadeCurve;
        }
        
        public class ActiveVibration
        {
            [Tooltip("Vibration intensity for PS4, PS5 and XBOX one. This is used when the vibration wav can not be used. X is large motor and Y is small motor.")]
            public Vector2 intensity;

            public System.Action resetCallback;

            public string vibrationTag;
            public float lerpSpeed = 1;
            public float _defaultLerpSpeed = 1;
            public int _priority;
            
            public VibrationSetting _setting;
            public Transform _source;
            public float _countdown;
            public int _count;
            public bool _pause;

            public float _originalVibrationVolume;
            public float _originalSpeakerVolume;

            public VibrationSetting Setting { get { return _setting; } }
            public Transform Source { get { return _source; } }
            public float Countdown { get { return _countdown; } set { _countdown = value; } }
            public int Count { get { return _count;  } set { _count = value; } }
            public bool Loop { get { return _setting != null && _setting.duration <= 0; } }
            public bool Pause { get { return _pause; } set { _pause = value; } }
            public float OriginalVibrationVolume { get { return _originalVibrationVolume; } set { _originalVibrationVolume = value; } }
            public float OriginalSpeakerVolume { get { return _originalSpeakerVolume; } set { _originalSpeakerVolume = value; } }

            // Ends the vibration at once; with inCallReset its owner hears that it was reset.
            public void ForceStop(bool inCallReset)
            {
                if (!inCallReset)
                    resetCallback = null;
                VibrationManager.Remove(this);
            }

            public bool Init(VibrationSetting inSetting, Transform inSource)
            {
                _setting = inSetting;
                _source = inSource;
                _countdown = inSetting.duration;
                _count = 0;
                _pause = false;

                if (Inst.gamepadLightControl != null &&
                    Inst.gamepadLightControl.isActiveAndEnabled)
                {
                    Inst.gamepadLightControl.StartUseColor(new Vector3(1, 1, 0));
                }
                
                if (inSetting.vibrationClip)
                {
                    if (MasterAudio.GroupIsPlaying(inSetting.vibrationClip.name))
                    {
                        if (Inst.LOGVIBRATION)
                        {
                            Debug.Log("play vibration " + inSetting.vibrationClip.name + " but seems it is already playing. Reset volume to 0."); 
                        }
                        
                        MasterAudio.ChangeGroupVolumeToAbsolute(inSetting.vibrationClip.name, 0);
                        MasterAudio.SetMuteGroup(inSetting.vibrationClip.name, false);
                        MasterAudio.ResetGroupVolume(inSetting.vibrationClip.name);
                    }
                    else
                    {
                        if (Inst.LOGVIBRATION)
                        {
                            Debug.Log("play vibration " + inSetting.vibrationClip.name);
                        }

                        MasterAudio.ChangeGroupVolumeToAbsolute(inSetting.vibrationClip.name, 0);
                        MasterAudio.SetMuteGroup(inSetting.vibrationClip.name, false);
                        MasterAudio.ResetGroupVolume(inSetting.vibrationClip.name);
                        
                        MasterAudio.PlaySound(inSetting.vibrationClip.name, inSource, null, 0, null, inSetting.vibrationClipLoop);
                    }

                    if (inSetting.masterAudioToSpeaker && !inSetting.speakerClip)
                    {
                        if (!string.IsNullOrEmpty(inSetting.name) && !MasterAudio.GroupIsPlaying(inSetting.name))
                        {
                            if (Inst.LOGVIBRATION)
                            {
                                Debug.Log("play vibration " + inSetting.name + " but it's not playing");
                            }
                            
                            MasterAudio.PlaySound(inSetting.name, inSource, null, 0, null, false);
                        }
                    }
                }

                if (inSetting.speakerClip)
                {
                    if (MasterAudio.GroupIsPlaying(inSetting.speakerClip.name))
                    {
                        if (Inst.LOGVIBRATION)
                        {
                            Debug.Log("play vibration speaker " + inSetting.speakerClip.name + " but it's already playing. reset volume to 0."); 
                        }
                        
                        MasterAudio.ChangeGroupVolumeToAbsolute(inSetting.speakerClip.name, 0);
                        MasterAudio.SetMuteGroup(inSetting.speakerClip.name, false);
                        MasterAudio.ResetGroupVolume(inSetting.speakerClip.name);
                    }
                    else
                    {
                        if (Inst.LOGVIBRATION)
                        {
                            Debug.Log("play vibration speaker " + inSetting.speakerClip.name);
                        }

                        MasterAudio.ChangeGroupVolumeToAbsolute(inSetting.speakerClip.name, 0);
                        MasterAudio.SetMuteGroup(inSetting.speakerClip.name, false);
                        MasterAudio.ResetGroupVolume(inSetting.speakerClip.name);
                        
                        MasterAudio.PlaySound(inSetting.speakerClip.name, inSource, null, 0, null, inSetting.speakerClipLoop);
                    }
                }
                
                return true;
            }

            public void Reset(VibrationManager inManager)
            {
                _setting = null;
                _source = null;
                
                if (resetCallback != null)
                {
                    resetCallback();
                    resetCallback = null;
                }

                _originalVibrationVolume = 1;
            }

            public void SetIntensityVolumePitch(float inLargeIntensity, float inSmallIntensity, float inVolume, float inPitch = 1, float inPanStereo = 0)
            {
                if (_setting == null || UnityEngine.Mathf.Approximately(inVolume, 0))
                {
                    if (_setting != null && _setting.speakerClip != null)
                    {
                        if (MasterAudio.SongsIsPlaying(_setting.speakerClip.name))
                        {
                            MasterAudio.StopPlaylist(_setting.speakerClip.name);
                            MasterAudio.DeactivateGroup(_setting.speakerClip.name);
                        }
                    }
                }
                else
                {
                    if (_setting != null)
                    {
                        if (_setting.speakerClip != null)
                        {
                            int panType = 0;
                            if (_setting.vibrationClip != null)
                            {
                                if (MasterAudio.GetGroupBusVoiceLimit(_setting.vibrationClip.name) == 9999)
                                {
                                    panType = 2;
                                }
                            }
                            
                            MasterAudio.ChangeGroupVolumeToAbsolute(_setting.speakerClip.name, inVolume);
                            MasterAudio.SetGroupPitch(_setting.speakerClip.name, inPitch);
                            MasterAudio.ChangeGroupPan(_setting.speakerClip.name, panType, inPanStereo);
                            MasterAudio.ResetGroupVolume(_setting.speakerClip.name);
                        }

                        if (_setting.masterAudioToSpeaker ||
                            _setting.vibrationClip != null)
                        {
                            if (!string.IsNullOrEmpty(_setting.name))
                            {
                                int panType = 0;
                                if (_setting.vibrationClip != null)
                                {
                                    if (MasterAudio.GetGroupBusVoiceLimit(_setting.vibrationClip.name) == 9999)
                                    {
                                        panType = 2;
                                    }
                                }
                                
                                if (_setting.vibrationClip != null)
                                {
                                    MasterAudio.ChangeGroupVolumeToAbsolute(_setting.name, 0);
                                }
                                else
                                {
                                    MasterAudio.ChangeGroupVolumeToAbsolute(_setting.name, inVolume);
                                }
                                
                                MasterAudio.SetGroupPitch(_setting.name, inPitch);
                                MasterAudio.ChangeGroupPan(_setting.name, panType, inPanStereo);
                                MasterAudio.ResetGroupVolume(_setting.name);
                            }
                        }
                        
                        if (_setting.vibrationClip != null)
                        {
                            int panType = 0;
                            if (_setting.vibrationClip != null)
                            {
                                if (MasterAudio.GetGroupBusVoiceLimit(_setting.vibrationClip.name) == 9999)
                                {
                                    panType = 2;
                                }
                            }
                            
                            MasterAudio.ChangeGroupVolumeToAbsolute(_setting.vibrationClip.name, inVolume);
                            MasterAudio.SetGroupPitch(_setting.vibrationClip.name, inPitch);
                            MasterAudio.ChangeGroupPan(_setting.vibrationClip.name, panType, inPanStereo);
                            MasterAudio.ResetGroupVolume(_setting.vibrationClip.name);
                        }
                    }
                }
            }
        }
        
        public static VibrationManager inst;

        public bool LOGVIBRATION;
        public GamepadLightControl gamepadLightControl;
        public ActiveVibration _nextLevel = new ActiveVibration();
        public string _activeTag;
        
        public VibrationSetting[] settings;
        
        public Dictionary<string, VibrationSetting> _settings;
        public Queue<ActiveVibration> _recycleActiveVibration;
        public List<ActiveVibration> _active;
        public bool _pause;
        public float _intensity;
        public bool _adaptiveTrigger;

        public bool Pause { get { return _pause; } set { _pause = value; } }
        public static VibrationManager Inst { get { return inst; } }
        public static bool Available
        {
            get
            {
                if (VibrationManager.Inst)
                {
                    return true;
                }

                return false;
            }
        }

        public float Intensity
        {
            get
            {
                return _intensity;
            }
            set
            {
                _intensity = value;
            }
        }

        public bool AdaptiveTrigger
        {
            get { return _adaptiveTrigger; }
            set
            {
                _adaptiveTrigger = value;
            }
        }

        public void Awake()
        {
            _recycleActiveVibration = new Queue<ActiveVibration>();
            _active = new List<ActiveVibration>();

            _settings = new Dictionary<string, VibrationSetting>();
            if (settings != null)
            {
                for (int i = 0; i < settings.Length; ++i)
                {
                    if (settings[i] != null && !string.IsNullOrEmpty(settings[i].name))
                    {
                        _settings[settings[i].name] = settings[i];
                    }
                }
            }
            
            inst = this;
        }

        public void OnDestroy()
        {
            if (inst == this)
            {
                inst = null;
            }
        }

        public void ResetAll()
        {
            for (int i = _active.Count - 1; i >= 0; --i)
            {
                _active[i].Reset(this);
                _recycleActiveVibration.Enqueue(_active[i]);
                _active.RemoveAt(i);
            }
        }

        public static void Remove(ActiveVibration inVibration)
        {
            if (inVibration == null || inst == null || !inst._active.Remove(inVibration))
                return;
            inVibration.Reset(inst);
            inst._recycleActiveVibration.Enqueue(inVibration);
        }

        public VibrationManager.ActiveVibration SetVibration(string inTag, Transform inSource, DarkTonic.MasterAudio.MasterAudio.AudioInfo inAudioInfo, System.Action inResetCallback)
        {
            VibrationSetting setting;
            if (_settings.TryGetValue(inTag, out setting))
            {
                ActiveVibration av;
                if (_recycleActiveVibration.Count > 0)
                {
                    av = _recycleActiveVibration.Dequeue();
                }
                else
                {
                    av = new ActiveVibration();
                }

                av.resetCallback = inResetCallback;
                
                av.Init(setting, inSource);
                _active.Add(av);

                return av;
            }
            
            return null;
        }

        public void SetVibrationNoReturn(string inTag, Transform inSource, DarkTonic.MasterAudio.MasterAudio.AudioInfo inAudioInfo)
        {
            SetVibration(inTag, inSource, inAudioInfo, null);
        }

        public ActiveVibration GetActiveVibration(string inTag, Transform inSource)
        {
            for (int i = 0; i < settings.Length; ++i)
            {
                if (settings[i].name.Equals(inTag))
                {
                    return GetActiveVibration(settings[i], inSource);
                }
            }
            
            return null;
        }

        public ActiveVibration GetActiveVibration(VibrationSetting inSetting, Transform inSource)
        {
            for (int i = 0; i < _active.Count; ++i)
            {
                if (_active[i]._source == inSource &&
                    _active[i]._setting == inSetting)
                {
                    return _active[i];
                }
            }
            
            return null;
        }
        
        public void StopVibration(string inTag, Transform inSource)
        {
            for (int i = _active.Count - 1; i >= 0; --i)
            {
                if (_active[i]._source == inSource &&
                    _active[i]._setting.name.Equals(inTag))
                {
                    _active[i].Reset(this);
                    _recycleActiveVibration.Enqueue(_active[i]);
                    _active.RemoveAt(i);
                }
            }
        }

        // Stops every vibration that comes from this source.
        public void RemoveHapticSource(Transform inSource)
        {
            for (int i = _active.Count - 1; i >= 0; --i)
            {
                if (_active[i]._source == inSource)
                {
                    _active[i].Reset(this);
                    _recycleActiveVibration.Enqueue(_active[i]);
                    _active.RemoveAt(i);
                }
            }
        }

        public void PauseVibration(string inTag, Transform inSource)
        {
            for (int i = _active.Count - 1; i >= 0; --i)
            {
                ActiveVibration av = _active[i];
                if (av._source == inSource &&
                    av._setting.name.Equals(inTag))
                {
                    av.Pause = true;
                }
            }
        }

        public void UnPauseVibration(string inTag, Transform inSource)
        {
            for (int i = _active.Count - 1; i >= 0; --i)
            {
                ActiveVibration av = _active[i];
                if (av._source == inSource &&
                    av._setting.name.Equals(inTag))
                {
                    av.Pause = false;
                }
            }
        }
        
        public void Update()
        {
            bool allowVibration = true;
            
            if (!SceneHelper.Instance.SaveFlagAndPauseFlag())
            {
                allowVibration = false;
            }
            
            for (int i = _active.Count - 1; i >= 0; --i)
            {
                if (allowVibration &&
                    !_pause &&
                    !_active[i]._pause)
                {
                    if (_active[i]._setting.duration > 0)
                        _active[i].Countdown -= UnityEngine.Time.deltaTime;
                
                    if (_active[i].Countdown <= 0)
                    {
                        _active[i].Countdown += _active[i].Setting.duration;
                        _active[i].Count += 1;
                    }
                    
                    if (_active[i]._setting.intensityXCurve.useCurve && _active[i]._setting.intensityXCurve.animationCurve != null)
                    {
                        _active[i].intensity.x = _active[i]._setting.intensityXCurve.animationCurve.Evaluate(_active[i].Countdown / _active[i]._setting.duration);
                    }
                    
                    if (_active[i]._setting.intensityYCurve.useCurve && _active[i]._setting.intensityYCurve.animationCurve != null)
                    {
                        _active[i].intensity.y = _active[i]._setting.intensityYCurve.animationCurve.Evaluate(_active[i].Countdown / _active[i]._setting.duration);
                    }
                    
                    float pitch = 1;
                    if (_active[i]._setting.pitchCurve.useCurve && _active[i]._setting.pitchCurve.animationCurve != null)
                    {
                        pitch = _active[i]._setting.pitchCurve.animationCurve.Evaluate(_active[i].Countdown / _active[i]._setting.duration);
                    }
                    
                    float volumeScale = 1;
                    if (_active[i]._setting.volumeCurve.useCurve && _active[i]._setting.volumeCurve.animationCurve != null)
                    {
                        volumeScale = _active[i]._setting.volumeCurve.animationCurve.Evaluate(_active[i].Countdown / _active[i]._setting.duration);
                    }
                    
                    float distanceScale = 1;
                    if (!UnityEngine.Mathf.Approximately(_active[i].Setting.distanceFade, 0))
                    {
                        float distance = UnityEngine.Vector3.Distance(_active[i].Source.position, UnityEngine.Camera.main.transform.position);
                        if (distance > _active[i].Setting.distanceFade)
                        {
                            distanceScale = 0;
                        }
                        else if (_active[i]._setting.distanceFadeCurve.useCurve && _active[i]._setting.distanceFadeCurve.animationCurve != null)
                        {
                            float length = _active[i].Setting.distanceFade;
                            distanceScale = _active[i]._setting.distanceFadeCurve.animationCurve.Evaluate(distance / length);
                        }
                        else if (_active[i]._setting.distanceFade > 0)
                        {
                            float length = _active[i].Setting.distanceFade;
                            distanceScale = UnityEngine.Mathf.Clamp01(1 - (distance / length));
                        }
                    }
                    
                    float panStereo = 0;
                    
                    if (TalneRex.Utility.Audio.current && UnityEngine.Mathf.Approximately(TalneRex.Utility.Audio.current.pan2D, 1) == false)
                    {
                        Vector3[] screenToTransform = {
                            Vector3.right, Vector3.right * 2, Vector3.right * 4,
                            Vector3.left, Vector3.left * 2, Vector3.left * 4
                        };
                        
                        if (Application.platform != RuntimePlatform.PS5)
                        {
                            screenToTransform[0] = new Vector3(-1, 1f, 5f);
                            screenToTransform[1] = new Vector3(-2, 1f, 5f);
                            screenToTransform[2] = new Vector3(-4, 1f, 5f);
                            screenToTransform[3] = new Vector3(1f, 1f, 5f);
                            screenToTransform[4] = new Vector3(2f, 1f, 5f);
                            screenToTransform[5] = new Vector3(4f, 1f, 5f);
                        }                
                        
                        panStereo = TalneRex.Utility.Audio.ScreenLocationToRelativeTransform(_active[i].Source.position, screenToTransform);
                    }

                    float panStereo2 = 0;
                    
                    if (TalneRex.Utility.Audio.current && UnityEngine.Mathf.Approximately(TalneRex.Utility.Audio.current.pan2D, 0) == false)
                    {
                        panStereo2 = TalneRex.Utility.Audio.ScreenLocationToCameraHorizontalLook(_active[i].Source.position, 33, Mathf.Infinity);
                    }
                    
                    if (Application.platform == RuntimePlatform.PS5)
                    {
                        float pan = (panStereo * (1 - TalneRex.Utility.Audio.current.pan2D)) + (panStereo2 * TalneRex.Utility.Audio.current.pan2D);
                        
                        _active[i].SetIntensityVolumePitch(_active[i].intensity.x, _active[i].intensity.y, volumeScale * distanceScale, pitch, pan);
                    }
                    else
                    {
                        _active[i].SetIntensityVolumePitch(_active[i].intensity.x, _active[i].intensity.y, volumeScale * distanceScale, pitch, panStereo2);
                    }
                    
                    if (_active[i]._setting.duration > 0 && _active[i].Count > 0)
                    {
                        _active[i].Reset(this);
                        _recycleActiveVibration.Enqueue(_active[i]);
                        _active.RemoveAt(i);
                    }
                }
            }
        }
        
        // The ongoing vibration (weather, ambience): a new tag stops the previous one and starts its own.
        public void ChangeActiveVibration(ActiveVibration inVibration)
        {
            _nextLevel = inVibration;
            if (inVibration.vibrationTag == _activeTag)
                return;
            if (!string.IsNullOrEmpty(_activeTag))
                StopVibration(_activeTag, transform);
            _activeTag = inVibration.vibrationTag;
            if (!string.IsNullOrEmpty(_activeTag))
                SetVibration(_activeTag, transform, null, null);
        }

        public void SetVibrationZero()
        {
            UnityEngine.Shader.SetGlobalFloat("_VibrationIntensityX", 0);
            UnityEngine.Shader.SetGlobalFloat("_VibrationIntensityY", 0);
        }

        public void OnValidate()
        {
#if UNITY_EDITOR
            UnityEditor.EditorUtility.SetDirty(this);
#endif
        }
    }
}
