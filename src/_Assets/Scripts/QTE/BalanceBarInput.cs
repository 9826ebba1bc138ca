/*
 * A balance quick-time event: a UI bar tilts and drifts sideways following a schedule of gravity
 * phases, and the input axis picks which side bar gets regain nudges. CreateBalanceBarInput picks
 * a preset and rolls a force and a duration for each phase, storing cumulative end times. Begin
 * records the unscaled start time and recentres the bar. Each frame, Update finds the current
 * phase, sets the tilt and drift, and reports progress through the change callback; unscaled time
 * keeps this running whatever the time scale is.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BalanceBarInput : BaseQuickTimeEvent {
    public float _fromCenter;
	public float _maxRegainAmount;
    public float _totalTime;
    public BalanceDirections[] gravityDirections;
    public BalanceDirections _directions;
    public CalculatedBalanceDirection[] _calculatedDirections;
    public float _startTime;
    public Rigidbody2D interactiveBar;
    public ForceMode2D forceMode;
    public Vector2 _balanceBarStartPos;
    public RectTransform _balanceBarRect;
    public RectTransform centerBar;
    public RectTransform leftBar;
    public RectTransform rightBar;

    public string InputAxis;
    public float inputForce;
    public Action<float, float> _onChangeCallback;

    /// <summary>
    /// Uses the first preset whose name matches; if no name matches, nothing is changed.
    /// </summary>
    public void CreateBalanceBarInput(float maxRegainAmount, float totalTime, string gravityDirectionName, Action<float, float> onChangeCallback) {
        int inIndex;
        int count;
        BalanceDirections gravityDirections;

        count = this.gravityDirections.Length;

        for (inIndex = 0; inIndex < count; ++inIndex) {
            gravityDirections = this.gravityDirections[inIndex];
            if (gravityDirections.name == gravityDirectionName) {
                CreateBalanceBarInput(maxRegainAmount, totalTime, inIndex, onChangeCallback);
                return;
            }
        }
    }

    public void CreateBalanceBarInput(float maxRegainAmount, float totalTime, int gravityDirectionIndex, Action<float, float> onChangeCallback) {
        int inIndex;
        int count;
        BalanceGravityDirection[] directionalGravities;
        CalculatedBalanceDirection[] calculatedDirections;

        // _slowTimeTutorial and _slowTimeScale come from the base quick-time event; in the
        // tutorial case the scale is set to 0.5.
        if (_slowTimeTutorial) {
            _slowTimeScale = 0.5f;
        }
        _maxRegainAmount = maxRegainAmount;
        _totalTime = totalTime;

        _directions = gravityDirections[gravityDirectionIndex];
        count = _directions.gravityDirections.Length;
        directionalGravities = _directions.gravityDirections;
        calculatedDirections = new CalculatedBalanceDirection[count];
        for (inIndex = 0; inIndex < count; ++inIndex) {
            BalanceGravityDirection gravityDirection;
            CalculatedBalanceDirection calcDirection;

            gravityDirection = directionalGravities[inIndex];
            calcDirection = new CalculatedBalanceDirection();
            // Equal bounds use the exact value; otherwise a random float in the range is used. End
            // times accumulate: durations 2, 3 and 1 give end times of 2, 5 and 6 seconds after
            // Begin.
            if (gravityDirection.minForce == gravityDirection.maxForce) {
                calcDirection.force = gravityDirection.minForce;
            } else {
                calcDirection.force = UnityEngine.Random.Range(gravityDirection.minForce, gravityDirection.maxForce);
            }
            if (gravityDirection.minTime == gravityDirection.maxTime) {
                calcDirection.endTime = gravityDirection.minTime;
            } else {
                calcDirection.endTime = UnityEngine.Random.Range(gravityDirection.minTime, gravityDirection.maxTime);
            }
            if (inIndex != 0) {
                calcDirection.endTime += calculatedDirections[inIndex - 1].endTime;
            }

            calculatedDirections[inIndex] = calcDirection;
        }
        _calculatedDirections = calculatedDirections;
        _onChangeCallback = onChangeCallback;
    }

    public override void Begin() {
        base.Begin();

        _startTime = Time.unscaledTime;
        Reset();
    }

    /// <summary>
    /// Takes the centre bar's anchored position as the start, places the bar there and runs one
    /// Update immediately.
    /// </summary>
    public void Reset() {
        _balanceBarStartPos = centerBar.anchoredPosition;
        _balanceBarRect.anchoredPosition = _balanceBarStartPos;

        Update();
    }

    public void Update() {
        float time = 0;
        float fromCenter;
        int count;
        int inIndex;
        CalculatedBalanceDirection[] calculatedDirections;
        BalanceGravityDirection[] directionalGravities;
        CalculatedBalanceDirection calculatedDirectionOne = null;
        CalculatedBalanceDirection calculatedDirectionTwo = null;
        float phase = 0;
        float phaseNormalized = 1;
        float phaseEndNormalized;
        RectTransform currentDirection;

        if (_isStarted) {
            // Any axis value that is not above 0, including no input, selects rightBar.
            if (Input.GetAxis(InputAxis) > 0) {
                currentDirection = leftBar;
            } else {
                currentDirection = rightBar;
            }

            try {
                calculatedDirections = _calculatedDirections;
                directionalGravities = _directions.gravityDirections;
                count = calculatedDirections.Length;
                // fromCenter is the time elapsed beyond the start plus two seconds per phase; with
                // 3 phases it stays negative for the first 6 seconds.
                fromCenter = Time.unscaledTime - (_startTime + count * 2);
                for (inIndex = 0; inIndex < count; ++inIndex) {
                    if (inIndex == 0) {
                        // Phase 0 starts from a fresh entry with force 0 and end time 0, so its
                        // tilt ramps up from zero.
                        calculatedDirectionOne = new CalculatedBalanceDirection();

                        phase = 0;
                    } else {
                        calculatedDirectionOne = calculatedDirections[inIndex - 1];
                        phase = calculatedDirectionOne.endTime;
                    }
                    calculatedDirectionTwo = calculatedDirections[inIndex];
                    // time is seconds into this phase. The first phase that is not over yet is
                    // used, with time normalized to 0..1 for the lerp. After the last phase, the
                    // loop ends with the last pair and time left as raw seconds since that phase
                    // began.
                    phaseNormalized = calculatedDirectionTwo.endTime - calculatedDirectionOne.endTime;
                    phaseEndNormalized = calculatedDirectionTwo.endTime - calculatedDirectionOne.endTime;
                    time = Time.unscaledTime - (_startTime + phase);
                    if (time <= phaseNormalized) {
                        time = time / phaseEndNormalized;
                        _fromCenter = fromCenter;
                        CalculateRegain(currentDirection, directionalGravities.Length - 1);
                        break;
                    }
                }
                // Mathf.Lerp clamps, so after the schedule the tilt holds the last force. Drift
                // each frame is force × -400 × unscaled delta, cut to a tenth while time ≤ 1:
                // force 0.5 at 0.016 s moves -3.2 units at the full rate and -0.32 at the reduced
                // rate.
                _balanceBarRect.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(calculatedDirectionOne.force, calculatedDirectionTwo.force, time));
                if (time > 1) {
                    _balanceBarRect.anchoredPosition += new Vector2(Mathf.Lerp(calculatedDirectionOne.force, calculatedDirectionTwo.force, time) * -400 * Time.unscaledDeltaTime, 0);
                } else {
                    _balanceBarRect.anchoredPosition += new Vector2(Mathf.Lerp(calculatedDirectionOne.force, calculatedDirectionTwo.force, time) * -400 * Time.unscaledDeltaTime * 0.1f, 0);
                }
                _balanceBarRect.localPosition = new Vector3(_balanceBarRect.localPosition.x, 0, 0);

                // The second argument counts the phases left: with 3 phases, halfway through index
                // 1 gives 2 - 0.5 = 1.5. Any exception during the frame, such as from a null
                // callback, is swallowed.
                _onChangeCallback(1 - (_fromCenter / _totalTime), (count - inIndex) - (1 - time));
            } catch { }
        }
    }

    /// <summary>
    /// Moves trans right by _maxRegainAmount only while _fromCenter is strictly between 0.3 and
    /// 0.7.
    /// </summary>
    public void CalculateRegain(RectTransform trans, int maxDir) {
        if (_fromCenter > 0.3f && _fromCenter < 0.7f) {
            trans.anchoredPosition = new Vector2(trans.anchoredPosition.x + (_maxRegainAmount * +1), trans.anchoredPosition.y);
		}
	}

	public override void End() {
        base.End();
    }

    [Serializable]
    public class BalanceDirections {
        public string name;
        public BalanceGravityDirection[] gravityDirections;
    }

    [Serializable]
    public class BalanceGravityDirection {
        public float minForce;
        public float maxForce;
        public float minTime;
        public float maxTime;
    }

    /// <summary>
    /// Not serialized; CreateBalanceBarInput builds one per phase, with endTime stored
    /// cumulatively.
    /// </summary>
    public class CalculatedBalanceDirection {
        public float force;
        public float endTime;
    }
}
