/*
 * Checks how damage is dealt and taken: melee sweeps, hit areas and breakable parts, invincibility
 * and override health, thrown, beamed and falling projectiles, damage triggers, boss defeat
 * timing, death events, enemy perception and archers' shots. Static helpers build what the tests
 * share. Spawn configures components on an inactive object before waking it, Enemy adds a 1×2×1
 * box and sets health, Blade and Swing give a two-point sweep that is moved across the scene frame
 * by frame, and Archery and ArmBow set up the pool, HUD and camera a bow needs. Tests that replace
 * DataManager._instance or subscribe to Actor.onDeathEvent undo that in a finally block, so later
 * tests don't see the replaced data or a leftover listener.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using NodeCanvas.Tasks.Conditions;
using TalneRex.AI;
using TalneRex.Data;
using TalneRex.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CombatTests : EngineTest
    {
        // An inactive object gets its components set up, then wakes like a scene object.
        static T Spawn<T>(string name, Vector3 position, System.Action<T> setup = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            var c = go.AddComponent<T>();
            setup?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// The 1×2×1 box spans half a unit either side on x and z and is added before waking, so
        /// the enemy has a collider from its first frame.
        /// </summary>
        internal static T Enemy<T>(string name, Vector3 position, float health, System.Action<T> setup = null) where T : Character
        {
            var enemy = Spawn<T>(name, position, e =>
            {
                var box = e.gameObject.AddComponent<BoxCollider>();
                box.size = new Vector3(1f, 2f, 1f);
                setup?.Invoke(e);
            });
            // Both max and current health are written after the enemy has woken.
            enemy.Data.MaxHealth = health;
            enemy.Data.Health = health;
            return enemy;
        }

        /// <summary>
        /// The kinematic rigidbody stops physics from moving the player, so tests place it by
        /// setting its transform.
        /// </summary>
        static Player MakePlayer(Vector3 position)
        {
            return Spawn<Player>("Player", position, p => p.gameObject.AddComponent<Rigidbody>().isKinematic = true);
        }

        // A blade of two points, swung along +x; the player's update drives its sweep.
        static MeleeWeaponPointArraySweepHit Blade(Vector3 position, float damage)
        {
            // A player is created at (0,0,-5) along with every blade.
            MakePlayer(new Vector3(0f, 0f, -5f));
            return Spawn<MeleeWeaponPointArraySweepHit>("Blade", position, b =>
            {
                var tip = new GameObject("tip").transform;
                tip.SetParent(b.transform, false);
                // The tip sits 0.5 ahead on z, so a blade at z 0.25 sweeps the band from z 0.25 to
                // 0.75.
                tip.localPosition = new Vector3(0f, 0f, 0.5f);
                b.pointArray = new[] { b.transform, tip };
                // ~0 sets every bit of the layer mask, so the sweep can hit colliders on any
                // layer.
                b.hitLayers = ~0;
                b.damageAmount = damage;
                b.damageType = Actor.OnHitType.Slash;
                b.damageMultipliers = new DamageTypeMultipliers[0];
            });
        }

        /// <summary>
        /// The first step runs with the attack flag set before any movement. Each of the frames
        /// then moves the blade by step and steps once, and a last step runs with the flag cleared.
        /// Twelve frames of 0.5 carry a blade from x -1 to x 5.
        /// </summary>
        static void Swing(MeleeWeaponPointArraySweepHit blade, Vector3 step, int frames)
        {
            blade._doAttack = true;
            EngineLoop.Step();
            for (int i = 0; i < frames; i++)
            {
                blade.transform.position += step;
                EngineLoop.Step();
            }
            blade._doAttack = false;
            EngineLoop.Step();
        }

        /// <summary>
        /// The blade's band of z 0.25 to 0.75 crosses the box of the enemy at z 0.5, which spans z
        /// 0 to 1, as the sweep passes x 2, so that enemy loses the 30 damage (100 − 30 = 70). The
        /// enemy at z 6 stays out of the band and keeps 100.
        /// </summary>
        [Fact]
        public void MeleeSwingDamagesTheEnemyItsSweepReachesAndNotOneOutsideIt()
        {
            var reached = Enemy<Character>("Reached", new Vector3(2f, 0f, 0.5f), 100f);
            var outside = Enemy<Character>("Outside", new Vector3(2f, 0f, 6f), 100f);
            var blade = Blade(new Vector3(-1f, 0f, 0.25f), 30f);

            Swing(blade, new Vector3(0.5f, 0f, 0f), 12);

            Assert.Equal(70f, reached.Health);
            Assert.Equal(100f, outside.Health);
        }

        /// <summary>
        /// The forward swing crosses the enemy and the backward swing, from x 5 back to x -1,
        /// crosses it again; each is expected to deal the 10 damage only once, leaving 90 and then
        /// 80.
        /// </summary>
        [Fact]
        public void OneSwingHitsAnEnemyOnceAndTheNextSwingAgain()
        {
            var enemy = Enemy<Character>("Enemy", new Vector3(2f, 0f, 0.5f), 100f);
            var blade = Blade(new Vector3(-1f, 0f, 0.25f), 10f);

            Swing(blade, new Vector3(0.5f, 0f, 0f), 12);
            Assert.Equal(90f, enemy.Health);
            Swing(blade, new Vector3(-0.5f, 0f, 0f), 12);
            Assert.Equal(80f, enemy.Health);
        }

        // A club's trail and its blade, reaching 1.5 ahead of the hand.
        internal static void ArmClub(Melee club)
        {
            club.trail = club.gameObject.AddComponent<XftWeapon.XWeaponTrail>();
            club.touchReactTrail = club.gameObject.AddComponent<TouchReactTrail>();
            var blade = club.damageArray = club.gameObject.AddComponent<MeleeWeaponPointArraySweepHit>();
            var tip = new GameObject("Tip").transform;
            tip.SetParent(club.transform, false);
            tip.localPosition = new Vector3(0f, 0f, 1.5f);
            // The pointArray runs from the club's own transform to the tip, so the sweep covers
            // the 1.5 between hand and tip.
            blade.pointArray = new[] { club.transform, tip };
            blade.hitLayers = ~0;
            // A base damage of 1 with no damage multipliers.
            blade.damageAmount = 1f;
            blade.damageMultipliers = new DamageTypeMultipliers[0];
        }

        // The attack input swings the club equipped through the player's data: its blade, scaled by the player's stats, hurts
        // the enemy within its reach and not one beyond it.
        [Fact]
        public void TheAttackInputSwingsTheEquippedClubAtTheEnemyInItsReach()
        {
            MakeFireSystem();
            MakeItemSystem();
            // The melee static data is loaded before the club prefab is registered and before the
            // item is created by its ID.
            StaticDataManager._instance._sdMelee.LoadStaticData();
            Prefab<Melee>("Items/Club01", ArmClub);
            // The enemy at z 1.2 lies inside the club's reach of 1.5 and the one at z 4 lies
            // outside it.
            var reached = Enemy<Character>("Reached", new Vector3(0f, 1f, 1.2f), 200f);
            var beyond = Enemy<Character>("Beyond", new Vector3(0f, 1f, 4f), 200f);
            var player = MakeArmedPlayer(Vector3.zero);
            player.PlayerData.Equip(GameData.CreateItem("ID_Club01"), EquipLocationType.Melee);
            // Three frames after equipping let the club be set up, with no damage dealt yet.
            EngineLoop.Run(3);
            Assert.Equal(200f, reached.Health);

            // The mouse button is held for a single step and then released; one second is enough
            // for the swing to finish.
            Input.SetMouseButton(0, true);
            EngineLoop.Step();
            Input.SetMouseButton(0, false);
            EngineLoop.RunSeconds(1f);

            // The expected loss is 12 + 3 + 12 × 3 = 51, leaving 149 of 200.
            Assert.Equal(200f - (12f + 3f + 12f * 3f), reached.Health);
            Assert.Equal(200f, beyond.Health);
            Assert.False(player.itemModel.GetComponent<Melee>().damageArray._doAttack);
        }

        /// <summary>
        /// A 10-point hit on the Head child with multiplier 2 is expected to take 20, leaving 80.
        /// The same hit on the enemy's root transform, which has no area entry, takes the plain 10,
        /// leaving 70.
        /// </summary>
        [Fact]
        public void AHitOnAnAreaIsScaledByItsMultiplier()
        {
            var enemy = Enemy<Character>("Enemy", Vector3.zero, 100f, e =>
            {
                var head = new GameObject("Head");
                head.transform.SetParent(e.transform, false);
                e.damageMultipliers = new[] { new Character.AreaDamageMultiplier { transform = head.transform, damageMultiplier = 2f, hitType = Actor.OnHitType.Ignore } };
            });
            var head = enemy.transform.Find("Head");

            enemy.AffectHealth(-10f, Vector3.zero, Vector3.zero, head, Actor.OnHitType.Slash);
            Assert.Equal(80f, enemy.Health);
            enemy.AffectHealth(-10f, Vector3.zero, Vector3.zero, enemy.transform, Actor.OnHitType.Slash);
            Assert.Equal(70f, enemy.Health);
        }

        /// <summary>
        /// The first hit of -10 is under the threshold of -15, so the before-break multiplier of
        /// 0.5 applies: 10 × 0.5 = 5, leaving 95, with the helmet still attached. The hit of -40
        /// passes the threshold, so it is scaled by 1.5 to 60, leaving 35, and the helmet is
        /// expected detached and no longer kinematic.
        /// </summary>
        [Fact]
        public void AHardHitBreaksAPartOffAndLaterHitsUseTheBrokenMultiplier()
        {
            Rigidbody helmet = null;
            var enemy = Enemy<Character>("Enemy", Vector3.zero, 100f, e =>
            {
                // The helmet starts kinematic, so its isKinematic turning false shows that the
                // break released it.
                helmet = new GameObject("Helmet").AddComponent<Rigidbody>();
                helmet.isKinematic = true;
                helmet.transform.SetParent(e.transform, false);
                e.damageMultipliers = new[] { new Character.AreaDamageMultiplier
                {
                    transform = helmet.transform, hitType = Actor.OnHitType.Blunt, breakRb = helmet,
                    dmgThreshold = -15f, beforeBreakDamageMultiplier = 0.5f, damageMultiplier = 1.5f,
                } };
            });

            enemy.AffectHealth(-10f, Vector3.zero, Vector3.zero, helmet.transform, Actor.OnHitType.Blunt);
            Assert.Equal(95f, enemy.Health);
            Assert.Same(enemy.transform, helmet.transform.parent);

            enemy.AffectHealth(-40f, Vector3.zero, Vector3.zero, helmet.transform, Actor.OnHitType.Blunt);
            Assert.Equal(35f, enemy.Health);
            Assert.Null(helmet.transform.parent);
            Assert.False(helmet.isKinematic);
        }

        // A wolf in the world (one that can't despawn) killed by a swing counts as an animal kill on the player's data.
        [Fact]
        public void AKilledWolfCountsAsAnAnimalKill()
        {
            // A fresh DataManager with empty player and world data is installed so the kill count
            // starts at zero; the finally block clears it again.
            DataManager._instance = new DataManager { _playerData = new PlayerData(), _worldData = new WorldData() };
            try
            {
                var wolf = Enemy<Character>("Wolf", new Vector3(2f, 0f, 0.5f), 20f, e =>
                {
                    e.zeroHealthAutoDestroy = true;
                    var count = e.gameObject.AddComponent<TalneRex.Utility.IncrementKillCount>();
                    count.killType = TalneRex.Utility.IncrementKillCount.KillType.Animal;
                    count.targetActor = e;
                });
                wolf.Data.CurrentLocation = ObjectData.Location.WorldInRange;
                var blade = Blade(new Vector3(-1f, 0f, 0.25f), 30f);

                // The 30 damage of the sweep is more than the wolf's 20 health, so one swing kills
                // it; only the animal count is expected to rise.
                Swing(blade, new Vector3(0.5f, 0f, 0f), 12);

                Assert.True(wolf.IsDead);
                Assert.Equal(1, DataManager.Instance.PlayerData.AnimalKillCount);
                Assert.Equal(0, DataManager.Instance.PlayerData.UndeadKillCount);
            }
            finally { DataManager._instance = null; }
        }

        /// <summary>
        /// With invincible set before waking, a 20-point hit leaves 50. After SetInvincible(false)
        /// the same hit leaves 30.
        /// </summary>
        [Fact]
        public void AnInvincibleCharacterTakesNoDamage()
        {
            var enemy = Enemy<Character>("Enemy", Vector3.zero, 50f, e => e.invincible = true);
            enemy.AffectHealth(-20f, Vector3.zero, Vector3.zero);
            Assert.Equal(50f, enemy.Health);
            enemy.SetInvincible(false);
            enemy.AffectHealth(-20f, Vector3.zero, Vector3.zero);
            Assert.Equal(30f, enemy.Health);
        }

        [Fact]
        public void DamageTypeMultipliersScaleTheBladeForTheKindOfTarget()
        {
            var enemy = Enemy<Character>("Enemy", new Vector3(2f, 0f, 0.5f), 100f, e => e.m_Type = Actor.Type.Character);
            var blade = Blade(new Vector3(-1f, 0f, 0.25f), 10f);
            blade.damageMultipliers = new[] { new DamageTypeMultipliers { actorType = Actor.Type.Character, multiplier = 3f } };

            Swing(blade, new Vector3(0.5f, 0f, 0f), 12);

            Assert.Equal(70f, enemy.Health);
        }

        /// <summary>
        /// At moveSpeed 10 the projectile is near z 10 after one second and has not yet reached the
        /// wall, whose box spans z 14.5 to 15.5. Within the next second it reaches the wall, is
        /// expected inactive, and leaves the wall at 100 − 25 = 75.
        /// </summary>
        [Fact]
        public void AProjectileFliesOverFixedStepsAtThePlayerAndHitsWhatIsInTheWay()
        {
            MakePlayer(new Vector3(0f, 0f, 30f));
            var wall = Enemy<Character>("Wall", new Vector3(0f, 0f, 15f), 100f);
            var projectile = Spawn<TargetedProjectile>("Projectile", Vector3.zero, p =>
            {
                var body = p.gameObject.AddComponent<Rigidbody>();
                body.useGravity = false;
                p.rb = body;
                p.moveSpeed = 10f;
                p.damage = 25f;
                p.hitLayers = ~0;
                p.killTime = 10f;
                p.faceMovementDirection = true;
            });

            EngineLoop.RunSeconds(1f);
            Assert.True(projectile.gameObject.activeSelf);
            Assert.InRange(projectile.transform.position.z, 9f, 11f);
            Assert.Equal(100f, wall.Health);

            EngineLoop.RunSeconds(1f);
            Assert.False(projectile.gameObject.activeSelf);
            Assert.Equal(75f, wall.Health);
        }

        [Fact]
        public void AProjectileThatFliesTooLongDespawnsWithoutAHit()
        {
            // The loop group is registered before the projectile wakes, so its fly sound has a
            // group to play from.
            DarkTonic.MasterAudio.MasterAudio.AddSoundGroup("ProjectileLoop", 1f, 1, null, true);
            var projectile = Spawn<TargetedProjectile>("Projectile", Vector3.zero, p =>
            {
                p.moveSpeed = 10f;
                // With killTime 0.5, the projectile is expected active with its loop playing at
                // 0.4 seconds and gone, with the loop stopped, by 0.7 seconds.
                p.killTime = 0.5f;
                p.flyLoopSound = new PoolNames.MasterAudioSound("ProjectileLoop", null);
            });
            EngineLoop.RunSeconds(0.4f);
            Assert.True(projectile.gameObject.activeSelf);
            Assert.True(DarkTonic.MasterAudio.MasterAudio.GroupIsPlaying("ProjectileLoop"));
            EngineLoop.RunSeconds(0.3f);
            Assert.False(projectile.gameObject.activeSelf);
            Assert.False(DarkTonic.MasterAudio.MasterAudio.GroupIsPlaying("ProjectileLoop"));
        }

        /// <summary>
        /// The player stands straight ahead on z, so tracking is expected to leave the beam's yaw
        /// at 0. The beam has not shot at 0.4 seconds; by 0.7 seconds, after the 0.5 tracking time,
        /// it has shot but not exploded. By 1.3 seconds it has exploded at about z 9.5, the near
        /// face of the player's 1-deep box centred at z 10. It is expected inactive 0.6 seconds
        /// later, past the 0.5 despawn time.
        /// </summary>
        [Fact]
        public void ABeamTracksThePlayerThenShootsAndExplodesWhereItAimed()
        {
            var player = MakePlayer(new Vector3(0f, 0f, 10f));
            // A box gives the player a surface for the beam's ray to hit.
            player.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            var blast = new GameObject("Blast");
            var beam = Spawn<TargetedBeamProjectile>("Beam", Vector3.zero, b =>
            {
                b.projectile = new GameObject("Shot").transform;
                b.projectile.SetParent(b.transform, false);
                b.targetIsPlayer = true;
                b.hitLayers = ~0;
                b.maxBeamDistance = 50f;
                b.trackingTime = 0.5f;
                b.shootSpeed = 20f;
                b.heightOffset = 0f;
                b.despawnAfterExplodeTime = 0.5f;
                b.explosion = new PoolNames.PoolManagerObj { transform = blast.transform };
            });

            EngineLoop.RunSeconds(0.4f);
            Assert.False(beam._shot);
            Assert.Equal(0f, beam.transform.rotation.eulerAngles.y, 3);

            EngineLoop.RunSeconds(0.3f);
            Assert.True(beam._shot);
            Assert.False(beam._exploded);

            EngineLoop.RunSeconds(0.6f);
            Assert.True(beam._exploded);
            Assert.InRange(beam.projectile.position.z, 9.4f, 9.6f);
            // The spawned explosion is found by the name "Blast(Clone)" and is expected at the
            // same z as the shot.
            var spawned = GameObject.Find("Blast(Clone)");
            Assert.NotNull(spawned);
            Assert.InRange(spawned.transform.position.z, 9.4f, 9.6f);

            EngineLoop.RunSeconds(0.6f);
            Assert.False(beam.gameObject.activeSelf);
        }

        static Character Target(string name, Vector3 position, Actor.FactionEnum faction)
        {
            var target = Enemy<Character>(name, position, 100f, e =>
            {
                e.Faction = faction;
                // A kinematic rigidbody on each target makes trigger contacts with the claw's
                // collider register while the test moves things by transform.
                e.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            });
            return target;
        }

        // An enemy with a claw trigger, placed at the given position.
        static TriggerHitOrGrab Claw(Vector3 position, System.Action<TriggerHitOrGrab> setup)
        {
            // The claw's owner stands 3 units back on z from the claw.
            var owner = Enemy<Character>("Owner", position + new Vector3(0f, 0f, -3f), 100f);
            var claw = new GameObject("Claw");
            // The claw stays inactive while it is parented, placed and configured, and is
            // activated only after the setup callback has run.
            claw.SetActive(false);
            claw.transform.SetParent(owner.transform, false);
            claw.transform.position = position;
            var box = claw.AddComponent<BoxCollider>();
            box.isTrigger = true;
            var trigger = claw.AddComponent<TriggerHitOrGrab>();
            // An empty link array, so the trigger has no links to go through.
            trigger.m_TriggerLinks = new TriggerLink[0];
            trigger.damageAmount = 20f;
            trigger.damageType = Actor.OnHitType.Slash;
            setup(trigger);
            claw.SetActive(true);
            return trigger;
        }

        /// <summary>
        /// Forty steps of 0.25 carry the claw from x -3 to x 7, through both targets. The Friendly
        /// target is expected to take the 20 damage once, leaving 80, because damageOnlyOnceOnEnter
        /// is set. The target on the Enemy side is expected to keep 100.
        /// </summary>
        [Fact]
        public void AnEnemyClawTriggerHurtsTheFriendlySideButNotItsOwn()
        {
            var friend = Target("Friend", new Vector3(0f, 0f, 0f), Actor.FactionEnum.Friendly);
            var ally = Target("Ally", new Vector3(4f, 0f, 0f), Actor.FactionEnum.Enemy);
            var claw = Claw(new Vector3(-3f, 0f, 0f), t => { t.damageFriendlies = true; t.damageOnlyOnceOnEnter = true; });

            for (int i = 0; i < 40; i++)
            {
                claw.transform.position += new Vector3(0.25f, 0f, 0f);
                EngineLoop.Step();
            }

            Assert.Equal(80f, friend.Health);
            Assert.Equal(100f, ally.Health);
        }

        /// <summary>
        /// The claw sits on the target from the start, so over 1.2 seconds with a 0.5 second gap
        /// three hits of 10 land, leaving 70.
        /// </summary>
        [Fact]
        public void StayingInADamageTriggerHurtsOncePerAttackTimeGap()
        {
            var friend = Target("Friend", Vector3.zero, Actor.FactionEnum.Friendly);
            Claw(Vector3.zero, t => { t.damageFriendlies = true; t.attackTimeGap = 0.5f; t.damageAmount = 10f; });

            EngineLoop.RunSeconds(1.2f);

            Assert.Equal(70f, friend.Health);
        }

        [Fact]
        public void ADamageTriggerHurtsThePlayerOncePerIntervalWhileInside()
        {
            var player = MakePlayer(new Vector3(0f, 0f, 10f));
            player.gameObject.AddComponent<BoxCollider>();
            player.stats.Health = 100f;
            Spawn<DamageTrigger>("Thorns", Vector3.zero, t =>
            {
                t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                t.damageAmount = 5f;
                t.damageInterval = 1f;
            });

            EngineLoop.RunSeconds(1f);
            Assert.Equal(100f, player.stats.Health);

            player.transform.position = Vector3.zero;
            EngineLoop.RunSeconds(2.5f);
            Assert.Equal(85f, player.stats.Health);

            player.transform.position = new Vector3(0f, 0f, 10f);
            EngineLoop.RunSeconds(2f);
            Assert.Equal(85f, player.stats.Health);
        }

        /// <summary>
        /// The 5 damage first uses up the 3 points of override HP and takes the remaining 2 from
        /// health, 10 − 2 = 8. With isGod set, a further hit leaves the health at 8.
        /// </summary>
        [Fact]
        public void ThePlayersOverrideHpIsUsedUpBeforeItsHealth()
        {
            var player = MakePlayer(Vector3.zero);
            player.stats.Health = 10f;
            player.hpOverride = 3;

            player.AffectHealth(-5f, Vector3.zero, Vector3.zero);
            Assert.Equal(0, player.hpOverride);
            Assert.Equal(8f, player.stats.Health);

            player.isGod = true;
            player.AffectHealth(-5f, Vector3.zero, Vector3.zero);
            Assert.Equal(8f, player.stats.Health);
        }

        /// <summary>
        /// The defeat timer is added and set to the Boar entry before the boss wakes, and the
        /// callback can change it further. Health is set after waking.
        /// </summary>
        static BoarBoss Boar(float health, System.Action<BossDefeatTimer> setupTimer = null)
        {
            var boss = Spawn<BoarBoss>("BoarBoss", Vector3.zero, b =>
            {
                var timer = b.gameObject.AddComponent<BossDefeatTimer>();
                timer.boss = BossDefeatTimer.Boss.Boar;
                setupTimer?.Invoke(timer);
            });
            boss.Data.MaxHealth = health;
            boss.Data.Health = health;
            return boss;
        }

        // The save's boss data for the length of a test.
        static void WithBossData(BossData inData, System.Action inTest)
        {
            DataManager._instance = new DataManager { _bossData = inData };
            try { inTest(); }
            finally { DataManager._instance = null; }
        }

        /// <summary>
        /// After 2 seconds a hit of 60 leaves 40, so the boss lives. One second later a second hit
        /// of 60 is expected to kill it, with health at 0 rather than -20, and a defeat time of
        /// about 3 seconds recorded. A further hit is expected to keep the health at 0.
        /// </summary>
        [Fact]
        public void BossTakesDamageToDefeatAndItsDefeatTimeIsRecorded()
        {
            WithBossData(new BossData(), () =>
            {
                var boss = Boar(100f);

                EngineLoop.RunSeconds(2f);
                boss.AffectHealth(-60f, Vector3.zero, Vector3.zero);
                Assert.False(boss.IsDead);
                EngineLoop.RunSeconds(1f);
                boss.AffectHealth(-60f, Vector3.zero, Vector3.zero);

                Assert.True(boss.IsDead);
                Assert.Equal(0f, boss.Health);
                Assert.InRange(DataManager.Instance.BossData.boarBossDefeatedTime, 2.9f, 3.1f);
                boss.AffectHealth(-60f, Vector3.zero, Vector3.zero);
                Assert.Equal(0f, boss.Health);
            });
        }

        /// <summary>
        /// Save data that already holds a defeat time of 42 is expected to keep that value after
        /// the boss dies, and to leave the timer disabled.
        /// </summary>
        [Fact]
        public void ABossAlreadyDefeatedOnLoadKeepsItsRecordedTime()
        {
            WithBossData(new BossData { boarBossDefeatedTime = 42f }, () =>
            {
                BossDefeatTimer timer = null;
                var boss = Boar(10f, t => timer = t);

                EngineLoop.RunSeconds(1f);
                boss.AffectHealth(-10f, Vector3.zero, Vector3.zero);

                Assert.True(boss.IsDead);
                Assert.False(timer.enabled);
                Assert.Equal(42f, DataManager.Instance.BossData.boarBossDefeatedTime);
            });
        }

        [Fact]
        public void ACharacterDeathSetsItsDeathAnimatorBoolAndTellsListeners()
        {
            Character died = null;
            System.Action<Character> listener = c => died = c;
            // onDeathEvent is static, so the listener is removed in finally; a listener left
            // behind would react to deaths in other tests.
            Actor.onDeathEvent += listener;
            try
            {
                var enemy = Enemy<Character>("Enemy", Vector3.zero, 10f, e =>
                {
                    e.gameObject.AddComponent<Animator>();
                    e.onDeathAnimatorBool = "Dead";
                });
                // The 10-point hit takes all of the enemy's 10 health and is expected to raise the
                // death event with this enemy, set the Dead animator bool and flag the enemy to
                // despawn.
                enemy.AffectHealth(-10f, Vector3.zero, Vector3.zero);
                Assert.Same(enemy, died);
                Assert.True(enemy.Animator.GetBool("Dead"));
                Assert.True(enemy.ShouldDespawn);
            }
            finally { Actor.onDeathEvent -= listener; }
        }

        /// <summary>
        /// The tree picks chase when CheckLostPlayer is false and falls back to idle otherwise.
        /// With lostPlayerDistance 20, the player at 100 counts as lost, so Chasing stays false. At
        /// 10 it flips true, and at 50 it flips back to false. Five frames are run after each move.
        /// </summary>
        [Fact]
        public void AConditionOfTheEnemyTurnsItsTreeWhenThePlayerComesIntoRange()
        {
            var player = MakePlayer(new Vector3(0f, 0f, 100f));
            var enemy = Spawn<EnemyTactics>("Wolf", Vector3.zero, e =>
            {
                e.lostPlayerDistance = 20f;
                var bb = e.gameObject.AddComponent<Blackboard>();
                bb.AddVariable("Chasing", false);
                var chase = new SetBoolean { boolVariable = new BBParameter<bool> { name = "Chasing" }, setTo = SetBoolean.BoolSetModes.True };
                var idle = new SetBoolean { boolVariable = new BBParameter<bool> { name = "Chasing" }, setTo = SetBoolean.BoolSetModes.False };
                var tree = new BehaviourTree(new Selector(
                    new Sequencer(new ConditionNode(new CheckLostPlayer { value = false }), new ActionNode(chase)),
                    new ActionNode(idle)));
                e.gameObject.AddComponent<BehaviourTreeOwner>().behaviour = tree;
            });
            var bb = enemy.GetComponent<Blackboard>();

            EngineLoop.Run(5);
            Assert.False(bb.GetVariableValue<bool>("Chasing"));

            player.transform.position = new Vector3(0f, 0f, 10f);
            EngineLoop.Run(5);
            Assert.True(bb.GetVariableValue<bool>("Chasing"));

            player.transform.position = new Vector3(0f, 0f, 50f);
            EngineLoop.Run(5);
            Assert.False(bb.GetVariableValue<bool>("Chasing"));
        }

        /// <summary>
        /// The player moves 0.1 closer on each of ten steps and is expected to be seen running at
        /// the enemy and in front of it. Ten steps of 0.1 away are expected to end the running-at
        /// reading.
        /// </summary>
        [Fact]
        public void EnemyTacticsSeesThePlayerRunningAtItButNotAway()
        {
            var player = MakePlayer(new Vector3(0f, 0f, 20f));
            var tactics = Spawn<EnemyTactics>("Enemy", Vector3.zero, e => e.runningSpeed = 3f);

            for (int i = 0; i < 10; i++) { player.transform.position += new Vector3(0f, 0f, -0.1f); EngineLoop.Step(); }
            Assert.True(tactics.IsPlayerRunningAtMe);
            Assert.True(tactics.IsFacingPlayer);

            for (int i = 0; i < 10; i++) { player.transform.position += new Vector3(0f, 0f, 0.1f); EngineLoop.Step(); }
            Assert.False(tactics.IsPlayerRunningAtMe);
        }
        /// <summary>
        /// The arrow is parked 50 below the origin, out of the way of the tests' colliders. Its
        /// thin 0.8-long box, all-layer mask and only body part being itself give one collision
        /// point and a fixed damage of 25.
        /// </summary>
        static Projectile Arrow(string name) => Spawn<Projectile>(name, new Vector3(0f, -50f, 0f), p =>
        {
            p.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.8f);
            p.hitLayers = ~0;
            p.overrideArrowDamage = 25f;
            p.hideInQuiver = new GameObject[0];
            p._bodyPart = new System.Collections.Generic.List<Transform> { p.transform };
        });

        // Where a bow shoots: the projectile pool with its arrow (items hide themselves on waking; the pool's preload wakes
        // its copy before the first shot), the HUD's ammo wheel and the aiming camera.
        internal static (TPCamera.ThirdPersonCameraController camera, Projectile prefab) Archery()
        {
            var pool = PathologicalGames.PoolManager.Pools.Create("Projectiles");
            MakeFireSystem();
            Make<UI_HUD>().weaponWheelUIGO = Make<MissileCounterSlot>().gameObject;
            var camera = Spawn<TPCamera.ThirdPersonCameraController>("Camera", new Vector3(0f, 1.5f, -2f));
            camera.MainCamera = camera.gameObject.AddComponent<Camera>();
            camera.tag = "MainCamera";
            var prefab = Arrow("ArrowPrefab");
            // Spawning the prefab once and despawning it straight away leaves one pooled copy
            // ready before the first shot.
            pool.Despawn(pool.Spawn(prefab.transform));
            return (camera, prefab);
        }

        // A bow holding one arrow to nock, shooting the prefab's arrows along the aim of the camera it finds as it comes in.
        internal static void ArmBow(Range range, RangeLogic b, Projectile prefab)
        {
            range.arrowNockPoint = b.transform;
            range.projectilePrefab = prefab;
            range.storedAmmo.AddItem(Arrow("NockedArrow"));
            b.m_ArrowAttach = new GameObject("Hand").transform;
            // All three bow sounds share a single PlaySoundResult.
            b._pullBackSound = b._holdOverdrawSound = b._undrawSound = new DarkTonic.MasterAudio.PlaySoundResult();
        }

            // The bow held aimed nocks an arrow; fired, a new arrow leaves along the camera's aim, falls as it flies and sticks in the enemy.
        [Fact]
        public void AnArrowFiredFromTheBowFliesAlongTheAimAndSticksInTheEnemyItHits()
        {
            // The bow is armed in its setup callback, so it comes in with the camera and its
            // nocked arrow already in place.
            var (camera, prefab) = Archery();
            var player = MakePlayer(Vector3.zero);
            player.CameraController = camera;
            player.playerAnimEvents.aimLookAt = new GameObject("AimLookAt").transform;
            var enemy = Enemy<Character>("Enemy", new Vector3(0f, 1f, 15f), 100f);
            var bow = Spawn<RangeLogic>("Bow", new Vector3(0f, 1.5f, 0f), b => ArmBow(b.gameObject.AddComponent<Range>(), b, prefab));

            bow.gameObject.SetActive(true); // equipped: shown again
            // Setting aim in the bow's input before a step is what leads to the nocked arrow.
            bow._providedInput.aim = true;
            EngineLoop.Step();
            Assert.True(bow.NockArrow);
            bow.FireArrow();
            EngineLoop.Run(5);
            // The flying arrow is told apart from the others by its Shoot flag.
            var shot = System.Array.Find(Object.FindObjectsOfType<Projectile>(), p => p.Shoot);
            // Five frames after firing it is expected between z 1 and z 10, short of the enemy at
            // 15, which still has 100.
            Assert.InRange(shot.transform.position.z, 1f, 10f);
            Assert.Equal(100f, enemy.Health);

            EngineLoop.RunSeconds(1f);
            // A second later the 25 damage has landed, leaving 75, and the arrow is expected stuck
            // and parented to the enemy.
            Assert.Equal(75f, enemy.Health);
            Assert.True(shot.IsStuck);
            Assert.Equal(enemy.transform, shot.transform.parent);
        }

        // An arrow checking several body parts hurts the enemy it crosses once; when it breaks there, only the arrow goes.
        [Fact]
        public void AnArrowWithSeveralBodyPartsHitsOnceAndBreaksWithoutTheEnemy()
        {
            // Only the pool, HUD and camera from Archery are needed, since the arrow is fired
            // directly with OnFire.
            Archery();
            var enemy = Enemy<Character>("Enemy", new Vector3(0f, 1f, 5f), 100f);
            var arrow = Arrow("Arrow");
            // A second body part is added beside the arrow itself; the check that the enemy loses
            // only 25 shows that two parts crossing the enemy still hit once.
            arrow._bodyPart.Add(new GameObject("Fletching").transform);
            // A break chance of 1 makes the arrow break on its hit, so afterwards the arrow is
            // expected destroyed while the enemy remains.
            arrow.breakChance = 1f;
            arrow.gameObject.SetActive(true);
            arrow.transform.position = new Vector3(0f, 1f, 0f);
            arrow.OnFire();

            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(75f, enemy.Health);
            Assert.True(enemy != null);
            Assert.True(arrow == null);
        }

            // The trail spawned on a flying projectile stays where the projectile went out, and stops emitting.
        [Fact]
        public void AProjectileTrailIsLeftBehindAndStoppedWhenTheProjectileGoesOut()
        {
            var particle = Make<ParticleSystem>("TrailParticle");
            particle.gameObject.SetActive(false);
            // The trail particle is inactive and handed to the detach component as a pool entry,
            // and Spawn is then called by hand.
            var detach = Spawn<ProjectileTrailDetach>("Projectile", new Vector3(2f, 0f, 0f), d =>
                d.particle = new PoolNames.PoolManagerObj { transform = particle.transform, pool = PoolNames.PoolManagerPoolNames.Particles });
            detach.Spawn();
            var trail = detach._spawnedParticle;
            trail.GetComponent<ParticleSystem>().Play();
            // While flying, the trail is expected to be a child of the projectile.
            Assert.Equal(detach.transform, trail.parent);

            // The projectile is moved to x 8 before being deactivated; the trail is expected to
            // stay at x 8 under the pool's temporary container, no longer emitting.
            detach.transform.position = new Vector3(8f, 0f, 0f);
            detach.gameObject.SetActive(false);
            Assert.Equal(PooledObjectManager.MGR.TempPoolContainer, trail.parent);
            Assert.Equal(new Vector3(8f, 0f, 0f), trail.position);
            Assert.False(trail.GetComponent<ParticleSystem>().isPlaying);
        }

        // Enabled, the attractor pulls the bodies within its radius toward it, and not those outside.
        [Fact]
        public void AnAttractingProjectilePullsTheBodiesWithinItsRadiusTowardIt()
        {
            // Each body has a sphere of radius 0.5. The near one at x 3 lies inside the 5 radius
            // and the far one at x 12 outside.
            System.Func<Vector3, Rigidbody> body = at => Spawn<Rigidbody>("Body", at, b => b.gameObject.AddComponent<SphereCollider>().radius = 0.5f);
            var near = body(new Vector3(3f, 0f, 0f));
            var far = body(new Vector3(12f, 0f, 0f));
            Spawn<ForceAttractProjectile>("Attractor", Vector3.zero, a =>
            {
                a.forceRadius = 5f;
                a.forceMultiplier = 100f;
                a.hitLayers = ~0;
            });

            // No step runs between spawning the attractor and these checks, so the pull is
            // expected to happen as the attractor wakes: the near body moves toward negative x and
            // the far one keeps zero velocity.
            Assert.True(near.velocity.x < 0f);
            Assert.Equal(Vector3.zero, far.velocity);
        }
            // A projectile falling from the sky breaks on the ground it lands on while the player stands: its effect plays and it goes out.
        [Fact]
        public void AFallingProjectileBreaksOnTheGroundWithItsEffect()
        {
            Make<PersistentUIManager>();
            // The ground box is 1 thick and centred at the origin, so its top is at y 0.5, where
            // the player stands.
            Spawn<BoxCollider>("Ground", Vector3.zero, g => g.size = new Vector3(40f, 1f, 40f));
            MakePlayer(new Vector3(10f, 0.5f, 0f));
            System.Func<string, PoolNames.PoolManagerObj> effect = name =>
            {
                var fx = new GameObject(name);
                fx.SetActive(false);
                return new PoolNames.PoolManagerObj { transform = fx.transform, pool = PoolNames.PoolManagerPoolNames.Particles };
            };
            var onDestroy = effect("Shatter");
            var rock = Spawn<FallingProjectileEffect>("Rock", new Vector3(0f, 6f, 0f), f =>
            {
                f.mainRigidbody = f.gameObject.AddComponent<Rigidbody>();
                f.objCollider = f.gameObject.AddComponent<SphereCollider>();
                // The rock starts at y 6 and is pushed down with a force of -500.
                f.addForce = new Vector3(0f, -500f, 0f);
                f.hitLayers = ~0;
                f.hitTags = new string[0];
                f.warningParticleEffect = effect("Warning");
                f.onDestroyEffect = onDestroy;
            });

            // At 0.3 seconds the rock is expected still flying with no shatter played. By 1.3
            // seconds it has landed, is expected inactive, and its shatter has played once.
            EngineLoop.RunSeconds(0.3f);
            Assert.True(rock.gameObject.activeSelf);
            Assert.Equal(0, onDestroy.SpawnCount);

            EngineLoop.RunSeconds(1f);
            Assert.False(rock.gameObject.activeSelf);
            Assert.Equal(1, onDestroy.SpawnCount);
        }
            // A sticky bomb stuck to a surface bursts where it is once its lifetime has run, and goes out.
        [Fact]
        public void AStickyBombBurstsWhereItIsAfterItsLifetime()
        {
            var burst = new GameObject("Burst");
            burst.SetActive(false);
            var explosion = new PoolNames.PoolManagerObj { transform = burst.transform, pool = PoolNames.PoolManagerPoolNames.Particles };
            // The burst checked here is the explosion set on GameMode_RaceToDeath.
            Make<GameMode_RaceToDeath>().molotovCocktailExplosion = explosion;
            var bomb = Spawn<StickyBomb>("StickyBomb", new Vector3(3f, 1f, 2f), b =>
            {
                b.lifetime = 2f;
                b.onEnableSound = b.warningSound = new PoolNames.MasterAudioSound();
                b.onEnableParticleSystem = b.glowParticleSystem = b.gameObject.AddComponent<ParticleSystem>();
                b.glowLight = b.gameObject.AddComponent<Light>();
                b.lightPulseBeforeBurst = AnimationCurve.Constant(0f, 1f, 1f);
            });

            // With a lifetime of 2, the bomb is active with nothing spawned at 1.5 seconds. By 2.5
            // seconds it has gone out and spawned the burst once, at its own position (3,1,2),
            // found by the name "Burst001".
            EngineLoop.RunSeconds(1.5f);
            Assert.True(bomb.gameObject.activeSelf);
            Assert.Equal(0, explosion.SpawnCount);

            EngineLoop.RunSeconds(1f);
            Assert.False(bomb.gameObject.activeSelf);
            Assert.Equal(1, explosion.SpawnCount);
            Assert.Equal(new Vector3(3f, 1f, 2f), GameObject.Find("Burst001").transform.position);
        }

        // A spore launched on enable bursts on the player it flies into: its death burst plays where it was, and the spore is gone.
        [Fact]
        public void ALaunchedSporeBurstsOnThePlayerItHitsWithItsDeathExplosion()
        {
            var block = Make<BlockMain>();
            block.terrain.frictionCasterMono = Make<FrictionCasterMono>();
            var player = MakePlayer(new Vector3(0f, 1f, 2f));
            // The player's box, default size 1, puts its near face at z 1.5.
            player.gameObject.AddComponent<BoxCollider>();
            player.playerHazardCheck = player.gameObject.AddComponent<PlayerHazardCheck>();
            var burst = new GameObject("Burst");
            burst.SetActive(false);
            new GameObject("Sparks").AddComponent<ParticleSystem>().transform.SetParent(burst.transform, false);
            burst.AddComponent<ParticleAutoDespawn>();
            var spore = Spawn<AttractProjectile>("Spore", new Vector3(0f, 1f, -1f), a =>
            {
                var body = a.gameObject.AddComponent<Rigidbody>();
                body.useGravity = false;
                body.velocity = new Vector3(0f, 0f, 5f);
                a.gameObject.AddComponent<SphereCollider>().isTrigger = true;
                // A child Actor object is placed inside the spore.
                new GameObject("Body").AddComponent<Actor>().transform.SetParent(a.transform, false);
                a.launchOnEnable = true;
                a.hitLayers = ~0;
                a.explosion = a.explosionDiffuse = new PoolNames.PoolManagerObj();
                a.deathExplosion = new PoolNames.PoolManagerObj { transform = burst.transform, pool = PoolNames.PoolManagerPoolNames.Particles };
            });
            // Launching on enable is expected to have made the spore's rigidbody non-kinematic
            // before any step has run.
            Assert.False(spore.CacheRigidbody.isKinematic);

            // Flying at 5 per second from z -1, the spore is near z 0.5 at 0.3 seconds, short of
            // the player. It reaches the face at z 1.5 after about 0.5 seconds, so by 0.7 seconds
            // it is expected destroyed, with its burst active and playing between z 0 and 1.5.
            EngineLoop.RunSeconds(0.3f);
            Assert.True(spore != null);
            EngineLoop.RunSeconds(0.4f);
            Assert.True(spore == null);
            var played = GameObject.Find("Burst001");
            Assert.True(played.activeSelf);
            Assert.InRange(played.transform.position.z, 0f, 1.5f);
            Assert.True(played.GetComponentInChildren<ParticleSystem>().isPlaying);
        }

        // A spore that only hits the player flies on through a trigger of another layer, with the player elsewhere.
        [Fact]
        public void ASporeThatOnlyHitsThePlayerFliesOnThroughOtherTriggers()
        {
            var block = Make<BlockMain>();
            block.terrain.frictionCasterMono = Make<FrictionCasterMono>();
            var player = MakePlayer(new Vector3(0f, 1f, 20f));
            // The player is moved to layer 9, the only layer in the spore's mask, and kept 20 away
            // on z.
            player.gameObject.layer = 9;
            player.playerHazardCheck = player.gameObject.AddComponent<PlayerHazardCheck>();
            var mist = new GameObject("Mist");
            mist.transform.position = new Vector3(0f, 1f, 1f);
            mist.AddComponent<BoxCollider>().isTrigger = true;
            var spore = Spawn<AttractProjectile>("Spore", new Vector3(0f, 1f, -1f), a =>
            {
                var body = a.gameObject.AddComponent<Rigidbody>();
                body.useGravity = false;
                body.velocity = new Vector3(0f, 0f, 5f);
                a.gameObject.AddComponent<SphereCollider>().isTrigger = true;
                a.launchOnEnable = true;
                // 1 << 9 is a mask holding only layer 9, so the mist trigger on the default layer
                // is not a target.
                a.hitLayers = 1 << 9;
                a.explosion = a.explosionDiffuse = a.deathExplosion = new PoolNames.PoolManagerObj();
            });

            // After 0.7 seconds at 5 per second from z -1 the spore is near z 2.5, past the mist
            // at z 1, and is expected to still exist.
            EngineLoop.RunSeconds(0.7f);
            Assert.True(spore != null);
            Assert.InRange(spore.transform.position.z, 1.5f, 3f);
        }

        // An archer whose shoot state takes its arrow from the projectile pool, set as a test needs.
        static Character ShootingArcher(System.Action<SpawnAndShootArrowBehavior> setup, RuntimeAnimatorController controller)
        {
            var pool = PathologicalGames.PoolManager.Pools.Create("Projectiles");
            MakeFireSystem();
            Make<AudioController>();
            var prefab = Spawn<Arrow>("EnemyArrow", new Vector3(0f, -50f, 0f), p =>
            {
                p.gameObject.AddComponent<BoxCollider>();
                p.gameObject.AddComponent<Rigidbody>();
                p.gameObject.AddComponent<ArrowData>();
                p.hideInQuiver = new GameObject[0];
                // opt_gravity 0 keeps the shot level, so its z stays near 0 in the facing check.
                p.opt_gravity = 0f;
            });
            // One spawn and despawn leaves a pooled arrow for the shoot state to take.
            pool.Despawn(pool.Spawn(prefab.transform));
            var shoot = ScriptableObject.CreateInstance<SpawnAndShootArrowBehavior>();
            // arrowID matches the prefab's name, "EnemyArrow".
            shoot.arrowID = "EnemyArrow";
            shoot.spawnTime = 0.2f;
            shoot.shootTime = 0.6f;
            shoot.shootForce = 20f;
            setup(shoot);
            // The shoot state is added to the given controller as a one-second, non-looping Shoot
            // state.
            return Spawn<Character>("Archer", Vector3.zero, c =>
                c.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller.AddState(0, "Shoot", 1f, false, null, shoot));
        }

        // An archer's shoot state takes its arrow from the pools into its hand, then shoots it along the way the archer faces.
        [Fact]
        public void AnArchersShootStateHoldsItsArrowThenShootsItAlongItsFacing()
        {
            var archer = ShootingArcher(s => { }, new RuntimeAnimatorController().AddLayer("Base Layer"));
            // A yaw of 90 degrees turns the archer to face +x.
            archer.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            var pool = PathologicalGames.PoolManager.Pools["Projectiles"];

            // At 0.4 seconds, past the spawn time of 0.2 and before the shoot time of 0.6, the
            // arrow is expected taken from the pool, held under the archer and not yet shot.
            EngineLoop.RunSeconds(0.4f);
            var arrow = (Arrow)archer.Animator.GetBehaviours<SpawnAndShootArrowBehavior>()[0]._projectile;
            Assert.True(pool.IsSpawned(arrow.transform));
            Assert.Equal(archer.transform, arrow.transform.parent);
            Assert.True(arrow.isBeingHeld);
            Assert.False(arrow.Shoot);

            // By 0.9 seconds it is expected shot and unparented, out along +x between x 3 and 10,
            // with z staying near 0.
            EngineLoop.RunSeconds(0.5f);
            Assert.True(arrow.Shoot);
            Assert.Null(arrow.transform.parent);
            Assert.InRange(arrow.transform.position.x, 3f, 10f);
            Assert.InRange(arrow.transform.position.z, -0.1f, 0.1f);
        }

        // An archer set to target all shoots an arrow that targets all, and stays on its own side.
        [Fact]
        public void AnArcherThatTargetsAllKeepsItsFactionAndItsArrowTargetsAll()
        {
            var archer = ShootingArcher(s => s.targetAll = true, new RuntimeAnimatorController().AddLayer("Base Layer"));

            // 0.9 seconds is past the 0.6 shoot time, so the arrow has been shot by the time it is
            // checked.
            EngineLoop.RunSeconds(0.9f);
            Assert.True(archer.Animator.GetBehaviours<SpawnAndShootArrowBehavior>()[0]._projectile._targetAll);
            Assert.Equal(Actor.FactionEnum.Enemy, archer.Faction);
        }

        // An archer whose arrow damage follows a difficulty parameter shoots its arrow with that damage.
        [Fact]
        public void AnArchersArrowCarriesTheDamageOfItsDifficultyParameter()
        {
            var archer = ShootingArcher(s =>
            {
                s.overrideArrowDamage = true;
                s.arrowOverrideDamageDifficulty = "ArrowDamage";
            }, new RuntimeAnimatorController().AddLayer("Base Layer").AddParameter("ArrowDamage", AnimatorControllerParameterType.Float, 35f));

            EngineLoop.RunSeconds(0.9f);
            Assert.Equal(35f, archer.Animator.GetBehaviours<SpawnAndShootArrowBehavior>()[0]._projectile._arrowDamage);
        }

        // An arrow shot into a projectile trigger tells its owner's blackboard that it was hit, and from where the arrow was shot.
        [Fact]
        public void AnArrowShotIntoAProjectileTriggerSetsTheHitAndFirePositionOnItsBlackboard()
        {
            var owner = new GameObject("Target").AddComponent<Blackboard>();
            Place<TriggerProjectile>(new Vector3(0f, 0f, 5f), t =>
            {
                // worldPositionStays is true, so the trigger keeps its placed position at z 5 when
                // it is moved under the owner.
                t.transform.SetParent(owner.transform, true);
                t.bvBoolHit = "Hit";
                t.bvVector3FirePosition = "FiredFrom";
                t.ignore = new Collider[0];
                t.m_SendMessages = new TriggerProjectile.SendStringMessage[0];
            }, new Vector3(2f, 2f, 1f));
            var arrow = Spawn<Projectile>("Arrow", Vector3.zero, p =>
            {
                // The arrow carries the tag "Projectile".
                p.tag = "Projectile";
                p.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.8f);
                p.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                p.hideInQuiver = new GameObject[0];
            });
            arrow.gameObject.SetActive(true); // items hide themselves on waking
            // The arrow is fired from (0,0.5,0) toward (0,0,20).
            arrow.ShootTowards(new Vector3(0f, 0.5f, 0f), new Vector3(0f, 0f, 20f));

            // At 0.1 seconds the arrow has not reached the trigger at z 5, so Hit is still false.
            // By 0.4 seconds it has, so Hit is expected true and FiredFrom is expected to hold the
            // point it was fired from.
            EngineLoop.RunSeconds(0.1f);
            Assert.False(owner.GetVariableValue<bool>("Hit"));
            EngineLoop.RunSeconds(0.3f);
            Assert.True(owner.GetVariableValue<bool>("Hit"));
            Assert.Equal(new Vector3(0f, 0.5f, 0f), owner.GetVariableValue<Vector3>("FiredFrom"));
        }
    }
}
