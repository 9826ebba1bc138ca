/*
 * Base for quick time events: Create stores the settings, Begin applies the slow time scale and
 * marks the event started, and End clears the flag and destroys the object.
 */
using UnityEngine;

public class BaseQuickTimeEvent : MonoBehaviour {
    public bool _slowTimeTutorial;
    public float _slowTimeScale;
	public float _regainTimeIncrement;

	public virtual void Create(float slowTimeScale, float regainTimeIncrement, bool slowTimeTutorial) {
		_slowTimeTutorial = slowTimeTutorial;
        _slowTimeScale = slowTimeScale;
		_regainTimeIncrement = regainTimeIncrement;
    }

	public bool _isStarted;
    public bool IsStarted {
        get { return _isStarted; }
    }

    public virtual void Begin() {
        Time.timeScale = _slowTimeScale;
        _isStarted = true;
    }

    public virtual void End() {
        _isStarted = false;
        Destroy(this.gameObject);
    }

    public void OnDisable() {
        // Restores normal speed whenever the component is disabled, including when End destroys
        // the object, so a slowed time scale does not outlive the event.
        Time.timeScale = 1f;
    }

    public virtual void RegisterInput() {

    }
}
