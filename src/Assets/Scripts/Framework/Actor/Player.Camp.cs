/*
 * Gives camp actions handles on the player: the anchors, the controller wrapper with its character
 * controller, movement variables and motor transform, the input toggles, and flags for the camera,
 * climbing and building. AwakeCamp fills in any unset references with the player itself or its
 * components and sets the owners, and it must run before these handles are used. UpdateCamp
 * re-arms the input handler, so ClearCachedButtons mutes button presses only until UpdateCamp runs
 * again.
 */
using System;
using UnityEngine;

// Camp actions (sleeping, resting at a campfire, building): what they hide, move and lock on the player.
public partial class Player
{
    // Named attach points on the player's model, for objects an action holds.
    public class Anchors : MonoBehaviour
    {
        public Transform[] anchors = new Transform[0];

        public Transform FindAnchor(string inName)
        {
            foreach (Transform anchor in anchors)
            {
                if (anchor != null && anchor.name == inName)
                    return anchor;
            }
            // Falls back to the anchor component's own transform when no anchor matches, so
            // callers never get null.
            return transform;
        }
    }

    [Serializable]
    public class MovementVariables
    {
        public Player _owner;
        public bool applied;

        // Puts the player's movement settings back after an action moved it by hand.
        public void SetPlayerMovementVariables()
        {
            // The flag is set even when there is no owner, and then input is not re-enabled.
            applied = true;
            if (_owner != null)
                _owner.EnableInput(true);
        }
    }

    [Serializable]
    public class MotorBody
    {
        public Transform _transform;

        public void SetPositionAndRotation(Vector3 inPosition, Quaternion inRotation)
        {
            if (_transform != null)
                _transform.SetPositionAndRotation(inPosition, inRotation);
        }
    }

    [Serializable]
    public class CharacterMotorRef
    {
        public MotorBody Motor = new MotorBody();
        public Vector3 _restPosition;

        public void ResetMotorPos()
        {
            // This moves the motor transform, which AwakeCamp defaults to the player's own
            // transform, back to the stored rest position.
            if (Motor._transform != null)
                Motor._transform.localPosition = _restPosition;
        }
    }

    // Holds the parts of the player a camp action moves or turns off.
    public class ControllerWrapper : MonoBehaviour
    {
        public GameObject _character;
        public CharacterController _characterController;
        public MovementVariables _playerController4_Script = new MovementVariables();
        public CharacterMotorRef _char_CharacterMotor = new CharacterMotorRef();
    }

    [Serializable]
    public class InputScript
    {
        public Player _owner;
        public bool controllerEnabled = true;
        public object _disabledBy;

        public void ToggleCC(bool inEnable, float inDelay = 0f)
        {
            // The flag is recorded even when the owner has no character controller to toggle. The
            // delay argument is not used by this method.
            controllerEnabled = inEnable;
            if (_owner != null && _owner.characterController != null)
                _owner.characterController.enabled = inEnable;
        }

        /// <summary>
        /// Only one disabler is kept: a second call replaces the first.
        /// </summary>
        public void DisableElements(object inBy) { _disabledBy = inBy; }

        public void EnableElements(object inBy)
        {
            // Only the object that disabled input can clear the disabler. For example, after
            // DisableElements(a), a call to EnableElements(b) leaves a in place.
            if (_disabledBy == inBy)
                _disabledBy = null;
        }
    }

    [Serializable]
    public class CampCamera
    {
        public Camera _world_Camera;
        public bool isInCampfireAction;
    }

    [Serializable]
    public class CameraContainer
    {
        public bool characterInCampfire;
    }

    [Serializable]
    public class ClimbIndicator
    {
        public bool disableForThisRoll;
        public bool canClimbObject = true;

        public void ToggleCanClimbObject(bool inCan) { canClimbObject = inCan; }
    }

    [Serializable]
    public class InputHandler
    {
        public bool _cleared;

        /// <summary>
        /// Returns false for every button once presses are cleared, until UpdateCamp resets the
        /// flag.
        /// </summary>
        public bool GetButtonDown(string inName) { return !_cleared && Input.GetButtonDown(inName); }

        // Drops the presses of this frame, so that one press is used once.
        public void ClearCachedButtons() { _cleared = true; }
    }

    [Serializable]
    public class MasterInput
    {
        public InputHandler _inputHandler = new InputHandler();
    }

    [Serializable]
    public class BuildingSystem
    {
        public bool CurrentlyBuilding;
    }

    [Header("Camp")]
    public GameObject _character;
    public ControllerWrapper _playerControllerWrapper;
    public InputScript _playerInputScript = new InputScript();
    public CampCamera _cameraController = new CampCamera();
    public CameraContainer _playerCameraContainer_Script = new CameraContainer();
    public ClimbIndicator playerIndicator = new ClimbIndicator();
    public BuildingSystem _buildingSystem = new BuildingSystem();
    public MasterInput _masterInputManager = new MasterInput();
    public GameObject _lastPushingObject;
    public bool _pushingObject;

    partial void UpdateCamp()
    {
        // Re-arms button reads for this update, so a ClearCachedButtons call lasts only until
        // UpdateCamp runs again.
        _masterInputManager._inputHandler._cleared = false;
    }

    partial void AwakeCamp()
    {
        // Set first, so ToggleCC can reach the player's character controller.
        _playerInputScript._owner = this;
        if (_character == null)
            _character = gameObject;
        // Each reference is filled only when unset, so values assigned in the inspector are kept;
        // the wrapper is added when the player has none.
        if (_playerControllerWrapper == null)
            _playerControllerWrapper = GetComponent<ControllerWrapper>();
        if (_playerControllerWrapper == null)
            _playerControllerWrapper = gameObject.AddComponent<ControllerWrapper>();
        ControllerWrapper wrapper = _playerControllerWrapper;
        if (wrapper._character == null)
            wrapper._character = _character;
        if (wrapper._characterController == null)
            wrapper._characterController = GetComponent<CharacterController>();
        wrapper._playerController4_Script._owner = this;
        // With no motor transform assigned, the player's own transform is used.
        if (wrapper._char_CharacterMotor.Motor._transform == null)
            wrapper._char_CharacterMotor.Motor._transform = transform;
    }
}
