/*
 * Fades a shader float named _Reveal on per-object material copies toward 1 while glow is on and
 * toward 0 while it is off, and sets their _GlowColor each frame. Awake takes one non-shared
 * material from each renderer in _renderers. Update then moves every one of those materials a step
 * per frame. Glow, ForceGlowOn and ForceGlowOff only set the target that Update reads.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Rendering;

using DG.Tweening;
using TalneRex;

public class AnimationStateGlow : MonoBehaviour
{
    // Whether to trigger the glow
    public bool Glow {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get {return _glow == 1;}
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set {
            _glow = value ? 1 : 0;
        }
    }

    public float autoTurnOffGlowTime = 2f;
    public float glowFadeOnSpeed = 1;
    public float glowFadeOffSpeed = 1;
    [ColorUsage(true, true)] public Color glowNormal;
    [ColorUsage(true, true)] public Color glowAngry;
    public Renderer[] glowRenderers = new Renderer[] { };
    public List<Renderer> _renderers = new List<Renderer>();

    public List<Material> _mats = new List<Material>();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake() {
        // Materials are added in the order of _renderers, so _mats[0], which Update uses to choose
        // the fade speed, belongs to the first renderer; an empty _renderers leaves Update doing
        // nothing.
        foreach (var renderer in _renderers){
            _mats.Add(renderer.gameObject.GetNonsharedMaterial());
        }
    }

    /// <summary>
    /// Target for _Reveal. The Glow setter stores 1 or 0 here, and Glow reads as true only when the
    /// value is exactly 1.
    /// </summary>
    public float _glow;

    public void ForceGlowOn() {
        Glow = true;
    }

    public void ForceGlowOff() {
        Glow = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update() {
        if (_mats.Count == 0) {
            return;
        }

        // The target is compared against the first material's _Reveal only, and every material
        // then uses that one speed.
        float toGo = _glow;
        
        // 0.5f make it easier to control.
        float speed = (toGo - _mats[0].GetFloat("_Reveal")) > 0 ? glowFadeOnSpeed : glowFadeOffSpeed;
        
        foreach (var mat in _mats) {
            // Each frame closes a fixed share of the remaining gap, not scaled by frame time. With
            // speed 1, t is 0.5, so _Reveal goes 0, 0.5, 0.75, 0.875 toward 1. Mathf.Lerp clamps
            // t, so a speed of 2 or more jumps straight to the target.
            mat.SetFloat("_Reveal", Mathf.Lerp(mat.GetFloat("_Reveal"), toGo, speed * 0.5f));
            mat.SetColor("_GlowColor", glowNormal);
        }
    }

}
