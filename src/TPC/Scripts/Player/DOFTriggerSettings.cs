/*
 * Trigger volume that overrides the aperture and focal length of the shared depth-of-field setting
 * while the player is inside, and puts the saved values back on exit. Only the fields whose change
 * flag is on are written.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class DOFTriggerSettings : TriggerOnlyByPlayer {

    #region Fields    

    public bool changeAperture;
    public float aperture;
    public bool changeFocalLength;
    public float focalLength;

    public float _aperture;
    public float _focalLength;
    #endregion

    #region Trigger Actions

    public override void EnterTriggerAction() {
        if (!CameraEffectsManager.Avaliable) return;

        DepthOfField dof = CameraEffectsManager.Inst.postProcessVolume.profile.GetSetting<DepthOfField>();
        if (dof == null) return;

        // Remember the current values so they can be restored on exit
        _aperture = dof.aperture.value;
        _focalLength = dof.focalLength.value;

        if (changeAperture) dof.aperture.value = aperture;
        if (changeFocalLength) dof.focalLength.value = focalLength;
    }

    public override void ExitTriggerAction() {
        if (!CameraEffectsManager.Avaliable) return;

        DepthOfField dof = CameraEffectsManager.Inst.postProcessVolume.profile.GetSetting<DepthOfField>();
        if (dof == null) return;

        // Restores the values captured at the latest enter, because each enter overwrites the
        // saved pair.
        if (changeAperture) dof.aperture.value = _aperture;
        if (changeFocalLength) dof.focalLength.value = _focalLength;
    }

    #endregion

}
