/*
 * Run snapshots every bone under this object into three parallel lists, where index i of each list
 * holds one bone's name, local position and local rotation. The lists are cleared first, so each
 * call replaces the previous snapshot.
 */
using System.Collections.Generic;
using UnityEngine;

// Keeps the pose a character died in: the local position and rotation of each of its bones.
public class PoseOnDeathSerializer : MonoBehaviour
{
    public class PoseAssetWrapper
    {
        public List<string> boneNames = new List<string>();
        public List<Vector3> localPositions = new List<Vector3>();
        public List<Quaternion> localRotations = new List<Quaternion>();
    }

    public PoseAssetWrapper poseAssetWrapper;

    public void Run()
    {
        poseAssetWrapper.boneNames.Clear();
        poseAssetWrapper.localPositions.Clear();
        poseAssetWrapper.localRotations.Clear();
        // GetComponentsInChildren includes this object's own transform, and by default it skips
        // inactive children.
        foreach (Transform bone in GetComponentsInChildren<Transform>())
        {
            poseAssetWrapper.boneNames.Add(bone.name);
            poseAssetWrapper.localPositions.Add(bone.localPosition);
            poseAssetWrapper.localRotations.Add(bone.localRotation);
        }
    }
}
