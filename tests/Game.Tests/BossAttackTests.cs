/*
 * Checks two boss attacks that run on the engine loop: an animator state behaviour that drops an
 * object above the player at a normalized time, and the Yeti biting the player shortly after
 * releasing him. Boss builds an inactive object with an Idle state and an IceFall state that
 * carries the given behaviours, then activates it so that Character wakes with the animator
 * already set up. Count counts transforms whose names start with a prefix, so spawned copies are
 * counted together with their template.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossAttackTests : EngineTest
    {
        static Character Boss(params StateMachineBehaviour[] behaviours)
        {
            var go = new GameObject("Boss");
            // While the object is inactive, AddComponent holds back Awake and OnEnable until the
            // object is activated, so Character only starts once the controller is assigned.
            go.SetActive(false);
            go.transform.position = new Vector3(0f, 0f, 20f);
            go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Idle", 1f, true).AddState(0, "IceFall", 2f, false, null, behaviours).AddTransition(0, "IceFall", "Idle");
            var boss = go.AddComponent<Character>();
            go.SetActive(true);
            return boss;
        }

        static int Count(string name)
        {
            int n = 0;
            foreach (var t in Object.FindObjectsOfType<Transform>())
                if (t.name.StartsWith(name)) n++;
            return n;
        }

        [Fact]
        public void ABossStateDropsIceFromHighAboveThePlayerHalfWayThroughAndOnlyOnce()
        {
            var ground = Make<BoxCollider>("Ground");
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(40f, 1f, 40f);
            var player = Make<Player>();
            player.transform.position = new Vector3(3f, 0f, 0f);
            var icicle = new GameObject("Icicle");
            // The template sits far below the scene; at first the count of 1 is the template
            // alone.
            icicle.transform.position = new Vector3(0f, -1000f, 0f);
            var fall = ScriptableObject.CreateInstance<SpawnFallingEffectAroundPlayerBehavior>();
            fall.fallingObjects = new[] { new SpawnFallingEffectAroundPlayerBehavior.FallingObject
            {
                // A radius of 0 places the drop directly above the player at x = 3, and a height
                // of 50 puts it above y = 49. The 0.5 normalized time is reached between 0.8 s and
                // 1.2 s after Play.
                normalizedTime = 0.5f, randomRadiusFromPlayer = 0f, startHeightFromPlayer = 50f,
                spawnObject = new PoolNames.PoolManagerObj { transform = icicle.transform },
            } };
            var boss = Boss(fall);
            EngineLoop.Step();

            boss.Animator.Play("IceFall");
            EngineLoop.RunSeconds(0.8f);
            Assert.Equal(1, Count("Icicle"));

            EngineLoop.RunSeconds(0.4f);
            Assert.Equal(2, Count("Icicle"));
            var dropped = System.Array.Find(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Icicle") && t != icicle.transform);
            Assert.Equal(3f, dropped.position.x, 3);
            Assert.True(dropped.position.y > 49f);

            // No second copy appears later in the same run of the state, so the drop happens once
            // per play.
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(2, Count("Icicle"));
        }

        [Fact]
        public void TheYetiBitesThePlayerItHoldsAtItsMouthAFewTenthsOfASecondAfterReleasingHim()
        {
            var player = MakePlayer(new Vector3(0f, 2f, 0f));
            var yeti = Make<Yeti>();
            yeti.playSoundGroupContinuous = yeti.gameObject.AddComponent<PlaySoundGroupContinuous>();
            yeti.playSoundGroupContinuous.group = "";
            // The player is made the one held by setting _player directly and parenting him under
            // the yeti.
            yeti._player = player;
            player.transform.SetParent(yeti.transform);
            EngineLoop.Step();

            yeti.ReleaseAtMouth("Right");
            // At 0.3 s the player still exists. By 0.5 s he has been destroyed and every StopWatch
            // is paused.
            EngineLoop.RunSeconds(0.3f);
            Assert.True(player != null);
            Assert.False(MoreMountains.Tools.StopWatch.AllPaused);

            EngineLoop.RunSeconds(0.2f);
            Assert.True(player == null);
            Assert.True(MoreMountains.Tools.StopWatch.AllPaused);
        }
    }
}
