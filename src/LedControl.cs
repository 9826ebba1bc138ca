/*
 * Drives per-key lighting on a Logitech keyboard through the LedCSharp wrapper. A single instance,
 * found lazily through Inst, persists across scenes. Awake schedules Init for two seconds later
 * and keeps retrying with doubled delays until the SDK starts; from then on Available is true and
 * _keys holds one LedKey per key. Callers use EnterCampfire and ExitCampfire for whole-keyboard
 * color, call SetCampfireColor once per frame for the per-key fire and flicker, and use SetWeapon
 * for the number row. OnDestroy restores lighting and shuts the SDK down if Init succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex;
using TalneRex.Data;
using UnityEngine;
using LedCSharp;
using Random = UnityEngine.Random;



/// <summary>
/// A componnet that generate the LED control for Logitech
/// </summary>
public class LedControl : MonoBehaviour
{
    /// <summary>
    /// Per-key animation state: a fire fade that starts after a delay tied to _distanceToCenter,
    /// plus an on/off flicker toggled on its own timer.
    /// </summary>
    public class LedKey
    {
        public LedCSharp.keyboardNames _key;
        public float _time;
        public float _startTime;
        public float _distanceToCenter;

        public float _flickerTime;
        public bool _flicker;

        public const float RandomFlickerNoise = -0.5f;

        /// <summary>
        /// Restarts the fire fade by clearing elapsed time and delaying the fade by inTimeReachEdge
        /// times _distanceToCenter. For example, 2 s and 0.5 give a 1 s delay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset(float inTimeReachEdge)
        {
            _time = 0;
            _startTime = inTimeReachEdge * _distanceToCenter;
        }
        
        /// <summary>
        /// Advances by Time.deltaTime, so it must be called once per frame for the timings to hold.
        /// It then sends the key's color to the SDK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(
            Color inColor, 
            float inFireValue, 
            float inFireScaleUpTime,
            float inFlickerFrequency,
            float inFlickerOffset)
        {
            // Reset after reaching edge time.
            _time += Time.deltaTime;
            // Until the start delay passes, fireValue stays 0. After that it falls from
            // inFireValue by one for every inFireScaleUpTime seconds, clamped to 0..1. Example:
            // inFireValue 1 and a 2 s scale-up, 0.5 s after the start, give 0.75.
            float fireValue = 0.0f;
            if (_time >= _startTime)
            {
                fireValue = inFireValue - (_time - _startTime) / inFireScaleUpTime;
                fireValue = Mathf.Clamp01(fireValue);
            }
            
            // Flicker
            _flickerTime += Time.deltaTime;
            // inFlickerFrequency acts as the number of seconds between toggles: the flicker state
            // flips each time the timer reaches it.
            if (_flickerTime >= inFlickerFrequency)
            {
                _flicker = !_flicker;
                // The timer restarts at a random value within half a second either side of zero
                // instead of at zero. The toggle interval therefore varies from toggle to toggle,
                // and keys don't flip in step.
                _flickerTime = Random.Range(-RandomFlickerNoise, 
                                        RandomFlickerNoise);
            }
            
            // Color with flick value
            var col = inColor;
            var flickerValue = 0.0f;
            if (_flicker)
            {
                // While the flicker is on, every channel is darkened by the same amount: the full
                // inFlickerOffset when fireValue is 0 and nothing at 1. For example, an offset of
                // 0.4 with fireValue 0.75 subtracts 0.1.
                flickerValue = Mathf.Lerp(inFlickerOffset, 0.0f, fireValue);
                col = inColor - new Color(flickerValue, flickerValue, flickerValue);
            }
                
            // Channels are scaled to the SDK's 0-100 percentage range and rounded up, so 0.333
            // becomes 34.
            LedCSharp_1_0.logiLedSetLightingForKeyWithKeyName(_key, Mathf.CeilToInt(col.r* 100), Mathf.CeilToInt(col.g* 100), Mathf.CeilToInt(col.b* 100));
        }
    }
    
    public static LedControl _inst;
    public LedKey[] _keys;
    public bool _logitechInit;
    public bool LogitechInit => _logitechInit;
    /// <summary>
    /// Unity's overloaded null check treats a destroyed instance as missing, so the scene is
    /// searched again for a LedControl. The result is null if none exists.
    /// </summary>
    public static LedControl Inst
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (!_inst)
            {
                _inst = FindObjectOfType<LedControl>();
            }

            return _inst;
        }
    }

    /// <summary>
    /// Reads through Inst, so a LedControl must exist in the scene. It is true only after Init
    /// succeeds and becomes false again after ShutdownLights.
    /// </summary>
    public static bool Available
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => Inst.LogitechInit;
    }

    #region Color

    public Color campfire;
    public Color movementKey;
    public Color releaseKey;
    public Color interactKey;
    public Color dodgeKey;
    public Color resetCamera;
    public Color lockCamera;
    public Color shiftKey;
    public Color pauseKey;
    public Color weaponKey;
    public Color inventoryKey;

    #endregion

    /// <summary>
    /// SetWeapon passes this to LedKey.Reset, which multiplies it by each key's _distanceToCenter
    /// to get that key's fire start delay.
    /// </summary>
    [Tooltip("How long for the fire to spread from center to the edge of keyboard")]
    public float fireReachEdgeTime;
    /// <summary>
    /// LedKey.Update uses this as the number of seconds between flicker toggles.
    /// </summary>
    [Tooltip("The frequency the key flicker, bigger means faster")]
    public float fireFlickerFrequency;
    [Tooltip("The offsetfor the key to flicker, bigger means more color offset")]
    [Range(0.0f, 1f)]
    public float fireFlickerOffset;
    
    
    /// <summary>
    /// A duplicate LedControl destroys only its own component, not its GameObject, and stops here;
    /// Destroy takes effect at the end of the frame. The kept instance makes its whole GameObject
    /// persistent and starts the delayed SDK init.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        if (Inst != this)
        {
            Destroy(this);
            if (this != _inst)
                return;
        }
        DontDestroyOnLoad(gameObject);
        StartCoroutine(DelayInit(2.0f));
    }

    /// <summary>
    /// Each failed Init starts a new coroutine with twice the wait, giving waits of 2, 4, 8 seconds
    /// and so on. There is no retry limit while the component lives.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DelayInit(float inTime)
    {
        yield return new WaitForSeconds(inTime);
        if (!Init())
            StartCoroutine(DelayInit(inTime * 2));        
        yield break;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        if (_logitechInit)
            ShutdownLights();
    }
    
    /// <summary>
    /// Restores the saved lighting before shutting down, then clears the flag on the singleton
    /// instance, so Available becomes false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShutdownLights()
    {
        LedCSharp_1_0.logiLedRestoreLighting();
        LedCSharp_1_0.logiLedShutdown();
        LedControl._inst._logitechInit = false;
    }

    /// <summary>
    /// Builds the key table row by row, from the function row down to the bottom modifiers and
    /// arrows. Only _key is set; the timing fields start at their defaults. Keys left out here are
    /// never touched by SetCampfireColor or SetWeapon.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitLights()
    {
        _keys = new LedKey[]
        {
            new LedKey{ _key = keyboardNames.ESC },
            new LedKey{ _key = keyboardNames.F1 },
            new LedKey{ _key = keyboardNames.F2 },
            new LedKey{ _key = keyboardNames.F3 },
            new LedKey{ _key = keyboardNames.F4 },
            new LedKey{ _key = keyboardNames.F5 },
            new LedKey{ _key = keyboardNames.F6 },
            new LedKey{ _key = keyboardNames.F7 },
            new LedKey{ _key = keyboardNames.F8 },
            new LedKey{ _key = keyboardNames.F9 },
            new LedKey{ _key = keyboardNames.F10 },
            new LedKey{ _key = keyboardNames.F11 },
            new LedKey{ _key = keyboardNames.F12 },
            new LedKey{ _key = keyboardNames.PRINT_SCREEN },
            new LedKey{ _key = keyboardNames.SCROLL_LOCK },
            new LedKey{ _key = keyboardNames.PAUSE_BREAK },
            new LedKey{ _key = keyboardNames.INSERT },
            new LedKey{ _key = keyboardNames.HOME },
            new LedKey{ _key = keyboardNames.PAGE_UP },
            new LedKey{ _key = keyboardNames.NUM_LOCK },
            new LedKey{ _key = keyboardNames.NUM_SLASH },
            new LedKey{ _key = keyboardNames.NUM_ASTERISK },
            new LedKey{ _key = keyboardNames.NUM_MINUS },
            new LedKey{ _key = keyboardNames.TILDE },
            new LedKey{ _key = keyboardNames.ONE },
            new LedKey{ _key = keyboardNames.TWO },
            new LedKey{ _key = keyboardNames.THREE },
            new LedKey{ _key = keyboardNames.FOUR },
            new LedKey{ _key = keyboardNames.FIVE },
            new LedKey{ _key = keyboardNames.SIX },
            new LedKey{ _key = keyboardNames.SEVEN },
            new LedKey{ _key = keyboardNames.EIGHT },
            new LedKey{ _key = keyboardNames.NINE },
            new LedKey{ _key = keyboardNames.ZERO },
            new LedKey{ _key = keyboardNames.MINUS },
            new LedKey{ _key = keyboardNames.EQUALS },
            new LedKey{ _key = keyboardNames.BACKSPACE },
            new LedKey{ _key = keyboardNames.DELETE },
            new LedKey{ _key = keyboardNames.END },
            new LedKey{ _key = keyboardNames.PAGE_DOWN },
            new LedKey{ _key = keyboardNames.NUM_SEVEN },
            new LedKey{ _key = keyboardNames.NUM_EIGHT },
            new LedKey{ _key = keyboardNames.NUM_NINE },
            new LedKey{ _key = keyboardNames.NUM_PLUS },
            new LedKey{ _key = keyboardNames.TAB },
            new LedKey{ _key = keyboardNames.Q },
            new LedKey{ _key = keyboardNames.W },
            new LedKey{ _key = keyboardNames.E },
            new LedKey{ _key = keyboardNames.R },
            new LedKey{ _key = keyboardNames.T },
            new LedKey{ _key = keyboardNames.Y },
            new LedKey{ _key = keyboardNames.U },
            new LedKey{ _key = keyboardNames.I },
            new LedKey{ _key = keyboardNames.O },
            new LedKey{ _key = keyboardNames.P },
            new LedKey{ _key = keyboardNames.OPEN_BRACKET },
            new LedKey{ _key = keyboardNames.CLOSE_BRACKET },
            new LedKey{ _key = keyboardNames.BACKSLASH },
            new LedKey{ _key = keyboardNames.NUM_FOUR },
            new LedKey{ _key = keyboardNames.NUM_FIVE },
            new LedKey{ _key = keyboardNames.NUM_SIX },
            new LedKey{ _key = keyboardNames.CAPS_LOCK },
            new LedKey{ _key = keyboardNames.A },
            new LedKey{ _key = keyboardNames.S },
            new LedKey{ _key = keyboardNames.D },
            new LedKey{ _key = keyboardNames.F },
            new LedKey{ _key = keyboardNames.G },
            new LedKey{ _key = keyboardNames.H },
            new LedKey{ _key = keyboardNames.J },
            new LedKey{ _key = keyboardNames.K },
            new LedKey{ _key = keyboardNames.L },
            new LedKey{ _key = keyboardNames.SEMICOLON },
            new LedKey{ _key = keyboardNames.APOSTROPHE },
            new LedKey{ _key = keyboardNames.ENTER },
            new LedKey{ _key = keyboardNames.NUM_ONE },
            new LedKey{ _key = keyboardNames.NUM_TWO },
            new LedKey{ _key = keyboardNames.NUM_THREE },
            new LedKey{ _key = keyboardNames.NUM_ENTER },
            new LedKey{ _key = keyboardNames.LEFT_SHIFT },
            new LedKey{ _key = keyboardNames.Z },
            new LedKey{ _key = keyboardNames.X },
            new LedKey{ _key = keyboardNames.C },
            new LedKey{ _key = keyboardNames.V },
            new LedKey{ _key = keyboardNames.B },
            new LedKey{ _key = keyboardNames.N },
            new LedKey{ _key = keyboardNames.M },
            new LedKey{ _key = keyboardNames.COMMA },
            new LedKey{ _key = keyboardNames.PERIOD },
            new LedKey{ _key = keyboardNames.FORWARD_SLASH },
            new LedKey{ _key = keyboardNames.RIGHT_SHIFT },
            new LedKey{ _key = keyboardNames.ARROW_UP },
            new LedKey{ _key = keyboardNames.NUM_ZERO },
            new LedKey{ _key = keyboardNames.NUM_PERIOD },
            new LedKey{ _key = keyboardNames.LEFT_CONTROL },
            new LedKey{ _key = keyboardNames.LEFT_WINDOWS },
            new LedKey{ _key = keyboardNames.LEFT_ALT },
            new LedKey{ _key = keyboardNames.SPACE },
            new LedKey{ _key = keyboardNames.RIGHT_ALT },
            new LedKey{ _key = keyboardNames.RIGHT_WINDOWS },
            new LedKey{ _key = keyboardNames.APPLICATION_SELECT },
            new LedKey{ _key = keyboardNames.RIGHT_CONTROL },
            new LedKey{ _key = keyboardNames.ARROW_LEFT },
            new LedKey{ _key = keyboardNames.ARROW_DOWN },
            new LedKey{ _key = keyboardNames.ARROW_RIGHT }
        };
    }

    /// <summary>
    /// Returns false before setting anything when the SDK fails to start, which makes DelayInit
    /// retry. On success it targets keyboard devices and builds _keys; SetCampfireColor and
    /// SetWeapon need _keys, so they must wait until Available is true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Init()
    {
        if (!LedCSharp_1_0.logiLedInit())
            return false;
        _logitechInit = true;
        LedCSharp_1_0.logiLedSetTargetDevice(LogiDeviceType.Keyboard);
        InitLights();
        return true;
    }

    #region API
    
    
    /// <summary>
    /// Restores the saved lighting first, then sets every key to the campfire color in percentages;
    /// for example, a red channel of 0.8 becomes 80.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EnterCampfire()
    {
        LedCSharp_1_0.logiLedRestoreLighting();
        LedCSharp_1_0.logiLedSetLighting(Mathf.CeilToInt(campfire.r* 100), Mathf.CeilToInt(campfire.g* 100), Mathf.CeilToInt(campfire.b* 100));
    }

    
    /// <summary>
    /// Turns every key off instead of restoring the saved lighting.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ExitCampfire()
    {
        LedCSharp_1_0.logiLedSetLighting(0, 0, 0);
    }

    
    /// <summary>
    /// Passes the fire value, the scale-up time and the inspector flicker settings to each key's
    /// Update. Call it once per frame, since each key advances by Time.deltaTime.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCampfireColor(float inFireValue, float inFireScaleUpTime)
    {
        for(var i = 0; i < _keys.Length; ++i)
            _keys[i].Update(campfire, inFireValue, inFireScaleUpTime, fireFlickerFrequency, fireFlickerOffset);
    }

    /// <summary>
    /// Only the Offense case changes keys. Number keys one to four restart their fire timers and
    /// are set to weaponKey when enabled or to black when not.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetWeapon(
        InventoryTabType inTab, 
        bool inEnable)
    {
        var col = Color.black;
        switch (inTab)
        {
            // bow
            case InventoryTabType.Offense:
                col = inEnable ? weaponKey : Color.black;
                for (int i = 0; i < _keys.Length; ++i)
                {
                    var key = _keys[i]._key;
                    if 
                    (   key == keyboardNames.ONE ||  key == keyboardNames.TWO ||  key == keyboardNames.THREE ||  key == keyboardNames.FOUR)
                    {
                        // Because of this reset, the next SetCampfireColor calls replay the fire
                        // delay on these keys from zero.
                        _keys[i].Reset(fireReachEdgeTime);
                        LedCSharp_1_0.logiLedSetLightingForKeyWithKeyName(key, Mathf.CeilToInt(col.r* 100), Mathf.CeilToInt(col.g* 100), Mathf.CeilToInt(col.b* 100));
                    }
                }
                break;
            // inventory
            case InventoryTabType.Utility:
                col = inEnable ? inventoryKey : Color.black;
                
                break;
        }
    }
#endregion
}
