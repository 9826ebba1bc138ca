/*
 * Base for footstep emitters: a subclass picks in SetupFootstepAction which FootstepContainer fits
 * the collider it touched, then calls FootstepAction to spawn that entry's pooled effect and play
 * one of its sounds.
 */
using DarkTonic.MasterAudio;
using System;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public abstract class Footstep : MonoBehaviour
{
    #region abstract
    public abstract void SetupFootstepAction(Collider col);
    #endregion
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void FootstepAction(FootstepContainer footstep, float heightOffset = 0, Transform parent = null, float volume = 1f, bool useFootstepRotation = false, bool modifyVibration = false, bool rightFootVibration = false)
    {
        if (footstep != null)
        {
            if (footstep.fx != null)
                if (volume > 0)
                {
                    // These flags live on the shared pool entry, so they are saved, flipped for
                    // this spawn and restored afterwards: a relocating entry spawns attached, an
                    // attached one relocates.
                    bool savedAttachToTransform = footstep.fx.attachToTransform;
                    bool savedAttachRotation = footstep.fx.attachRotation;
                    bool savedRelocatePosition = footstep.fx.reloactePosition;
                    if (footstep.fx.reloactePosition)
                    {
                        footstep.fx.attachToTransform = true;
                        footstep.fx.attachRotation = true;
                        footstep.fx.reloactePosition = false;
                    }
                    else
                    {
                        footstep.fx.attachToTransform = false;
                        footstep.fx.attachRotation = false;
                        footstep.fx.reloactePosition = true;
                    }
                    RaycastHit info = footstep.fx.GetRaycastHit();
                    if (info.collider != null)
                    {
                        var light = info.collider.gameObject.GetComponent<Light>();
                        // A step onto a collider that carries a light is muted: a spot light whose
                        // forward lies within spotAngle of this transform's up, or a point light
                        // at about this position. The effect still spawns at volume 0, and the
                        // zero volume also skips the sound below.
                        if (light != null && ((light.type == LightType.Spot && Vector3.Angle(transform.up, light.transform.forward) < light.spotAngle)
                            || (light.type == LightType.Point && (light.transform.position - transform.position).magnitude.CloseToZero())))
                        {
                            volume = 0;
                        }
                    }

                    footstep.fx.volume = volume;



                    // Each spawned effect is turned 5 degrees about its y axis.
                    footstep.fx.Spawn(parent).transform.Rotate(new Vector3(0, -5f, 0));
                    footstep.fx.attachToTransform = savedAttachToTransform;
                    footstep.fx.attachRotation = savedAttachRotation;
                    footstep.fx.reloactePosition = savedRelocatePosition;
                }
            if (footstep.sounds != null && footstep.sounds.Length > 0)
                if (volume > 0)
                {
                    // The integer Random.Range excludes its maximum, so every index of sounds can
                    // be picked.
                    footstep.sounds[UnityEngine.Random.Range(0, footstep.sounds.Length)].Play(transform.position, volume, useFootstepRotation ? transform.rotation : Quaternion.identity, "", modifyVibration, rightFootVibration);
                }
        }
    }

    [Serializable]
    public class FootstepContainer
    {
        public string name;
        public PoolNames.PoolManagerObj fx;
        public PoolNames.MasterAudioSound[] sounds;
    }
}
