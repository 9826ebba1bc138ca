/*
 * Drives a puzzle energy receiver through three looks: off, hovered and energized. SetEnergyOn and
 * SetEnergyOff set the success flag, light intensity, particles and material colors, and play a
 * start or stop sound at the player. The Hover setter changes the look only while activation is
 * allowed and the receiver is not energized. Awake fills _mats from the glow renderer, and the
 * color changes and the Update ramp write through that list. While energized, Update moves the
 * "_Power" shader float toward 16 each frame.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Puzzle
{
    public class PuzzleEnergyReceiver : MonoBehaviour
    {
        public bool allowActive;
        public Light glowLight;
        public float offIntensity;
        public float hoverIntensity;
        public float onIntensity;
        public float fadeSpeed;
        public ParticleSystem glowParticle;
        public Renderer glowRenderer;
        [ColorUsageAttribute(true, true, 0f, 8f, 0.125f, 3f)]
        public Color glowOff;
        [ColorUsageAttribute(true, true, 0f, 8f, 0.125f, 3f)]
        public Color glowHover;
        [ColorUsageAttribute(true, true, 0f, 8f, 0.125f, 3f)]
        public Color glowOn;
        public PoolNames.MasterAudioSound energyStartSound;
        public PoolNames.MasterAudioSound energyStopSound;
        public PoolNames.MasterAudioSound energyOnSoundLoop;
        public PlaySoundResult _energyOnSoundLoopResult;
        public List<Material> _mats;
        public bool _hover;
        public bool _success;
        /// <summary>
        /// Read-only view of _success, which only SetEnergyOn and SetEnergyOff change.
        /// </summary>
        public bool Success
        {
            get
            {
                return this._success;
            }
        }
        public void SetEnergyOn()
        {
            var player = Player.Instance;
            // The start sound follows the player's transform, not the receiver's.
            if (player && energyStartSound != null)
                MasterAudio.PlaySound3DFollowTransformAndForget(energyStartSound.group.ToString(), player.transform); 
            if (glowParticle)
                glowParticle.Play();
            this._success = true;
            if (glowLight)
                glowLight.intensity = this.onIntensity;
            // With no braces, this check guards the foreach below, so colors change only when a
            // renderer was assigned and Awake built _mats.
            if (this.glowRenderer != null)
            
            foreach (Material mat in _mats)
                mat.color = glowOn;    
        }

        public bool Hover
        {
            set
            {
                // Once energized, or while activation is not allowed, hover changes are ignored,
                // so hovering cannot overwrite the energized colors and light.
                if (this._success || !this.allowActive)
                {
                    return;
                }
                this._hover = value;
                if (this.glowRenderer != null)
                {
                    foreach (Material mat in _mats)
                        if (this._hover)
                            mat.color = this.glowHover;
                        else
                            mat.color = this.glowOff;
                }
                if (glowLight)
                    if (this._hover)
                    {
                        glowLight.intensity = hoverIntensity;
                        
                    }
                    else
                        glowLight.intensity = offIntensity;
            }
        }
        public void SetEnergyOff()
        {
            var player = Player.Instance;
            if (player && energyStopSound != null)
                MasterAudio.PlaySound3DAtTransformAndForget(energyStopSound.group.ToString(), player.transform);

            if (glowParticle)
                glowParticle.Stop();
            // Clearing the flag lets the Hover setter change the look again and stops the "_Power"
            // ramp in Update.
            this._success = false;
            if (glowLight)
                glowLight.intensity = offIntensity;
            if (this.glowRenderer != null)
            {
                foreach (Material mat in _mats)
                    mat.color = glowOff;
            }
        }
        public void Awake()
        {
            if (glowRenderer)
            {
                _mats = new List<Material>();
                // The list starts with the renderer's main material, then adds each entry of its
                // materials array.
                _mats.Add(glowRenderer.material);
                if (glowRenderer.materials != null && glowRenderer.materials.Length > 0)
                {
                    foreach (Material mat in glowRenderer.materials)
                    {
                        _mats.Add(mat);
                    }
                }
            }

        }

        public void OnDisable()
        {
            // The last test uses Unity's object truthiness, so a destroyed variation is not
            // stopped.
            if (_energyOnSoundLoopResult != null && _energyOnSoundLoopResult.ActingVariation != null && _energyOnSoundLoopResult.ActingVariation)
                _energyOnSoundLoopResult.ActingVariation.Stop();

        }
        public void Update()
        {

            if (this.allowActive)
            {
                if (this._success && this.glowRenderer != null)
                {
                    // The current value comes from the first cached material, or from the
                    // renderer's material if the list is empty. With "_Power" at 10, fadeSpeed 2
                    // and a 0.5 s frame, it moves by 1 to 11, and it never passes 16.
                    float num = Mathf.MoveTowards((_mats != null && _mats.Count > 0) ? _mats[0].GetFloat("_Power") : this.glowRenderer.material.GetFloat("_Power"), 16f, this.fadeSpeed * Time.deltaTime);
                    if (_mats != null && _mats.Count > 0)
                        foreach (Material mat in _mats) 
                                mat.SetFloat("_Power", num);
                    // The same value is also written to each material in the renderer's materials
                    // array.
                    if (this.glowRenderer.materials != null && this.glowRenderer.materials.Length != 0)
                    {
                        int i = 0;
                        int num2 = this.glowRenderer.materials.Length;
                        while (i < num2)
                        {
                            this.glowRenderer.materials[i].SetFloat("_Power", num);
                            i++;
                        }
                    }
                }
                if (this.glowLight != null)
                    glowLight.range = this.glowLight.intensity * 5f;

            }
        }
        public void OnDrawGizmos()
        {
            var sphere = GetComponent<SphereCollider>();
            // The gizmo is drawn only while energized. The transform matrix places the sphere at
            // the collider's local center and radius.
            if (sphere && _success)
            {
                Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale);
                Gizmos.color = new Color(0.3f, 1f, 0.3f, 0.6f);
                Gizmos.DrawSphere(sphere.center, sphere.radius);
            }
        }
    }
}
