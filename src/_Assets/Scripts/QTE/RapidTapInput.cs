/*
 * A button-mashing quick-time event: each counted tap passes +_increment to _incrementValue. Once
 * _regainTimeIncrement seconds have passed since _holdTapTimer was last set, Update passes
 * -_increment every frame. A tap counts only on a full axis press, respects a cooldown when
 * _timed, and stops counting once _totalIncremented reaches a nonzero clamp. In multi-button mode
 * a secondary axis also counts, and RegisterInput records which key was pressed last and resets
 * _holdTapTimer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RapidTapInput : BaseQuickTimeEvent {
    private Action _registerInputCallback;
    public float _increment;
    public bool _timed;
    public float _timer;
    public bool _multiButtonTapInput;
    public string _tapInputNameMain;
    public string _tapInputNameSecondary;
    public Action<float> _incrementValue;
    public bool _lastKeyWasMain;
    public float _totalIncremented;
    public float _totalIncrementClamp;
    public float _holdTapTimer;
    public event Action registerInputCallback {
        add { _registerInputCallback += value; }
        remove { _registerInputCallback -= value; }
    }
    public float TotalIncremented {
        get { return _totalIncremented; }
    }
    public float TotalIncrementClamp {
        get { return _totalIncrementClamp; }
        set { _totalIncrementClamp = value; }
    }

    /// <summary>
    /// Passes the time-related settings to the base Create before storing its own.
    /// </summary>
    public void CreateRapidTapInput(float increment, string tapInputNameMain, Action<float> incrementValue, bool timed = false, bool multiButtonTapInput = false, string tapInputNameSecondary = null, float slowTimeScale = 1f, float regainTimeIncrement = 0.2f, bool slowTimeTutorial = false) {
		Create(slowTimeScale, regainTimeIncrement, slowTimeTutorial);
        _increment = increment;
        _tapInputNameMain = tapInputNameMain;
        _tapInputNameSecondary = tapInputNameSecondary;
        _incrementValue = incrementValue;
        _timed = timed;
        _multiButtonTapInput = multiButtonTapInput;
    }

    public override void Begin() {
        base.Begin();

        _holdTapTimer = Time.unscaledTime;
    }

    public override void End() {
        base.End();

        // Ending a timed event starts a fresh one-second cooldown.
        if (_timed) {
            ResetTimer();
        }
    }

    public void ResetTimer() {
        // Sets the cooldown to one second ahead. A _timer of 0 means no cooldown, and
        // AlmostOffCooldown leaves a 0 unchanged.
        _timer = Time.unscaledTime + 1;
    }

    // Leaves only a moment of the tap cooldown.
    public void AlmostOffCooldown() {
        _timer = Mathf.Min(_timer, Time.unscaledTime + 0.1f);
    }

    public void Update() {
        bool timedIncrement;

        // _holdTapTimer is set only by Begin and RegisterInput, so with a regain time of 0.2, a
        // timestamp at t = 10 drains every frame from t = 10.2 onward.
        if (_lastKeyWasMain) {
            if (Time.unscaledTime - _holdTapTimer >= _regainTimeIncrement) {
                _incrementValue?.Invoke(-_increment);
            }
        } else {
            if (Time.unscaledTime - _holdTapTimer >= _regainTimeIncrement) {
                _incrementValue?.Invoke(-_increment);
            }
        }
        if (_timer == 0) {
            timedIncrement = true;
        } else {
            timedIncrement = Time.unscaledTime > _timer;
        }

        if (_multiButtonTapInput) {
            bool mainClicked;

            mainClicked = false;
            // Abs == 1 counts a full press in either direction. The clamp is checked before
            // adding, so the total can pass it: increment 0.4 with clamp 1 counts 0.4, 0.8 and
            // 1.2, then stops. A clamp of 0 never stops counting.
            if (Math.Abs(Input.GetAxisRaw(_tapInputNameMain)) == 1 && timedIncrement && (_totalIncremented < _totalIncrementClamp || _totalIncrementClamp == 0)) {
                mainClicked = true;
                _totalIncremented += _increment;
                _incrementValue?.Invoke(_increment);
                if (_timed) {
                    ResetTimer();
                }
            }
            // The secondary axis counts only when the main axis did not count this frame, and it
            // ignores the cooldown.
            if (!mainClicked && (_totalIncremented < _totalIncrementClamp || _totalIncrementClamp == 0)) {
                if (Math.Abs(Input.GetAxisRaw(_tapInputNameSecondary)) == 1) {
                    _totalIncremented += _increment;
                    _incrementValue?.Invoke(_increment);
                }
            }
        } else {
            if (Math.Abs(Input.GetAxisRaw(_tapInputNameMain)) == 1 && timedIncrement && (_totalIncremented < _totalIncrementClamp || _totalIncrementClamp == 0)) {
                _totalIncremented += _increment;
                _incrementValue?.Invoke(_increment);
                if (_timed) {
                    ResetTimer();
                }
            }
        }
    }

    public override void RegisterInput() {
        if (_multiButtonTapInput) {
            string otherInputString;
            float otherInput;

            _registerInputCallback?.Invoke();

            // If the main axis is fully pressed, the other axis is the secondary one; otherwise it
            // is the main one. If that other axis is also fully pressed, one more increment is
            // counted under the same clamp.
            if (Math.Abs(Input.GetAxisRaw(_tapInputNameMain)) == 1) {
                otherInputString = _tapInputNameSecondary;
                _lastKeyWasMain = true;
            } else {
                otherInputString = _tapInputNameMain;
                _lastKeyWasMain = false;
            }

            otherInput = Input.GetAxisRaw(otherInputString);
            if ((otherInput == 1 || otherInput == -1) && (_totalIncremented < _totalIncrementClamp || _totalIncrementClamp == 0)) {
                _totalIncremented += _increment;
                _incrementValue?.Invoke(_increment);
            }
            _holdTapTimer = Time.unscaledTime;
        }
    }
}
