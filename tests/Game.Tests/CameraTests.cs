/*
 * Drives the camera rig and camera effects through engine steps and reads back the resulting pose,
 * field of view and post-process settings. The unit tests build a bare rig through MakeCamera,
 * whose zero yaw and zero orbit height put the camera straight behind its target on -z at the 5 m
 * boom, so each expected position follows from that; walls, look input and lock-on targets then
 * change that pose. The later tests start a full new game, through the menu or
 * CutsceneTests.NewGameInTheWorld, and check the rig, the single main camera, a depth of field
 * trigger and animator state behaviours as the real player uses them.
 */
using TPCamera;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The third-person camera orbiting the player from LateUpdate, its collision offset, look input and camera effects.
    public class CameraTests : EngineTest
    {
        /// <summary>
        /// Zero offsetXZ and orbitHeightPercent leave only the boom, so with a target at the origin
        /// the camera rests at (0, 0, -5) looking along +z.
        /// </summary>
        static ThirdPersonCameraController MakeCamera(Transform inTarget)
        {
            var cam = Make<ThirdPersonCameraController>("Camera");
            cam.target = inTarget;
            cam.boomLength = 5f;
            cam.offsetXZ = 0f;
            cam.orbitHeightPercent = 0f;
            return cam;
        }

        [Fact]
        public void CameraKeepsItsDistanceBehindAMovingPlayer()
        {
            var player = new GameObject("Player");
            var cam = MakeCamera(player.transform);

            // Each step moves the player 0.05 in x and 0.2 in z before the engine updates; the
            // offset is checked after every step, so the camera must keep up within the same step.
            for (int i = 0; i < 30; i++)
            {
                player.transform.position += new Vector3(0.05f, 0f, 0.2f);
                EngineLoop.Step();
                Vector3 offset = cam.transform.position - player.transform.position;
                Assert.Equal(5f, offset.magnitude, 3);
                Assert.Equal(-5f, offset.z, 3);
                // A dot product above 0.99 means facing +z to within about 8 degrees.
                Assert.True(Vector3.Dot(cam.transform.forward, Vector3.forward) > 0.99f);
            }
        }

        [Fact]
        public void AWallBetweenPlayerAndCameraPullsTheCameraIn()
        {
            var player = new GameObject("Player");
            var cam = MakeCamera(player.transform);
            var wall = new GameObject("Wall");
            // The wall's 0.2 thickness centred on z -3 spans z -3.1 to -2.9, across the line from
            // the player to the camera's resting point at z -5.
            wall.transform.position = new Vector3(0f, 0f, -3f);
            wall.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 0.2f);

            EngineLoop.Step();
            float z = cam.transform.position.z;
            // Pulled in toward the player: between the wall's centre plane and 2 m behind the
            // player.
            Assert.True(z > -3f && z < -2f, "camera at z " + z);

            // With DontMove the same wall is ignored and the camera goes back to the full 5 m
            // boom.
            cam._cameraCollisonMode = ThirdPersonCameraController.CollisionMode.DontMove;
            EngineLoop.Step();
            Assert.Equal(-5f, cam.transform.position.z, 3);
        }

        [Fact]
        public void LookInputOrbitsTheCameraUnlessLocked()
        {
            var player = new GameObject("Player");
            var cam = MakeCamera(player.transform);
            // A positive Mouse X over one step raises the yaw offsetXZ and swings the camera
            // around the player at the origin to negative x.
            Input.SetAxis("Mouse X", 1f);
            EngineLoop.Step();
            Assert.True(cam.offsetXZ > 0f);
            Assert.True(cam.transform.position.x < 0f);

            // The axis is not reset, so look input is still present when the Locked mode has to
            // hold offsetXZ still.
            cam.lookMode = ThirdPersonCameraController.LookMode.Locked;
            float yaw = cam.offsetXZ;
            EngineLoop.Step();
            Assert.Equal(yaw, cam.offsetXZ);
        }

        [Fact]
        public void ALockedOnUnitIsWatchedUntilItIsTooFarAway()
        {
            var player = new GameObject("Player");
            var cam = MakeCamera(player.transform);
            var boss = Make<UnitLockOn>("Boss");
            // The boss stands 10 to the right of the player, inside the exit distance of 20 set
            // next.
            boss.transform.position = new Vector3(10f, 0f, 0f);
            cam.unitLockOn = boss;
            cam.lockOnExitByDistance = 20f;

            // While boss.init is false the unit is not followed, so the camera keeps facing +z.
            EngineLoop.Step();
            Assert.True(Vector3.Dot(cam.transform.forward, Vector3.forward) > 0.99f);

            boss.init = true;
            EngineLoop.Step();
            Vector3 toBoss = (boss.transform.position - cam.transform.position).normalized;
            Assert.True(Vector3.Dot(cam.transform.forward, toBoss) > 0.99f);

            // Moved to 30 away, beyond the exit distance of 20: within one step the rig clears
            // init on the unit and turns back to +z.
            boss.transform.position = new Vector3(30f, 0f, 0f);
            EngineLoop.Step();
            Assert.False(boss.init);
            Assert.True(Vector3.Dot(cam.transform.forward, Vector3.forward) > 0.99f);
        }

        [Fact]
        public void CameraEffectsApplyTheLastFieldOfViewAndToggleProfileEffects()
        {
            var effects = Make<CameraEffectsManager>();
            effects.cam = effects.gameObject.AddComponent<Camera>();
            // The returned values are used only as handles; all the test assumes of them is that
            // index 3 is not one of them.
            int first = effects.AddCameraController(new CameraEffectsManager.CameraValues { fov = 50f });
            int second = effects.AddCameraController(new CameraEffectsManager.CameraValues { fov = 30f });
            // With both controllers present, the one added last decides the field of view: 30, not
            // 50.
            effects.UpdateCamera();
            Assert.Equal(30f, effects.cam.fieldOfView);
            // Changing the second controller's values in place is picked up on the next
            // UpdateCamera: 70.
            effects.ChangeCameraController(second, new CameraEffectsManager.CameraValues { fov = 70f });
            effects.UpdateCamera();
            Assert.Equal(70f, effects.cam.fieldOfView);
            Assert.True(effects.ContainsIndex(first));
            Assert.False(effects.ContainsIndex(3));

            // A fresh profile holding only a DepthOfField setting; IsCAOn stays false throughout,
            // since nothing here switches it on.
            var volume = effects.gameObject.AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
            volume.profile = ScriptableObject.CreateInstance<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
            volume.profile.AddSettings<UnityEngine.Rendering.PostProcessing.DepthOfField>();
            effects.postProcessVolume = volume;
            effects.ToggleDOF(true);
            Assert.True(effects.IsDOFOn());
            effects.ToggleDOF(false);
            Assert.False(effects.IsDOFOn());
            Assert.False(effects.IsCAOn());
        }

        // In a new game the camera rig on the player places the game's one camera, kept from the first scene: as the player
        // walks, the rig places it 5 m behind, looking at the player, and leaves the player where it walked.
        [Fact]
        public void WalkingInANewGameKeepsTheCameraBehindAndThePlayerWhereItWalked()
        {
            Player player = NewGameFromMenu("Ada").InGameMode.MainPlayer;
            var rig = player.GetComponent<ThirdPersonCameraController>();
            Transform camera = rig.MainCamera.transform;
            // The rig on the player is the static inst, and exactly one Camera exists, which is
            // both Camera.main and the rig's MainCamera.
            Assert.Same(rig, ThirdPersonCameraController.inst);
            Assert.Same(Assert.Single(Object.FindObjectsOfType<Camera>()), Camera.main);
            Assert.Same(Camera.main, rig.MainCamera);
            Vector3 start = player.transform.position;

            // Walking straight along +z at 2 per second; the offset must stay 5 m with z below -4,
            // so the camera stays behind rather than drifting to a side.
            player.targetVelocity = new Vector3(0f, 0f, 2f);
            for (int i = 0; i < 30; i++)
            {
                EngineLoop.Step();
                Vector3 offset = camera.position - player.transform.position;
                Assert.Equal(5f, offset.magnitude, 2);
                Assert.True(offset.z < -4f, "camera at " + offset);
                // The camera looks back at the player: its forward points opposite to the offset.
                Assert.True(Vector3.Dot(camera.forward, -offset.normalized) > 0.99f);
            }
            player.targetVelocity = Vector3.zero;
            // One step at zero velocity before measuring; the expected distance counts only the 30
            // walking steps, so this step must add nothing along z.
            EngineLoop.Step();

            Vector3 walked = player.transform.position - start;
            Assert.Equal(0f, walked.x, 3);
            Assert.Equal(0f, walked.y, 3);
            // Speed 2 times the 30 walking steps of deltaTime each, checked to 2 decimals.
            Assert.Equal(2f * 30 * Time.deltaTime, walked.z, 2);
        }
    
        // In a new game, a depth of field trigger sets the game camera's depth of field while the player is inside, and sets it back.
        [Fact]
        public void ADepthOfFieldTriggerChangesTheGameCamerasDepthOfFieldWhileThePlayerIsInside()
        {
            Player player = CutsceneTests.NewGameInTheWorld(() => { });
            // The profile setting is fetched once and read again later through the same object;
            // its starting aperture is the value that must come back.
            var dof = CameraEffectsManager.Inst.postProcessVolume.profile.GetSetting<UnityEngine.Rendering.PostProcessing.DepthOfField>();
            float aperture = dof.aperture.value;
            // A box trigger at z 40 that changes only the aperture, to 1.2.
            Place<DOFTriggerSettings>(new Vector3(0f, 0f, 40f), t => { t.changeAperture = true; t.aperture = 1.2f; }, Box);

            player.transform.position = new Vector3(0f, 0f, 40f);
            EngineLoop.RunSeconds(0.5f);
            // Read while the player is still inside, before moving it 40 m further to z 80.
            float inside = dof.aperture.value;
            player.transform.position = new Vector3(0f, 0f, 80f);
            EngineLoop.RunSeconds(0.5f);

            Assert.Equal(1.2f, inside);
            Assert.Equal(aperture, dof.aperture.value);
        }

        // In a new game a player whose animator holds a glide state wakes whole: the glide state finds the game's camera by its
        // scene path, and the states set up after it get theirs (the fall catch's hand targets).
        [Fact]
        public void AGlideStateOnThePlayerFindsTheGamesCameraAsThePlayerWakes()
        {
            // Exceptions are collected from before the new game starts, so errors thrown while the
            // player's states wake are caught too.
            var exceptions = LoggedExceptions();
            Player player = CutsceneTests.NewGameInTheWorld(() =>
            {
                Make<WeatherManager>("Weather", new GameObject("_Managers"));
                GameObject prefab = GameData.Instance.PrefabActor.prefab;
                // An empty fsmBehavior array with one slot per EnumCharacterState value.
                prefab.GetComponent<Player>().fsmBehavior = new FSMBehavior[System.Enum.GetValues(typeof(EnumCharacterState)).Length];
                // The controller is put on the prefab before the player is created from it:
                // Locomotion, then Glide and FallCatch with their behaviours, FallCatch after
                // Glide so setup has to carry on past the glide state.
                prefab.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer")
                    .AddState(0, "Locomotion").AddState(0, "Glide", 1f, true, null, ScriptableObject.CreateInstance<GlideBehavior>())
                    .AddState(0, "FallCatch", 1f, false, null, ScriptableObject.CreateInstance<FallCatchBehavior>());
            });

            Assert.Empty(exceptions);
            Assert.Same(Camera.main.transform, player.Animator.GetBehaviour<GlideBehavior>()._mainCamera);
            Assert.NotNull(player.Animator.GetBehaviour<FallCatchBehavior>()._leftHandTarget);
        }
    }
}
