/*
 * Reports how far a chosen bone moved in world space between samples. Delta computes this at most
 * once per frame, so every reader in that frame sees the same value. Setting a bone restarts
 * tracking, so its first sample returns zero rather than a jump from the previous bone.
 */
using System;
using UnityEngine;

// The bone of the deforming mesh that the player holds on to, and how far it moved since the frame before.
public partial class DeformCollision
{
    [Serializable]
    public class BoneRef
    {
        public Transform bone;
        public Transform[] bones = new Transform[0];
        public Vector3 _lastPosition;
        public Vector3 _delta;
        public int _lastFrame = int.MinValue;

        public bool TrySetSpecifiedBone(Transform inBone)
        {
            if (inBone == null)
                return false;
            bone = inBone;
            _lastFrame = int.MinValue;
            return true;
        }

        public void ForceEquipTo(int inIndex)
        {
            // Indices outside bones are ignored, leaving the current bone in place.
            if (inIndex >= 0 && inIndex < bones.Length)
                TrySetSpecifiedBone(bones[inIndex]);
        }

        public Vector3 Delta()
        {
            if (bone == null)
                return Vector3.zero;
            if (_lastFrame != Time.frameCount)
            {
                // Each delta covers the time since the last call, so frames without a call roll
                // into the next one.
                _delta = _lastFrame == int.MinValue ? Vector3.zero : bone.position - _lastPosition;
                _lastPosition = bone.position;
                _lastFrame = Time.frameCount;
            }
            return _delta;
        }
    }

    public BoneRef _boneRef = new BoneRef();

    public bool validAdjustment { get { return _boneRef.bone != null; } }

    public Vector3 BoneValue { get { return _boneRef.Delta(); } }
}
