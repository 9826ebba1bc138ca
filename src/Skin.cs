/*
 * Applies a skin by cloning each child copy's skinned mesh under a given root bone and rebinding
 * its bones to "_copy" transforms found there. It can optionally swap in bones from a source list
 * matched to the owner. Other methods toggle cloth on the clones, reset cloth motion, or destroy
 * them. GetCopyRootAndBones fills the array from child components, including inactive ones.
 */
using TalneRex.Data;
using System;
using UnityEngine;

public class Skin : MonoBehaviour
{
    [InspectorButton("Get Copy Root And Bones", nameof(GetCopyRootAndBones))]
    [Tooltip("We are not using this skin name, this is just to have the button here. Get Copy Root And Bones will directly get all children SkinnedMeshCopyRootAndBones and put to copyRootAndBones")]
    public string skinName;

    public SkinnedMeshCopyRootAndBones[] copyRootAndBones;

    public bool FurInUI
    {
        set
        {
            foreach (var copy in this.copyRootAndBones)
            {
                // Each assignment moves the copies between the UI and world fur layers and
                // replaces _Gradient_Distribution with 1 minus itself, so 0.3 becomes 0.7; the
                // flip happens on true and false alike. Reading .material gives each renderer its
                // own material instance.
                copy.gameObject.layer = LayerMask.NameToLayer(value ? "Player_Fur_UI" : "Player_Fur");

                foreach (var mr in copy.meshRendererList)
                {
                    mr.material.SetFloat("_Gradient_Distribution", 1.0f - mr.material.GetFloat("_Gradient_Distribution"));
                }
            }
        }
    }

    public void ApplySkin(Transform inOwner, Transform inRootBone, Transform inRendererRoot, bool inForceActive = true)
    {
        foreach (var copy in this.copyRootAndBones)
        {
            // Copies without a root bone are skipped here but are still reached by the loop
            // further down.
            if (copy.rootBone != null)
            {
                MeshCopyData sourceCopyCache = default;
                // Uses the first source entry whose owner matches inOwner.
                if (copy.overrideSourceRootBone == true)
                {
                    foreach (var data in copy.sourceRootBoneList)
                    {
                        if (data.owner == inOwner)
                        {
                            sourceCopyCache = data;
                            break;
                        }
                    }
                }

                // The field is replaced by the clone, parented to inRootBone with its local pose
                // kept, so later calls operate on the clone.
                copy.skinnedMeshCopy = Instantiate(copy.skinnedMeshCopy.gameObject,
                                                    inRootBone,
                                                    false).GetComponent<SkinnedMeshCopyData>();
                copy.skinnedMeshCopy.Clone();
                copy.skinnedMeshCopy.rootBone = inRootBone;
                // Falls back to inRootBone when the chosen entry gives no source root transform.
                copy.skinnedMeshCopy.sourceRootBoneTransform = (sourceCopyCache.sourceRootBoneTransform != null) ? sourceCopyCache.sourceRootBoneTransform : inRootBone;

                // The index advances for null bones too, keeping it aligned with the clone's bone
                // array.
                int sourceIndex = 0;
                foreach (var bone in copy.bones)
                {
                    copy.skinnedMeshCopy.bones[sourceIndex].DisableRigidBody();

                    if (bone != null)
                    {
                        // Each bone maps to the transform under the new root whose name is the
                        // bone's name with "_copy" appended.
                        var newBone = StaticUtility.FindMatchingTransform(inRootBone, bone.gameObject.name + "_copy");
                        copy.skinnedMeshCopy.bones[sourceIndex] = newBone;
                        copy.skinnedMeshCopy.bones[sourceIndex].MapAndCopyRigidbody(bone);

                        if (copy.overrideSourceRootBone == true && sourceCopyCache.bones != null)
                        {
                            int sourceRootBoneIndex = 0;
                            foreach (var sourceBone in sourceCopyCache.bones)
                            {
                                // pattern is read in step with the source bones, so the first
                                // source bone whose pattern appears in this bone's name replaces
                                // the mapped bone.
                                if (bone.gameObject.name.Contains(sourceCopyCache.pattern[sourceRootBoneIndex]))
                                {
                                    copy.skinnedMeshCopy.bones[sourceIndex] = sourceBone;
                                    break;
                                }
                                ++sourceRootBoneIndex;
                            }
                        }
                    }

                    ++sourceIndex;
                }
            }
        }

        foreach (var bone in this.copyRootAndBones)
        {
            var clothAssigner = bone.skinnedMeshCopy.GetComponent<AvatarClothControl>();
            if (clothAssigner != null)
            {
                clothAssigner.clothRoot = inOwner.gameObject;
            }

            // inForceActive true activates every clone; false restores each copy's remembered
            // active state.
            bone.skinnedMeshCopy.gameObject.SetActive(inForceActive ? true : (bone.wasActiveBeforeApply));
        }
    }

    public void Destroy()
    {
        foreach (var bone in this.copyRootAndBones)
        {
            // Leaves the field null so EnableCloth and ClearClothTransformMotion skip these
            // copies.
            GameObject.Destroy(bone.skinnedMeshCopy.gameObject);
            bone.skinnedMeshCopy = null;
        }
    }

    public void EnableCloth(bool inEnable)
    {
        foreach (var copy in this.copyRootAndBones)
        {
            if (copy.skinnedMeshCopy != null)
            {
                foreach (var meshRenderer in copy.meshRendererList)
                {
                    if (meshRenderer.cloth != null)
                    {
                        meshRenderer.cloth.enabled = inEnable;
                    }
                }
            }
        }
    }

    public void ClearClothTransformMotion()
    {
        foreach (var copy in this.copyRootAndBones)
        {
            if (copy.skinnedMeshCopy != null)
            {
                foreach (var meshRenderer in copy.meshRendererList)
                {
                    if (meshRenderer.cloth != null)
                    {
                        meshRenderer.cloth.ClearTransformMotion();
                    }
                }
            }
        }
    }

    public void GetCopyRootAndBones()
    {
        // Includes inactive children, and each one refreshes itself through Get.
        var copies = this.GetComponentsInChildren<SkinnedMeshCopyRootAndBones>(true);
        this.copyRootAndBones = new SkinnedMeshCopyRootAndBones[copies.Length];
        int count = 0;
        foreach (var copy in copies)
        {
            this.copyRootAndBones[count] = copy;
            this.copyRootAndBones[count].Get();
            ++count;
        }
    }
}
