/*
 * On entry, points the global shader wind direction from the trigger toward windDirection,
 * flattened to the XZ plane, or zero without a target; exit resets the direction, extreme
 * direction and movement intensity globals.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TriggerWindOverride : TriggerOnlyByPlayer
{
    public Transform windDirection;
    [Range(0, 1)]
    public float windIntensity;

    public override void EnterTriggerAction()
    {
        if (windDirection == null)
        {
            Shader.SetGlobalVector(ShaderParams.ID_WindDirection, Vector3.zero);
        }
        else
        {
            Vector3 windDir = (windDirection.position - transform.position).normalized;
            Shader.SetGlobalVector(ShaderParams.ID_WindDirection, new Vector4(windDir.x, 0, windDir.z, 0));
        }
    }

    public override void ExitTriggerAction()
    {
        Shader.SetGlobalVector(ShaderParams.ID_WindExtremeDir, new Vector4(0, -1, 0, 0));
        // Exit writes fixed values rather than restoring what was set before entering.
        Shader.SetGlobalVector(ShaderParams.ID_WindDirection, new Vector4(0, 0, 0, 1));
        var vT = ShaderParams.ID_VTMovementIntensity;
        Shader.SetGlobalVector(vT, new Vector4(0,0,0,0));
    }
}
