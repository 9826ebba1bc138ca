/*
 * These tests drive world items through the engine loop. The constructor sets up fire, item and
 * game-controller systems and starts the data manager. MakePlayer and Place build a player and
 * items the way a scene would hold them, and PressInteract gives one press-and-release of the
 * interact button. Each test then steps or runs the loop and checks the result in the player's
 * data, stats, slots, chests, fire receivers, worn skins, pools, broken items and spawned items.
 */
using System.Collections.Generic;
using TalneRex.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Items in the world taken, used and worn by the player through the interact input and the inventory of its data.
    public class ItemJobsTests : EngineTest
    {
        /// <summary>
        /// Each test gets a new instance and so runs this set-up again. The fire and item systems
        /// come first, then the game controller, and the data manager starts last.
        /// </summary>
        public ItemJobsTests()
        {
            MakeFireSystem();
            MakeItemSystem();
            Make<TalneRex.GameController>();
            TalneRex.Manager.DataManager.Init();
        }

        /// <summary>
        /// The object stays inactive while the setup callback and components are added, so Unity
        /// holds back the Awake of Player until its data is bound. A callback such as the one
        /// adding an Animator runs before the player wakes.
        /// </summary>
        static Player MakePlayer(System.Action<GameObject> setup = null)
        {
            var go = new GameObject("Player");
            go.SetActive(false);
            go.tag = "Player";
            setup?.Invoke(go);
            var cc = go.AddComponent<CharacterController>();
            // The capsule is 2 units tall with radius 0.5. Its centre sits one unit up, so it
            // stands on the ground plane from y 0 to y 2.
            cc.height = 2f; cc.radius = 0.5f; cc.center = Vector3.up;
            var player = go.AddComponent<Player>();
            var data = new PlayerData();
            data.ResetValue();
            // The data and the player point at each other before activation, so the player wakes
            // with a full two-way link.
            data._actor = player;
            player.ResetData(data);
            go.SetActive(true);
            return player;
        }

        // A world item as a scene holds it: its data bound, active, within the player's reach.
        internal static T Place<T>(Vector3 position, ItemData data, System.Action<T> setup = null) where T : InteractableItem
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.position = position;
            // A trigger collider, so the item can be detected without pushing the player.
            go.AddComponent<BoxCollider>().isTrigger = true;
            var item = go.AddComponent<T>();
            // The item gets an empty array of damage states, so it has no damage stages to step
            // through.
            item.damageStates = new Item.DamageState[0];
            // The setup runs before ResetData, so flags such as willDamageFromAttack are already
            // set when the data is bound.
            setup?.Invoke(item);
            item.ResetData(data);
            go.SetActive(true);
            return item;
        }

        /// <summary>
        /// The button is held for one step and released on the next, which gives exactly one down
        /// edge and one up edge.
        /// </summary>
        static void PressInteract()
        {
            Input.SetButton(Player.InteractButton, true);
            EngineLoop.Step();
            Input.SetButton(Player.InteractButton, false);
            EngineLoop.Step();
        }

        [Fact]
        public void AnItemInReachIsPickedUpIntoASlotWithTheInteractInput()
        {
            var player = MakePlayer();
            var berry = Place<Consumable>(new Vector3(1f, 0f, 0f), new ConsumableData());
            // One frame runs first, so the berry one unit to the side is in play before the button
            // goes down.
            EngineLoop.Step();

            PressInteract();

            List<InventorySlot> tab = player.PlayerData.GetItemDataList(InventoryTabType.Consumable);
            Assert.Single(tab);
            // The slot holds the berry's own data object, not a copy of it.
            Assert.Same(berry.Data, tab[0].ObjectData);
            Assert.Equal(ObjectData.Location.Inventory, berry.Data.CurrentLocation);
            // After pickup the world object is deactivated rather than destroyed.
            Assert.False(berry.gameObject.activeSelf);
        }

        [Fact]
        public void AConsumableUsedChangesThePlayersStatsAndLeavesItsSlot()
        {
            var player = MakePlayer();
            player.stats.current.health.value = 50f;
            var berry = Place<Consumable>(new Vector3(1f, 0f, 0f), new ConsumableData());
            // With health at 50 the expected result is 50 + 20 = 70. With hunger at 30 and a
            // hunger amount of -10 it is 30 - 10 = 20.
            berry.Effect.healthAmount = 20f;
            berry.Effect.hungerAmount = -10f;
            player.stats.current.hunger.value = 30f;
            EngineLoop.Step();
            PressInteract();
            InventorySlot slot = player.PlayerData.GetItemDataList(InventoryTabType.Consumable)[0];

            // Consume applies the effect to the stats. UseComplete then empties the slot, and the
            // slot leaves the Consumable tab.
            berry.Data.Consume();
            berry.Data.UseComplete(slot);

            Assert.Equal(70f, player.stats.current.health.value);
            Assert.Equal(20f, player.stats.current.hunger.value);
            Assert.Null(slot.ObjectData);
            Assert.Empty(player.PlayerData.GetItemDataList(InventoryTabType.Consumable));
        }

        [Fact]
        public void EatingABerryTakenUpTakesItFromItsSlotOncePlayedFarEnoughAndChangesHunger()
        {
            var eat = ScriptableObject.CreateInstance<UpperBodyInventoryActionBehavior>();
            // The behaviour applies its action at half of the state's normalized time.
            eat.performAction = true;
            eat.applyNormalizedTime = 0.5f;
            // The use names "berry", which is the id the Berry() record gives the item taken up.
            eat.upperBodyAction = new AnimatorActionUpperBody(1) { useItem = "berry" };
            // The controller has Idle, and Eat with the inventory behaviour attached. Only the Eat
            // state is played here.
            var controller = new RuntimeAnimatorController().AddLayer("Base Layer")
                .AddState(0, "Idle", 1f, true).AddState(0, "Eat", 1f, false, null, eat);
            var player = MakePlayer(go => go.AddComponent<Animator>().runtimeAnimatorController = controller);
            var berry = Place<Consumable>(new Vector3(1f, 0f, 0f), Berry());
            berry.Effect.hungerAmount = -10f;
            player.stats.current.hunger.value = 30f;
            EngineLoop.Step();
            PressInteract();
            InventorySlot slot = player.PlayerData.GetItemDataList(InventoryTabType.Consumable)[0];

            player.Animator.Play("Eat");
            // After 0.3 s the upper-body action value is already 1, but the berry is still in its
            // slot because the use point has not been reached.
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(1, player.Animator.GetInteger(BaseTransistion.keyUpperBodyActionInt));
            Assert.Equal(1, slot.Count);
            // By 0.7 s in total the use point has passed. The slot is now empty, and hunger has
            // gone from 30 to 20.
            EngineLoop.RunSeconds(0.4f);
            Assert.Equal(0, slot.Count);
            Assert.Equal(20f, player.stats.current.hunger.value);
        }

        [Fact]
        public void SleepingTurnsGodVisionOnAndWakingTurnsItOff()
        {
            FirstScene.Build();
            // Eight seconds are run after the scene is built, before the sky controller, god
            // vision and player are added.
            EngineLoop.RunSeconds(8f);
            Make<AzureSky_Controller>();
            new GameObject("Boss");
            var vision = Make<GodVision>();
            // There is one scene reference, named after the "Boss" object made just above. That is
            // why exactly one tendril is expected.
            vision.sceneReferences = new[] { "Boss" };
            vision.tendrillEffect = new PoolNames.PoolManagerObj { transform = new GameObject("Tendril").transform };
            var player = MakePlayer();
            player._cameraController._world_Camera = Make<Camera>();
            // The world camera is given a post-process layer, because sleeping works through the
            // camera set-up.
            player._cameraController._world_Camera.gameObject.AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
            var actions = Make<InventoryActions>();
            actions.SleepCameras.Add(Make<TPCamera.ThirdPersonCameraController>());
            // A "View" child is put under the sleep camera.
            new GameObject("View").transform.SetParent(actions.SleepCameras[0].transform, false);

            actions.Sleep(Vector3.zero, Quaternion.identity);
            // One step after Sleep, god vision is on.
            EngineLoop.Step();
            Assert.True(vision.EnableGodVision);
            Assert.Single(vision._tendrills);

            // Five more seconds are run, and the player has woken and god vision is off again.
            EngineLoop.RunSeconds(5f);
            Assert.False(actions.Sleeping);
            Assert.False(vision.EnableGodVision);
        }

        [Fact]
        public void TheDebugSpawnPutsItemsIntoTheWorldBeforeThePlayer()
        {
            var player = MakePlayer();
            var debug = Make<DebugManager>();
            debug._player = player;
            debug.spawnID = "berry";
            // The test spawns three items, each within a radius of 1 around the spawn point.
            debug.spawnAmount = 3;
            debug.spawnRadius = 1f;

            debug.Spawn();

            // The spawned berries go into the saved out-of-range world data, not into scene
            // objects.
            List<ObjectData> world = DataHandler.Instance.SaveData.WorldOutOfRangeData;
            Assert.Equal(3, world.Count);
            // The player stands at the origin, so the spawn point is three units along its forward
            // direction. Each item must lie within 1 unit of that point.
            Assert.All(world, d => Assert.True(Vector3.Distance(d.Position, player.transform.forward * 3f) <= 1f));
        }

        [Fact]
        public void AChestOpensOnceWithTheItemItNeedsAndGivesItsTotems()
        {
            var player = MakePlayer();
            var key = new ConsumableData { _resourcesPath = "key" };
            // The key goes into the inventory first, because the chest needs an item with the path
            // "key".
            Assert.True(player.PlayerData.AddToInventory(key));
            var chest = Place<Chest>(new Vector3(1f, 0f, 0f), new ChestData());
            chest.itemNeed = new[] { "key" };
            chest.totemCount = 2;
            chest.spawner = ScriptableObject.CreateInstance<SRSpawner>();
            chest.spawner.name = "ChestLoot";
            chest.objectActivation = new Chest.ActiveStatus[0];
            chest.startInteractState = new Chest.StateDetail();
            chest.interactState = new Chest.StateDetail();
            int totems = player.PlayerData.TotemAmount;
            // The PlayerPrefs entry under the chest's id is set to 1 here, and opening the chest
            // must remove it.
            PlayerPrefs.SetInt(chest.uniqueID, 1);
            EngineLoop.Step();

            PressInteract();

            Assert.True(chest.IsInteracted);
            Assert.False(PlayerPrefs.HasKey(chest.uniqueID));
            Assert.Equal(1, chest.Data.openCount);
            // FindItemNeed finds nothing afterwards, so opening used up the key.
            Assert.Null(chest.FindItemNeed(player.PlayerData));
            Assert.Equal(1, DifficultyStatsManager.Instance._difficultyLevel);
            Assert.Equal(1, Achievement_QuestHandler._lootCount);
            // totemCount 2 raises the totem amount by exactly 2.
            Assert.Equal(totems + 2, player.PlayerData.TotemAmount);
            // A second interaction is refused and gives no more totems, so the chest opens only
            // once.
            Assert.False(chest.InteractCallback(player));
            Assert.Equal(totems + 2, player.PlayerData.TotemAmount);
        }

        [Fact]
        public void AChestThatNeedsAnItemStaysShutWithoutIt()
        {
            var player = MakePlayer();
            var chest = Place<Chest>(new Vector3(1f, 0f, 0f), new ChestData());
            chest.itemNeed = new[] { "key" };
            chest.objectActivation = new Chest.ActiveStatus[0];
            chest.startInteractState = new Chest.StateDetail();
            chest.interactState = new Chest.StateDetail();

            // InteractCallback is called directly, without a key in the inventory, and returns
            // false.
            Assert.False(chest.InteractCallback(player));
            Assert.False(chest.IsInteracted);
        }

        [Fact]
        public void AnItemThatStartsOnFireIsLitAsItComesInRangeAndPutOutWhenItsDataIsReset()
        {
            var fsm = TalneRex.Manager.FireSystemManager.Inst;
            var fire = Make<AssignableMeshEffect>("FireVfx");
            Make<AssignableMeshEffect>("SmokeVfx", fire.gameObject);
            // The pool named "FireEffects" is made with the fire effect as its prefab. The fire
            // effect has a smoke effect as its child.
            PathologicalGames.PoolManager.Pools.Create("FireEffects").CreatePrefabPool(new PathologicalGames.PrefabPool(fire.transform));
            var log = Place<Consumable>(new Vector3(1f, 0f, 0f), new ConsumableData());
            log.FireSystemReceiver.startOnFire = true;
            log.FireSystemReceiver.fireEffectAttach = log.gameObject.AddComponent<AssignableMesh>();
            Make<AttachPoint>("Attach", log.gameObject);
            // Turning the item off and on again re-enables it with startOnFire and the attach mesh
            // now set. After that it is in the fire octree.
            log.gameObject.SetActive(false);
            log.gameObject.SetActive(true);
            Assert.Contains(log, fsm.FireOctreeSystem._objects);

            // Coming into range is what lights an item that starts on fire.
            log.OnEnterInRange();
            Assert.True(log.FireSystemReceiver.OnFire);

            // ResetData with the item's own data puts the fire out again.
            log.ResetData(log.Data);
            Assert.False(log.FireSystemReceiver.OnFire);
        }

        /// <summary>
        /// This builds a skin with one part, a bone root under that part, and a mesh whose
        /// SkinnedMeshRenderer uses that root. part.Get runs before skin.GetCopyRootAndBones
        /// collects the parts.
        /// </summary>
        static Skin MakeSkin(string name)
        {
            var skin = Make<Skin>(name);
            var part = Make<SkinnedMeshCopyRootAndBones>(name + "Part", skin.gameObject);
            var root = new GameObject("Root").transform;
            root.SetParent(part.transform, false);
            var mesh = Make<SkinnedMeshCopyData>(name + "Mesh", part.gameObject);
            var smr = mesh.gameObject.AddComponent<SkinnedMeshRenderer>();
            smr.rootBone = root;
            part.Get();
            skin.GetCopyRootAndBones();
            return skin;
        }

        [Fact]
        public void AnOutfitEquippedIsWornAndSwappingPutsTheOtherOneOn()
        {
            var player = MakePlayer();
            // The parka at x 5 and the cloak at x 6 are equipped directly through OnEnterEquipped,
            // not picked up.
            var parka = Place<Outfit>(new Vector3(5f, 0f, 0f), new OutfitData());
            parka.skin = MakeSkin("Parka");
            var cloak = Place<Outfit>(new Vector3(6f, 0f, 0f), new OutfitData());
            cloak.skin = MakeSkin("Cloak");
            TalneRex.Manager.StaticDataManager._instance._sdOutfit.LoadStaticData();
            // Both outfits use the same record loaded on the line before.
            parka.staticDataID = cloak.staticDataID = "ID_OutfitBody01";
            EngineLoop.Step();

            parka.OnEnterEquipped();
            EngineLoop.Step();
            var parkaCopy = parka.skin.copyRootAndBones[0].skinnedMeshCopy;
            // Wearing puts the skin's mesh copy under the player's transform.
            Assert.Same(player.transform, parkaCopy.transform.parent);

            parka.OnExitEquipped();
            cloak.OnEnterEquipped();
            EngineLoop.Step();

            // Unity's == returns true for a destroyed object, while Assert.Null would not. This
            // shows that swapping destroyed the parka's copy.
            Assert.True(parkaCopy == null);
            Assert.Same(player.transform, cloak.skin.copyRootAndBones[0].skinnedMeshCopy.transform.parent);
        }

        // Equipped through the player's data, the club is held at the weapon bone and set to strike with the player's stats;
        // the parka is worn on the player, covering its part of the body, and the ragdoll wears one from the view pool.
        [Fact]
        public void AClubAndAnOutfitEquippedThroughThePlayersDataAreHeldSetUpAndWorn()
        {
            var tables = TalneRex.Manager.StaticDataManager._instance;
            tables._sdMelee.LoadStaticData();
            tables._sdOutfit.LoadStaticData();
            // The record's body mask is set to 4 here, and BodyMask.Mask must show it once the
            // outfit is worn.
            tables._sdOutfit.GetRecord("ID_OutfitBody01").bodyMask = 4;
            var viewPool = PathologicalGames.PoolManager.Pools.Create("View");
            // This registers a club prefab under its item address, with the trail, touch trail and
            // sweep-hit parts that equipping uses.
            Prefab<Melee>("Items/Club01", club =>
            {
                club.attackAnimationSpeed = 1.5f;
                club.trail = club.gameObject.AddComponent<XftWeapon.XWeaponTrail>();
                club.touchReactTrail = club.gameObject.AddComponent<TouchReactTrail>();
                club.damageArray = club.gameObject.AddComponent<MeleeWeaponPointArraySweepHit>();
            });
            Prefab<Outfit>("Items/OutfitBody01", parka =>
            {
                parka.staticDataID = "ID_OutfitBody01";
                parka.skin = MakeSkin("Parka");
                parka.skin.transform.SetParent(parka.transform, false);
            });
            var player = MakePlayer(go => go.AddComponent<Animator>());
            // The player data is given an empty player record, which feeds the weapon set-up.
            player.PlayerData._sdRecord = new SRPlayer();
            player.weaponBone = new GameObject("Hand").transform;
            player.weaponBone.SetParent(player.transform, false);
            var ragdoll = Make<RagdollController>("Ragdoll", player.gameObject);
            ragdoll._player = player;
            player.ragdollController = ragdoll;
            // The player's own transform stands in as the body bone.
            player.controller.bones.body = player.transform;

            player.PlayerData.Equip(GameData.CreateItem("ID_Club01"), EquipLocationType.Melee);
            player.PlayerData.Equip(GameData.CreateItem("ID_OutfitBody01"), EquipLocationType.OutfitBody);
            // Three frames are run so that both equips finish before the checks.
            EngineLoop.Run(3);

            Melee held = player.PlayerData.EquippedMelee.Item;
            Assert.Equal("ID_Club01", player.PlayerData.EquippedMelee.Id);
            Assert.Same(player.weaponBone, held.transform.parent);
            Assert.True(held.gameObject.activeInHierarchy);
            // The expected damage multiplier works out to (12 + 3) + 12 × 3 = 51.
            Assert.Equal((12f + 3f) + 12f * 3f, held.damageArray.multiplier);
            // The animator speed equals the club's attackAnimationSpeed.
            Assert.Equal(1.5f, player.m_animator.speed);

            Outfit worn = player.PlayerData.EquippedOutfitBody.Item;
            Assert.Equal("ID_OutfitBody01", player.PlayerData.EquippedOutfitBody.Id);
            Assert.Same(player.transform, worn.skin.copyRootAndBones[0].skinnedMeshCopy.transform.parent);
            Assert.Equal(4, BodyMask.Mask);
            // The ragdoll's body wears an outfit object spawned from the "View" pool made above.
            Assert.True(viewPool.IsSpawned(ragdoll._body._outfit.transform));
        }
    
        /// <summary>
        /// Each call makes fresh data, whose record has the id "berry" and a stack count that
        /// defaults to 3.
        /// </summary>
        static ConsumableData Berry(int stack = 3) => Data(new SRConsumable { id = "berry", stackCount = stack });

        static ConsumableData Data(SRItem record)
        {
            var data = new ConsumableData();
            data.ResetRecord(record);
            return data;
        }

        [Fact]
        public void ASlotStacksItemsOfOneRecordUpToItsStackCount()
        {
            var slot = new InventorySlot(Berry());
            var second = Berry();
            var third = Berry();

            // The first berry fills stack place 0. The second is added and the third is
            // transferred in, which brings the slot to 3.
            Assert.True(slot.AddItemData(second));
            Assert.True(slot.TransferItems(third));
            // A fourth berry is refused because the slot has reached its stack count of 3. A fish
            // is refused too.
            Assert.False(slot.AddItemData(Berry()));
            Assert.False(slot.AddItemData(Data(new SRConsumable { id = "fish", stackCount = 3 })));
            Assert.Equal(3, slot.Count);
            // The stack indexes follow the order the items came in: 0, 1, 2.
            Assert.Equal(new[] { 0, 1, 2 }, new[] { slot._items[0]._stackIndex, second._stackIndex, third._stackIndex });
        }

        [Fact]
        public void RemovingFromAStackMovesTheRestDownAndTheNextStandsForTheSlot()
        {
            var first = Berry();
            var slot = new InventorySlot(first);
            var second = Berry();
            var third = Berry();
            slot.AddItemData(second);
            slot.AddItemData(third);

            // Removing the bottom item moves the others down one place. The next item becomes the
            // slot's ObjectData.
            Assert.True(slot.RemoveItemData(first));

            Assert.Same(second, slot.ObjectData);
            Assert.Equal(0, second._stackIndex);
            Assert.Equal(1, third._stackIndex);
            // Removing an item that is no longer in the slot returns false.
            Assert.False(slot.RemoveItemData(first));
        }

        [Fact]
        public void ASlotWhoseLastItemIsTakenOutSavesAsAnEmptyPlace()
        {
            var berry = Berry();
            var slot = new InventorySlot(berry);

            Assert.True(slot.RemoveItemData(berry));

            Assert.Null(slot.item);
            // A slot with no item left saves as null.
            Assert.Null(slot.SaveData());
        }

        [Fact]
        public void ATabIsSavedOneEntryPerSlotAndLoadedBack()
        {
            var slot = new InventorySlot(Berry());
            slot.AddItemData(Berry());
            // The tab holds an empty place as null.
            var tab = new List<InventorySlot> { slot, null };

            ItemSave[] saves = { slot.SaveData(), null };
            var loaded = new List<InventorySlot>();
            // Loading keeps the null place as null, so the loaded tab has two entries.
            loaded.Load(saves);

            Assert.Equal(2, saves[0]._quantity);
            Assert.Equal("berry", saves[0][SaveKeys.DataID]);
            Assert.Equal(2, loaded.Count);
            Assert.Equal(2, loaded[0].Count);
            Assert.Equal("berry", loaded[0].ObjectData.Id);
            Assert.Null(loaded[1]);
            // The lambda reads x.ObjectData, so FindQuantity has to pass over the null place to
            // return the stacked quantity of 2.
            Assert.Equal(2, tab.FindQuantity(x => x.ObjectData.Id == "berry"));
        }

        [Fact]
        public void AnItemComingInRangeTakesTheInventorysPooledObjectIntoItsSceneSlotAndMarksThePlayersKillzone()
        {
            var player = MakePlayer();
            var berry = Place<Consumable>(new Vector3(1f, 0f, 0f), new ConsumableData());
            var pooled = new GameObject("BerryInInventory").transform;
            berry.inventory.poolOriginal = pooled;
            berry.poolSceningStatic.poolYr.indexOfPool = 3;
            berry.inventory.poolYr.indexOfPool = 5;
            // Before the item comes into range, the pooled inventory object is in pool slot 5.
            PathologicalGames.PoolManager.IndividualObjectPools[5] = pooled;

            berry.OnEnterInRange();

            // Coming into range moves the object from slot 5 to the scene slot 3 and clears slot
            // 5.
            Assert.Same(pooled, PathologicalGames.PoolManager.IndividualObjectPools[3]);
            Assert.Null(PathologicalGames.PoolManager.IndividualObjectPools[5]);
            Assert.True(berry.inventory.poolYr.pullYourselfFromThePool);
            // The killzone object is named after the item's type name, which Place used when it
            // made the object.
            Assert.Equal("Consumable", player.killzoneObj.name);
        }

        [Fact]
        public void AMeleeWeaponComingInRangeTakesMeleeDataFromItsRecord()
        {
            MakePlayer();
            // A club record is put into the melee table, with damage 12 and a maximum durability
            // of 60.
            TalneRex.Manager.StaticDataManager.Instance._sdMelee._allRecords["ID_Club01"] = new SRMelee { id = "ID_Club01", active = true, damage = 12f, durabilityMax = 60f };
            var go = new GameObject("Club");
            // The object stays inactive while the id and parts are set, so the Melee wakes with
            // them in place.
            go.SetActive(false);
            go.AddComponent<BoxCollider>().isTrigger = true;
            var club = go.AddComponent<Melee>();
            club.staticDataID = "ID_Club01";
            club.damageStates = new Item.DamageState[0];
            club.damageArray = go.AddComponent<MeleeWeaponPointArraySweepHit>();
            go.SetActive(true);

            club.OnEnterInRange();

            // Coming into range binds the item to its data and copies damage 12 from the record.
            // The durability starts at durabilityMax, 60.
            Assert.Same(club, club.Data.Item);
            Assert.Equal(12f, club.Data.damage);
            Assert.Equal(60f, club.Data.Durability);
        }

        // A hit harder than an item's material can take breaks it: the item is gone from the world.
        [Fact]
        public void AnItemHitHarderThanItsMaterialTakesBreaks()
        {
            // willDamageFromAttack is set in the setup callback, so it is on before the data is
            // bound.
            var crate = Place<Consumable>(Vector3.zero, new ConsumableData(), i => i.willDamageFromAttack = true);
            var blast = Make<DamageItemsOnDisable>();
            blast.items = new Item[] { crate };
            blast.damageAmount = 5f;

            // Disabling the component hits its items with 5 damage. The crate then has 0
            // durability and is deactivated.
            blast.enabled = false;

            Assert.Equal(0f, crate.Data.Durability);
            Assert.False(crate.gameObject.activeSelf);
        }

        // An item that destroys itself waits until the player lets go of it, then spawns the items of its spawn points where it was.
        [Fact]
        public void AnAutoDestroyedItemSpawnsItsItemsWhereItWasOnceThePlayerLetsGoOfIt()
        {
            var player = MakePlayer();
            var mushroom = new GameObject("Mushroom");
            // The mushroom prefab's collider is disabled here, and the spawned copy must have it
            // enabled.
            mushroom.AddComponent<BoxCollider>().enabled = false;
            mushroom.AddComponent<Item>();
            TalneRex.Manager.AddressableCache.Instance._assets["Mushroom"] = mushroom;
            var log = new GameObject("Log").AddComponent<Item>();
            log.transform.SetParent(player.transform, false);
            // The player stands at the origin, so the log sits at world position (0, 1, 1) while
            // it is held.
            log.transform.localPosition = new Vector3(0f, 1f, 1f);
            var spawner = new GameObject("LogRot");
            // The spawner is kept inactive while it is configured, so its set-up sees the item and
            // the spawn points.
            spawner.SetActive(false);
            var auto = spawner.AddComponent<TalneRex.Utility.AutoDestroyItemAndSpawn>();
            auto.item = log;
            auto.destroyOnTriggerEnter = false;
            auto.spawns = new[] { new TalneRex.Utility.AutoDestroyItemAndSpawn.SpawnPoint
            {
                transform = spawner.transform, itemID = "Mushroom", spawnEffect = PoolNames.PoolManagerObj.NONE
            } };
            spawner.SetActive(true);

            // While the log is still a child of the player, it is hidden and no mushroom appears.
            EngineLoop.Run(5);
            Assert.False(log.gameObject.activeSelf);
            Assert.Null(GameObject.Find("Mushroom001"));

            // Detaching the log while keeping its world position counts as the player letting go.
            // Two frames later the mushroom appears at (0, 1, 1).
            log.transform.SetParent(null, true);
            EngineLoop.Run(2);
            var spawned = GameObject.Find("Mushroom001");
            Assert.True(spawned.activeSelf);
            Assert.Equal(new Vector3(0f, 1f, 1f), spawned.transform.position);
            Assert.True(spawned.GetComponent<BoxCollider>().enabled);
            // After spawning, the spawner deactivates itself.
            Assert.False(spawner.activeSelf);
        }
    }
}
