/*
 * Keeps one lazily built record of the character's own renderer and the behavior's current death
 * material sequencer, and hides the non-glow materials once when removeMaterial is first turned
 * on.
 */
using TalneRex.FX;
using UnityEngine;

public partial class DeathMaterialAnimationBehavior
{
    // The character's own look, which the death sequence hides or strips of its non-glow materials.
    public class OriginalLook
    {
        public DeathMaterialSequencer sequencer;
        public Renderer renderer;
        public bool _removeMaterial;

        public bool removeMaterial
        {
            get { return _removeMaterial; }
            set
            {
                // Only the change from off to on hides materials: setting true again does nothing,
                // and setting false does not bring them back.
                if (value && !_removeMaterial)
                    sequencer.HideNonGlowMaterials();
                _removeMaterial = value;
            }
        }
    }

    public OriginalLook _originalLook;

    public OriginalLook _original
    {
        get
        {
            // Rebuilt on the first read and whenever _deathMaterialSequencer has been swapped. The
            // new record starts with removeMaterial false and takes the first Renderer on the
            // character or its children.
            if (_originalLook == null || _originalLook.sequencer != _deathMaterialSequencer)
                _originalLook = new OriginalLook { sequencer = _deathMaterialSequencer, renderer = _character.GetComponentInChildren<Renderer>() };
            return _originalLook;
        }
    }
}
