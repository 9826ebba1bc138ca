using System;
using TPCamera;
using UnityEngine;

// What photo mode moves and turns about: the free camera's body, the listener, the player's camera and renderers.
public class PlayerCollider : MonoBehaviour
{
	public bool _collidersOn = true;
	public bool _useAsFreeCam;

	public bool CollidersOn => _collidersOn;

	public bool UseAsFreeCam
	{
		get { return _useAsFreeCam; }
		set { _useAsFreeCam = value; }
	}

	public void ToggleColliders(bool inOn)
	{
		_collidersOn = inOn;
		foreach (Collider collider in GetComponentsInChildren<Collider>(true))
			collider.enabled = inOn;
	}
}

// The snow the body sinks into while it walks.
public class EntityAI_PlayerController : MonoBehaviour
{
	public float _snowHeight;
	public float _snowHeightAdd;
}

public partial class PlayerCamera : MonoBehaviour
{
	public static PlayerCamera _instance;
	public static PlayerCamera Instance => _instance != null ? _instance : (_instance = FindObjectOfType<PlayerCamera>());

	public ThirdPersonCamera _thirdPersonCamera;

	public void Awake()
	{
		_instance = this;
		if (_thirdPersonCamera == null)
			_thirdPersonCamera = GetComponentInChildren<ThirdPersonCamera>();
	}
}

// Where the game's sounds are heard from.
public class SoundListener : MonoBehaviour
{
	public static SoundListener Instance => SingletonManager.Get<SoundListener>();
}

// Mouse look by keys and joystick axes; an axis can be flipped.
public class KeyboardControl : MonoBehaviour
{
	[Serializable]
	public class JoyAxis
	{
		public bool FlipSign;
	}

	public JoyAxis joyX = new JoyAxis();
	public JoyAxis joyY = new JoyAxis();
	public float sensitivity = 2f;

	// Turns this object by the mouse's move each frame, whatever the time scale: across about the world's up, up and down about its own right.
	public void Update()
	{
		float x = Input.GetAxis("Mouse X") * (joyX.FlipSign ? -1f : 1f), y = Input.GetAxis("Mouse Y") * (joyY.FlipSign ? -1f : 1f);
		transform.Rotate(0f, x * sensitivity, 0f, Space.World);
		transform.Rotate(-y * sensitivity, 0f, 0f, Space.Self);
	}
}

// The terrain scene's quality level and the camera values (field of view) that go with it.
public class TerrianSceneQualityHandler : MonoBehaviour
{
	[Serializable]
	public class PolyQuality
	{
		public CameraEffectsManager.CameraValues _fovSet = new CameraEffectsManager.CameraValues();
	}

	public static TerrianSceneQualityHandler Instance;
	public PolyQuality _polyQuality = new PolyQuality();

	public void Awake()
	{
		Instance = this;
	}
}

// The in game menus' shortcut for leaving photo mode.
public class Menu : MonoBehaviour
{
	public static Menu Instance => SingletonManager.Get<Menu>();

	public void TogglePhotoModeMenuOff()
	{
		UIManager ui = UIManager.Instance;
		if (ui != null && ui.PhotoModeMenu != null && ui.PhotoModeMenu.IsOpen)
			ui.PhotoModeMenu.Close(false, true);
	}

	// Asks whether to save the game; yes runs the given save.
	public void SaveGameQuestion(Action inSave)
	{
		QuestionDlg question = UIManager.Instance.QuestionDialog;
		question.Open();
		question.ShowQuestion("msg_save_game", "yes", inSave, "no", null, QuestionDlg.CancelAutoClick.RightClick);
	}
}
