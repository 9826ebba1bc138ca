using System;
using System.Collections.Generic;
using TalneRex.Manager;
using UnityEngine;

// The animator's generic action: its integer parameter holds the index of the action being played.
public static class AnimatorGenericAction
{
    public static readonly int KeyActionInteger = Animator.StringToHash("ActionInteger");

    // The action of each index, with its settings where the game registered them.
    public class ActionTable
    {
        public Dictionary<int, AnimatorAction> _actions = new Dictionary<int, AnimatorAction>();

        public AnimatorAction this[int inIndex]
        {
            get { return _actions.TryGetValue(inIndex, out AnimatorAction action) ? action : new AnimatorAction(inIndex); }
            set { _actions[inIndex] = value; }
        }
    }

    public static readonly ActionTable HashToAction = new ActionTable();

    public const string ActionsPath = "Animation/GenericActions";

    // The actions as the game ships them: each index with the humanoid bones whose ragdoll joints follow them, the root
    // first, and whether the puppet is brought back when its ragdoll starts in the air.
    public class ShippedActions : ScriptableObject
    {
        [Serializable]
        public class Action
        {
            public int index;
            public string[] bones;
            public bool ragdollFourcible;
        }

        public Action[] actions;
    }

    // Registers the shipped actions for a character: each bone is its animator's, the joint its ragdoll's bone of that name.
    public static void RegisterActions(Animator inAnimator, Transform inRagdoll)
    {
        AddressableCache.Instance.LoadAsset<ShippedActions>(ActionsPath, asset =>
        {
            foreach (ShippedActions.Action shipped in ((ShippedActions)asset).actions)
            {
                var mappings = new AnimatorAction.BoneMapping[shipped.bones.Length];
                for (int i = 0; i < mappings.Length; i++)
                {
                    Transform bone = inAnimator.GetBoneTransform((HumanBodyBones)Enum.Parse(typeof(HumanBodyBones), shipped.bones[i]));
                    mappings[i] = new AnimatorAction.BoneMapping { animator = bone, ragdollJoint = inRagdoll.FindDeepChild(bone.name) };
                }
                HashToAction[shipped.index] = new AnimatorAction(shipped.index)
                {
                    boneMappings = mappings,
                    ragdollFourcible = shipped.ragdollFourcible ? new RagdollForcible() : null
                };
            }
        });
    }
}
