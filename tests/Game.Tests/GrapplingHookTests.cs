using TalneRex.Data;
using TPCamera;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GrapplingHookTests : EngineTest
    {
        // The game booted (GameMain's last update drives the hook's logic), with a hook spot ahead.
        static BoxCollider BootWithHookSpot()
        {
            FirstScene.Build();
            EngineLoop.RunSeconds(8f);
            GrapplingHookMod._hookSetting = false;
            // Centred 10 ahead at height 3: 4 wide, spanning heights 0 to 6.
            return Place<BoxCollider>(new Vector3(0f, 3f, 10f), b => { b.size = new Vector3(4f, 6f, 1f); b.tag = LayersAndTags.GrapplingHookSpotTag; });
        }

        // The game's camera behind the player, and the hook's logic and its over-the-shoulder rig (with the camera of its own that
        // the hook's shot reads among the player's children) under the player, shooting the given hook at what is not the player.
        internal static GrapplingHookLogic HookLogic(Player player, GrapplingHook hook)
        {
            // 3 up and 3 behind the player, looking over it.
            Camera.main.transform.position = player.transform.position + new Vector3(0f, 3f, -3f);
            player.CharacterString = player.transform;
            var ots = Make<ThirdPersonCameraController>("OTS Camera", player.gameObject);
            Make<Camera>("Camera", ots.gameObject);
            ots.gameObject.AddComponent<LookAt>();
            ots.gameObject.AddComponent<CameraEffectsManager>().radialBlur = ots.gameObject.AddComponent<Colorful.RadialBlur>();
            var logicObject = new GameObject("Grappling Hook Logic");
            logicObject.SetActive(false);
            logicObject.transform.SetParent(player.transform, false);
            var logic = logicObject.AddComponent<GrapplingHookLogic>();
            logic.OTSCamera = ots;
            logic.pullCamera = Make<ThirdPersonCameraController>("Pull Camera");
            logic._controls = player._controls;
            logic._grapplingHook = hook;
            // Every layer but 8, the player's layer, so the hook's rays never hit the player.
            logic.hitLayers = logic.obstructionHitLayers = ~(1 << 8);
            logic.obstructionTimeTags = new[] { LayersAndTags.GrapplingHookSpotTag };
            logicObject.SetActive(true);
            // One frame so the logic wakes and starts before the test fires.
            EngineLoop.Step();
            return logic;
        }

        // The crouching that the hook's climb out reads follows the crouch action: held, then let go.
        [Fact]
        public void CrouchingFollowsTheCrouchActionWhileHeld()
        {
            Controls controls = Controls.CreateWithDefaultBindings();
            // C is the crouch action's default key.
            Input.SetKey(KeyCode.C, true);
            EngineLoop.Step();
            Assert.True(controls.Crouching);
            Input.SetKey(KeyCode.C, false);
            EngineLoop.Step();
            Assert.False(controls.Crouching);
        }

        // GameMain's last update drives the hook's logic; fired at a hook spot ahead, it latches on and reels the player in.
        [Fact]
        public void TheHookFiredAtAHookSpotAttachesAndReelsThePlayerToIt()
        {
            var spot = BootWithHookSpot();
            var player = MakePlayer(Vector3.zero, go => go.layer = 8);
            player._controls = Controls.CreateWithDefaultBindings();
            player.itemModel = new GameObject("Hook Model");
            var rope = Make<GrapplingHookRope>("Rope", player.itemModel);
            rope.render = rope.gameObject.AddComponent<MeshRenderer>();
            var hook = Make<GrapplingHook>("Hook", player.itemModel);
            hook.ropeStart = new GameObject("Rope Start").transform;
            hook.ropeStart.position = new Vector3(0f, 1.5f, 0.5f);
            var logic = HookLogic(player, hook);

            logic.FireGrapplingHook();
            EngineLoop.Run(3);
            Assert.Equal(GrapplingHookLogic.ShotStage.PullPlayer, logic._shotStage);
            Assert.Equal(spot.transform, logic._hitGrapplingHookSpot);
            // After three frames it has latched and is pulling, but the player has not yet moved
            // from the start.
            Assert.True(Vector3.Distance(player.transform.position, spot.transform.position) > 9f);

            EngineLoop.Run(2);
            // Two more frames bring the player to the spot and return both the logic and the hook
            // to rest.
            Assert.True(Vector3.Distance(player.transform.position, spot.transform.position) < 0.5f);
            Assert.Equal(GrapplingHookLogic.ShotStage.None, logic._shotStage);
            Assert.Equal(GrapplingHook.State.Idle, hook.GrapplingHookState);
        }

        // With the hook equipped through the player's data, the attack input held aims it and let go fires it at the spot the
        // camera aims at, which pulls the player there.
        [Fact]
        public void TheAttackInputFiresTheEquippedHookAndItPullsThePlayerToTheSpot()
        {
            var spot = BootWithHookSpot();
            Prefab<GrapplingHook>("Items/GrapplingHook01", hook =>
            {
                var rope = Make<GrapplingHookRope>("Rope", hook.gameObject);
                rope.render = rope.gameObject.AddComponent<MeshRenderer>();
                hook.ropeStart = new GameObject("Rope Start").transform;
                hook.ropeStart.SetParent(hook.transform, false);
            });
            var player = MakeArmedPlayer(Vector3.zero, go => go.layer = 8);
            var logic = HookLogic(player, null);
            // The rope release sound group is registered so that its playing voices can be
            // counted.
            var release = DarkTonic.MasterAudio.MasterAudio.AddSoundGroup(logic.hookShotRopeRelease.ToString(), 5f, 4);
            // Equipped through the player's data; three frames let the hook come into hand.
            player.PlayerData.Equip(GameData.CreateItem("ID_GrapplingHook01"), EquipLocationType.GrapplingHook);
            EngineLoop.Run(3);

            // Mouse button 0 is the attack input.
            Input.SetMouseButton(0, true);
            EngineLoop.Run(5);
            Assert.True(logic.Aim);
            // held aimed, its rope release sound plays once, not again each frame
            Assert.Equal(1, release.ActiveVoices);
            Input.SetMouseButton(0, false);
            EngineLoop.Run(6);

            Assert.True(Vector3.Distance(player.transform.position, spot.transform.position) < 0.5f);
        }

        // A hand, and the hook's logic with its camera rigs on the player's prefab (the over-the-shoulder one with its own camera),
        // as a Unity asset holds them, with no controls given: a prefab can't hold the running ones.
        static void HookLogicOnThePrefab(GameObject prefab)
        {
            var player = prefab.GetComponent<Player>();
            player.CharacterString = prefab.transform;
            player.weaponBone = new GameObject("Hand").transform;
            player.weaponBone.SetParent(prefab.transform, false);
            var ots = Make<ThirdPersonCameraController>("OTS Camera", prefab);
            Make<Camera>("Camera", ots.gameObject);
            ots.gameObject.AddComponent<LookAt>();
            ots.gameObject.AddComponent<CameraEffectsManager>().radialBlur = ots.gameObject.AddComponent<Colorful.RadialBlur>();
            var logic = Make<GrapplingHookLogic>("Grappling Hook Logic", prefab);
            logic.OTSCamera = ots;
            logic.pullCamera = Make<ThirdPersonCameraController>("Pull Camera", prefab);
            logic.hitLayers = logic.obstructionHitLayers = ~(1 << 8);
            logic.obstructionTimeTags = new[] { LayersAndTags.GrapplingHookSpotTag };
        }

        // In a new game, a hook picked up and tapped into hand with its equip input is aimed by the attack input held and,
        // let go, fires at the spot the game's camera (placed by the player's rig) aims at and pulls the player there, with
        // nothing thrown on the way.
        [Fact]
        public void AHookPickedUpInANewGameAndFiredPullsThePlayerToTheSpot()
        {
            // Hooked before the boot, so the prefab is set up as the world scene loads, before the
            // player is made from it.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name != FirstScene.WorldScene) return;
                HookLogicOnThePrefab(GameData.Instance.PrefabActor.prefab);
                // The player's layer, the one the hook's rays skip.
                GameData.Instance.PrefabActor.prefab.layer = 8;
                Make<TalneRex.GameController>();
            };
            Player player = NewGameFromMenu("Ada").InGameMode.MainPlayer;
            // A tall spot ahead, where both the camera looking down from behind the player and the hook in hand aim.
            var spot = Place<BoxCollider>(new Vector3(0f, 0f, 10f), b => { b.size = new Vector3(4f, 12f, 1f); b.tag = LayersAndTags.GrapplingHookSpotTag; });
            var exceptions = LoggedExceptions();
            GrapplingHookMod._hookSetting = false;
            System.Action<GrapplingHook> armHook = hook =>
            {
                var rope = Make<GrapplingHookRope>("Rope", hook.gameObject);
                rope.render = rope.gameObject.AddComponent<MeshRenderer>();
                hook.ropeStart = new GameObject("Rope Start").transform;
                hook.ropeStart.SetParent(hook.transform, false);
            };
            Prefab("Items/GrapplingHook01", armHook);
            // The registered prefab serves later loads. This copy lies one unit to the player's
            // side, within reach to pick up.
            ItemJobsTests.Place(Vector3.right, GameData.CreateItem("ID_GrapplingHook01"), armHook);
            EngineLoop.Step();

            // Interact picks the hook up, then equip puts it in hand. Each is held for one frame,
            // then given three frames to take effect.
            foreach (string button in new[] { Player.InteractButton, ActionType.EquipGrapplingHook.ToString() })
            {
                Input.SetButton(button, true);
                EngineLoop.Step();
                Input.SetButton(button, false);
                EngineLoop.Run(3);
            }
            Input.SetMouseButton(0, true);
            EngineLoop.Run(2);
            Input.SetMouseButton(0, false);
            EngineLoop.Run(6);

            Assert.Empty(exceptions);
            // The player's own rig stays the current camera controller through the shot.
            Assert.Same(player.GetComponent<ThirdPersonCameraController>(), ThirdPersonCameraController.inst);
            Assert.True(Vector3.Distance(player.transform.position, spot.transform.position) < 0.5f);
        }
    }
}
