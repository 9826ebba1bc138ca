/*
 * Aligns the user control's world yaw, and optionally its pitch, with a target transform. This
 * happens once in Start when applyOnStart is set, or whenever SetRotation is called.
 */
using UnityEngine;

public class SetUserControlRotation : MonoBehaviour {

    [Tooltip("The Y rotation of the user control will match this object Y rotation")]
    public Transform target;
    public bool applyOnStart = true;

    [Tooltip("The X rotation of the user control will match this object X rotation")]
    public bool applyToX = false;

	#region Initialization

	public void Start() {
        if ( applyOnStart )
		    SetRotation();
	}

    #endregion

    #region Set Rotation

    public void SetRotation() {

        UserControl.inst.SetWorldYRotation(target.rotation.eulerAngles.y);

        if(applyToX)
            UserControl.inst.SetWorldXRotation(target.rotation.eulerAngles.x);

    }

    #endregion

}
