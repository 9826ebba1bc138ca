/*
 * Ground contact and motion values the player controller carries from one frame to the next.
 */
using UnityEngine;

namespace TalneRex.Data
{
    // What the player controller keeps of the ground under the player between frames.
    public partial class PlayerData
    {
        public Vector3 groundCurrentPosition;
        public float groundCurrentRotation;
        public Vector3 groundLastPosition;
        /// <summary>
        /// Before any ground is found, the last normal points straight up.
        /// </summary>
        public Vector3 groundLastNormal = Vector3.up;
        [Tooltip("Steeper than this (dot of the ground slope with up) the player is not grounded")]
        public float groundDotUp = 0.7f;
        public int cast_down_iterated_per_frame;
        public Vector3 cast_down_real_normal = Vector3.up;
        public Vector3 currentHorizontalSpeed;
        [Tooltip("How deep the player is in water, over the player's height")]
        public float physicLimitDepth;
    }
}
