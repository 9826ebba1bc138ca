/*
 * These tests retarget skins onto character bones through SkinSwapper. Applying a skin puts its
 * mesh copy under the character's root and maps the authored Spine and Arm to the character's
 * Spine_copy and Arm_copy. Bones with no match stay null. Other tests check that temporary passive
 * values are capped, and that an effect made on an item's mesh is placed and registered and can
 * hide the mesh.
 */
using TalneRex.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Outfits and skins (what the player wears) and the passives items give.
    public class ItemsTests : EngineTest
    {
        static Transform Bone(string name, Transform parent)
        {
            var t = new GameObject(name).transform;
            // The bone is parented without keeping its world pose, so its local pose stays at
            // identity.
            if (parent != null) t.SetParent(parent, false);
            return t;
        }

        // A skin authored on its own bones (Spine, Arm) with a mesh copy to put onto a character.
        static Skin MakeSkin(string name)
        {
            var skin = Make<Skin>(name);
            var part = Make<SkinnedMeshCopyRootAndBones>(name + "Part", skin.gameObject);
            var authoredRoot = Bone("Root", part.transform);
            var spine = Bone("Spine", authoredRoot);
            var arm = Bone("Arm", spine);
            var mesh = Make<SkinnedMeshCopyData>(name + "Mesh", part.gameObject);
            var smr = mesh.gameObject.AddComponent<SkinnedMeshRenderer>();
            smr.rootBone = authoredRoot;
            smr.bones = new[] { spine, arm };
            // The renderer and the copy data both list the same two authored bones. These are the
            // bones that get retargeted.
            mesh.bones = new[] { spine, arm };
            part.Get();
            // The mesh is set as the part's copy after part.Get has run.
            part.skinnedMeshCopy = mesh;
            skin.GetCopyRootAndBones();
            return skin;
        }

        [Fact]
        public void AnAppliedSkinIsWornOnTheCharactersBonesAndCanBeHidden()
        {
            var player = new GameObject("Player");
            var root = Bone("Root", player.transform);
            var spine = Bone("Spine_copy", root);
            var arm = Bone("Arm_copy", spine);
            var swapper = player.AddComponent<SkinSwapper>();
            // AddComponent on an active object runs Awake straight away, before these fields are
            // set. That is why the test calls Awake again by hand further down.
            swapper.sourceSkinnedMesh = player.AddComponent<SkinnedMeshRenderer>();
            swapper.retargetRoot = root;
            var skin = MakeSkin("Parka");
            swapper.skin = skin;
            swapper.Awake();

            Assert.True(swapper.ApplySkin());
            EngineLoop.Step();

            var worn = skin.copyRootAndBones[0].skinnedMeshCopy;
            Assert.Same(root, worn.transform.parent);
            Assert.Same(root, worn.rootBone);
            // The authored Spine and Arm now point at the character's Spine_copy and Arm_copy, in
            // the copy data and in the renderer alike.
            Assert.Equal(new[] { spine, arm }, worn.bones);
            var renderer = worn.GetComponent<SkinnedMeshRenderer>();
            Assert.Equal(new[] { spine, arm }, renderer.bones);
            Assert.True(worn.gameObject.activeSelf);

            // Hiding and showing switch the skin object itself off and on.
            swapper.HideSkin();
            Assert.False(skin.gameObject.activeSelf);
            swapper.ShowSkin();
            Assert.True(skin.gameObject.activeSelf);
        }

        [Fact]
        public void SwappingTheSkinRemovesTheOldCopyAndWearsTheNewOne()
        {
            var player = new GameObject("Player");
            var root = Bone("Root", player.transform);
            Bone("Arm_copy", Bone("Spine_copy", root));
            var swapper = player.AddComponent<SkinSwapper>();
            swapper.sourceSkinnedMesh = player.AddComponent<SkinnedMeshRenderer>();
            swapper.retargetRoot = root;
            var first = MakeSkin("Parka");
            swapper.skin = first;
            swapper.Awake();
            swapper.ApplySkin();
            var firstCopy = first.copyRootAndBones[0].skinnedMeshCopy.gameObject;

            // The first skin is destroyed before the second skin is applied.
            first.Destroy();
            var second = MakeSkin("Cloak");
            swapper.skin = second;
            swapper.Awake();
            swapper.ApplySkin();
            // After a step the old copy is gone. Its reference on the first skin has been cleared
            // as well.
            EngineLoop.Step();

            Assert.True(firstCopy == null);
            Assert.Null(first.copyRootAndBones[0].skinnedMeshCopy);
            Assert.Same(second, swapper.AppliedSkin);
            Assert.Same(root, second.copyRootAndBones[0].skinnedMeshCopy.transform.parent);
        }

        [Fact]
        public void SkinBonesWithoutAMatchOnTheCharacterAreLeftEmpty()
        {
            var player = new GameObject("Player");
            var root = Bone("Root", player.transform);
            var swapper = player.AddComponent<SkinSwapper>();
            swapper.sourceSkinnedMesh = player.AddComponent<SkinnedMeshRenderer>();
            swapper.retargetRoot = root;
            swapper.skin = MakeSkin("Parka");
            swapper.Awake();

            swapper.ApplySkin();

            // The character has only a root, so every bone of the copy stays null.
            Assert.All(swapper.AppliedSkin.copyRootAndBones[0].skinnedMeshCopy.bones, b => Assert.Null(b));
        }

        [Fact]
        public void NoSkinMeansNothingToApply()
        {
            var swapper = Make<SkinSwapper>();
            swapper.Awake();
            // With no skin set, ApplySkin returns false.
            Assert.False(swapper.ApplySkin());
        }

        /// <summary>
        /// This builds a NimbleFeet record with a maximum amount of 10.
        /// </summary>
        static SRPassive Record(SRPassive.ActiveItem active, float amount) =>
            new SRPassive { type = PassiveType.NimbleFeet, activeType = active, amount = amount, maxAmount = 10f, value = 2f };

        [Fact]
        public void ATemporaryPassiveValueIsCappedAtItsMaximum()
        {
            var passives = new PassiveSystem();
            var record = Record(SRPassive.ActiveItem.FreeDodge, 1f);
            record.isTemporary = true;
            passives.AddPassive(record);

            // An update to 25 is cut down to the maximum of 10.
            passives.UpdateTempValue(PassiveType.NimbleFeet, 25f);

            Assert.Equal(10f, passives._passives[0].passiveType.value);
        }
    
        [Fact]
        public void AnEffectMadeOnAnItemsMeshTakesItsPlaceAndCanHideItWhenItStarts()
        {
            var item = new GameObject("crate");
            item.transform.position = new Vector3(1f, 2f, 3f);
            var mesh = item.AddComponent<AssignableMesh>();
            mesh.meshRenderer = item.AddComponent<MeshRenderer>();
            var template = Make<AssignableMeshEffect>("DestroyFx");
            template.disableMeshOnStart = true;
            int assigned = 0;
            mesh.OnAssignMeshDone += () => assigned++;

            // Create makes a new effect from the template at the item's position, using the item's
            // own mesh renderer. It adds the effect to the mesh's list and fires OnAssignMeshDone
            // once.
            var effect = template.Create(item.transform, mesh);

            Assert.NotSame(template, effect);
            Assert.Equal(new Vector3(1f, 2f, 3f), effect.transform.position);
            Assert.Same(mesh.meshRenderer, effect.assignableMesh.meshRenderer);
            Assert.Equal(new[] { effect }, mesh.AssignableMesheffects);
            Assert.Equal(1, assigned);

            int i = mesh.AssignableMesheffects.IndexOf(effect);
            // The disable flag stored at the same index as the effect is passed in. Because the
            // template has disableMeshOnStart, the renderer goes off, and the hit point given is
            // stored.
            mesh.OnEffectStart(mesh.DisableOnDestroy[i], new Vector3(1f, 2.5f, 3f), Vector3.zero);
            Assert.False(mesh.meshRenderer.enabled);
            Assert.Equal(new Vector3(1f, 2.5f, 3f), mesh.lastHitPoint);
        }
    }
}
