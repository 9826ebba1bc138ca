/*
 * Switches a player between animated control and a physics ragdoll copy, and dresses that copy
 * with outfit pieces. StartRagdoll can drop the held weapon as a spawned projectile. It then
 * activates the ragdoll objects, collects Rigidbodies once through InitRigidbody, sets their
 * kinematic flag and snaps the ragdoll hierarchy to the player's matching bone. EndRagdoll removes
 * the bag and any hand or feet outfit, hands control back to the player and re-equips a held
 * weapon. Init must run first, since most methods read the stored player.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using PathologicalGames;
using UnityEngine.SceneManagement;

public partial class RagdollController : MonoBehaviour {
	/// <summary>
	/// Multiplier on the player's forward direction for the impulse AddForce gives each limb; with
	/// 5, each limb gets an impulse of 5 along forward.
	/// </summary>
	public float forceScale;
	public Transform rootBone;
	public Transform bagAttach;

	[SerializeField] public Transform _pelvisTarget;
	[SerializeField] public Transform _bodyTarget;
	[SerializeField] public Transform _headTarget;
	[SerializeField] public Transform _leftUpperArmTarget;
	[SerializeField] public Transform _leftForearmTarget;
	[SerializeField] public Rigidbody _leftHandTarget;
	[SerializeField] public Transform _rightUpperArmTarget;
	[SerializeField] public Transform _rightForearmTarget;
	[SerializeField] public Rigidbody _rightHandTarget;
	[SerializeField] public Transform _leftThighTarget;
	[SerializeField] public Transform _leftClafTarget;
	[SerializeField] public Transform _leftFootTarget;
	[SerializeField] public Transform _rightThighTarget;
	[SerializeField] public Transform _rightClafTarget;
	[SerializeField] public Transform _rightFootTarget;
	
	public GameObject[] toggleRagdollObjects;
	public Player _player;
	public List<Pair> _allPairs;
	/// <summary>
	/// Built on the first StartRagdoll and reused afterwards, so Rigidbodies added to the ragdoll
	/// later are not picked up.
	/// </summary>
	public List<Rigidbody> _allRigidbody;
	
	public OutfitResource _body = new OutfitResource();
	public OutfitResource _hands = new OutfitResource();
	public OutfitResource _feet = new OutfitResource();
	public OutfitResource _bag = new OutfitResource();
	public bool _isActive;

	public Transform PelvisTarget {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _pelvisTarget;
		}
	}
	public Transform HeadTarget {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _headTarget;
		}
	}
	public Transform LeftFootTarget {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _leftFootTarget;
		}
	}
	public Transform RightFootTarget {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _rightFootTarget;
		}
	}
	/// <summary>
	/// The hand targets are stored as Rigidbodies, so these two properties return their transforms.
	/// </summary>
	public Transform LeftHandTarget {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _leftHandTarget.transform;
		}
	}
	public Transform RightHandTarget {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _rightHandTarget.transform;
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init (Player inPlayer) {
		_player = inPlayer;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ToggleRagdollObjects (bool inToggle, string inName) {
		// Only direct children are affected, and a child whose name equals inName keeps its
		// current active state.
		for (int i = 0; i < transform.childCount; ++i) {
			var child = transform.GetChild (i);
			if (child.name != inName) {
				child.gameObject.SetActive (inToggle);
			}
		}
	}

	/// <summary>
	/// Children are matched by index, so at each level the original must have at least as many
	/// children as the ragdoll, in the same order, or GetChild throws.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MatchBoneAndRigidbody (Transform inRagdoll, Transform inOriginal) {
		for (int i = 0; i < inRagdoll.childCount; ++i) {
			MatchBoneAndRigidbody (inRagdoll.GetChild (i), inOriginal.GetChild (i));
		}
		inRagdoll.position = inOriginal.position;
		inRagdoll.rotation = inOriginal.rotation;
	}

	/// <summary>
	/// Applies the same forward impulse to the hands, feet, body and head, skipping unset targets;
	/// the feet, body and head transforms must carry a Rigidbody.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddForce () {
		if (_rightHandTarget != null) {
			_rightHandTarget.AddForce (_player.transform.forward * forceScale, ForceMode.Impulse);
		}
		if (_leftHandTarget != null) {
			_leftHandTarget.AddForce (_player.transform.forward * forceScale, ForceMode.Impulse);
		}
		if (_leftFootTarget != null) {
			_leftFootTarget.GetComponent<Rigidbody>().AddForce (_player.transform.forward * forceScale, ForceMode.Impulse);
		}
		if (_rightFootTarget != null) {
			_rightFootTarget.GetComponent<Rigidbody>().AddForce (_player.transform.forward * forceScale, ForceMode.Impulse);
		}
		if (_bodyTarget != null) {
			_bodyTarget.GetComponent<Rigidbody>().AddForce (_player.transform.forward * forceScale, ForceMode.Impulse);
		}
		if (_headTarget != null) {
			_headTarget.GetComponent<Rigidbody>().AddForce (_player.transform.forward * forceScale, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Finds the slot for the given equip location among the item's slots and reports that bone's
	/// world pose through the out parameters. It then sends the slot's unequip request to the
	/// player's inventory and returns the slot's item data.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TalneRex.Data.ItemData UnEquipWeaponByType (TalneRex.Data.ItemData equippedData, TalneRex.Data.EquipLocationType type, out Vector3 position, out Quaternion rotation) {
		var slots = equippedData.equipLocationAndSlots;
		var slot = GameMaster.self.LocationToSlot (type, slots);
		position = slot.bone.position;
		rotation = slot.bone.rotation;
		_player.inventory.HandleWeaponRequest(slot.unequipRequest);
		return slot.data;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartRagdoll (bool isKinematic = false, bool dropWeapon = true, bool overridePlayer = true, bool inUI = false) {
		Debug.Log ("Start Ragdoll");

		if (_player.camera != null) {
			_player.camera.deathRagdollMode = true;
		}
		// Stays empty unless a weapon is dropped below; the held item's placement is the default
		// pose for a thrown weapon.
		var itemData = TalneRex.Data.ItemData.empty;
		var originalPosition = _player.inventory.pickable.placement.position;
		var originalRotation = _player.inventory.pickable.placement.rotation;
		// All four weapon types take the same path, unequipping the primary slot and replacing the
		// pose with that slot bone's pose.
		if (dropWeapon) {
			switch(_player.inventory.pickable.type) {
			case TalneRex.Data.ItemType.Weapon_OneHand: {
				itemData = UnEquipWeaponByType(_player.hasWeapon, 
				                               TalneRex.Data.EquipLocationType.WEAPON_PRIMARY, 
				                               out originalPosition, out originalRotation);
				break;
			}
			case TalneRex.Data.ItemType.Weapon_BothHand: {
				itemData = UnEquipWeaponByType(_player.hasWeapon, 
				                               TalneRex.Data.EquipLocationType.WEAPON_PRIMARY, 
				                               out originalPosition, out originalRotation);
				break;
			}
			case TalneRex.Data.ItemType.Weapon_Gun: {
				itemData = UnEquipWeaponByType(_player.hasWeapon, 
				                               TalneRex.Data.EquipLocationType.WEAPON_PRIMARY, 
				                               out originalPosition, out originalRotation);
				break;
			}
			case TalneRex.Data.ItemType.Weapon_Torch: {
				itemData = UnEquipWeaponByType(_player.hasWeapon, 
				                               TalneRex.Data.EquipLocationType.WEAPON_PRIMARY, 
				                               out originalPosition, out originalRotation);
				break;
			}
			}
		}
		// For one- or two-handed weapons, the secondary slot is unequipped as well. Its medium
		// item is spawned as a projectile at the primary pose, carrying the player's current
		// linear and angular velocity; guns and torches spawn nothing here.
		switch(itemData.type) {
		case TalneRex.Data.ItemType.Weapon_OneHand: {
			var dontCare = UnEquipWeaponByType(itemData, TalneRex.Data.EquipLocationType.WEAPON_SECONDARY, out var secondaryPosition, out var secondaryRotation);
			var projectile = SpawnPoolMaster.self.projectile.pool.Spawn(dontCare.mediumItemPathToLoad);
			projectile.transform.position = originalPosition;
			projectile.transform.rotation = originalRotation;
			projectile.velocity = _player.currentVelocity;
			projectile.angularVelocity = _player.currentAngularVelocity;
			break;
		}
		case TalneRex.Data.ItemType.Weapon_BothHand: {
			var dontCare = UnEquipWeaponByType(itemData, TalneRex.Data.EquipLocationType.WEAPON_SECONDARY, out var secondaryPosition, out var secondaryRotation);
			var projectile = SpawnPoolMaster.self.projectile.pool.Spawn(dontCare.mediumItemPathToLoad);
			projectile.transform.position = originalPosition;
			projectile.transform.rotation = originalRotation;
			projectile.velocity = _player.currentVelocity;
			projectile.angularVelocity = _player.currentAngularVelocity;
			break;
		}
		}

		_allPairs = new List<Pair> ();
		for (int i = 0; i < toggleRagdollObjects.Length; ++i) {
			toggleRagdollObjects[i].SetActive (true);
		}
		if (overridePlayer) {
			_player.ragdoll = true;
		}
		if (_allRigidbody == null) {
			_allRigidbody = new List<Rigidbody> ();
			InitRigidbody (transform);
		}
		for (int i = 0; i < _allRigidbody.Count; ++i) {
			_allRigidbody[i].isKinematic = isKinematic;
		}
		// Finds the player bone named like rootBone and copies that subtree's pose onto this
		// ragdoll; if no name matches, the ragdoll keeps its current pose.
		for (int i = 0; i < _player.controller.bones.transforms.Length; ++i) {
			if (_player.controller.bones.transforms[i].name == rootBone.name) {
				MatchBoneAndRigidbody (transform, _player.controller.bones.transforms[i]);
				break;
			}
		}
		_isActive = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EquipBody (string inResourcePath, bool inUI) {
		_body.EquipSkin (inResourcePath, inUI, _player.controller.bones.body, _player.controller.bones.body);
	}

	/// <summary>
	/// Equipping hands or feet also re-equips the body with the player's naked resource; owner and
	/// root bone are both the left hand or left foot bone.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EquipHands (string inResourcePath, bool inUI) {
		_hands.EquipSkin (inResourcePath, inUI, _player.controller.bones.hand_L, _player.controller.bones.hand_L);
		_body.EquipSkin (_player.resources.naked.path, inUI, _player.controller.bones.body, _player.controller.bones.body);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EquipFeet (string inResourcePath, bool inUI) {
		_feet.EquipSkin (inResourcePath, inUI, _player.controller.bones.foot_L, _player.controller.bones.foot_L);
		_body.EquipSkin (_player.resources.naked.path, inUI, _player.controller.bones.body, _player.controller.bones.body);
	}

	/// <summary>
	/// Here the owner is the player's carry bone while the skeleton root is this ragdoll's
	/// bagAttach.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EquipBag (string inResourcePath, bool inUI) {
		_bag.EquipSkin (inResourcePath, inUI, _player.carryBone, bagAttach);
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EndRagdoll (bool inUI = false) {
		// With inUI true nothing is undone, so a UI ragdoll keeps its outfits and flags.
		if (inUI) {
			return;
		}
		
		// The bag is always unequipped; hands and feet only when a resource path was set, and
		// UnequipSkin also returns early when nothing is spawned.
		_bag.UnequipSkin ();
		if (_hands._resourcePath != null) {
			_hands.UnequipSkin ();
		}
		if(_feet._resourcePath != null) {
			_feet.UnequipSkin ();
		}

		_player.ragdoll = false;
		_isActive = false;
		_player.transformAction = _player.defaultTransformAction;
		if (_player.camera != null) {
			_player.camera.deathRagdollMode = false;
		}

		// A held weapon is re-equipped from the inventory's pickable: two-handed weapons through
		// EquipTwohandedWeapon, anything else through EquipWeapon with 0.1 and the first slot's
		// despawn time.
		if (_player.hasWeapon != null) {
			if (_player.inventory.pickable.type == TalneRex.Data.ItemType.Weapon_BothHand) {
				_player.StartCoroutine(_player.EquipTwohandedWeapon(_player.inventory.pickable.equipResource, false));
			} else {
				_player.StartCoroutine(_player.EquipWeapon(_player.inventory.pickable.equipResource, 0.1f, _player.hasWeapon.equipLocationAndSlots[0].unequipRequest.secondsToDespawn, false));
			}
		}
	}

	/// <summary>
	/// Depth-first walk that adds Rigidbodies to _allRigidbody, which must already exist. The carry
	/// bone and any bone with a WhiteListFlag are skipped together with their whole subtree, and
	/// each Penetrate found gets the player's dimension.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitRigidbody (Transform inRagdollBone) {
		if (inRagdollBone == _player.carryBone) {
			return;
		} 
		if (inRagdollBone.GetComponent<WhiteListFlag>() != null) {
			return;
		}

		var rigid = inRagdollBone.GetComponent<Rigidbody>();
		if (rigid != null) {
			_allRigidbody.Add (rigid);
		}
		var col = inRagdollBone.GetComponent<Penetrate>();
		if (col != null) {
			col.dimension = _player.dimension.ToPenetrateDimension();
		}
		for (int i = 0; i < inRagdollBone.childCount; ++i) {
			InitRigidbody (inRagdollBone.GetChild (i));
		}
	}
	
	/// <summary>
	/// Holds one spawned outfit piece; EquipSkin replaces the current one, and the new outfit
	/// exists only once the async spawn calls AsyncSpawnablePoolDone.
	/// </summary>
	public class OutfitResource {
		
		public TalneRex.Streaming.ResourceStatus _loadStatus;
		public string _resourcePath;
		public bool _ui;
		public Outfit _outfit;
		public Transform _owner;
		public Transform _rootBone;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EquipSkin (string inResourcePath, bool inUI, Transform inOwner, Transform inRootBone) {
			UnequipSkin ();
			_owner = inOwner;
			_rootBone = inRootBone;
			_ui = inUI;
			var asyncSpawnablePool = PoolManager.Pools ["View"].GetAsyncSpawnablePool ();
			// Queues one instance of the resource in the View pool, at the view centre for UI or
			// at the owner's position otherwise, and records the path in the same expression.
			asyncSpawnablePool.PushCrowdToBuffer (_resourcePath = inResourcePath, 1, SpawnPoolMaster.self.isDebug, position: inUI ? View.self.center.position : _owner.position);
			
			asyncSpawnablePool.SpawnAllAutoOwnAsFastAsPossible (AsyncSpawnablePoolDone);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AsyncSpawnablePoolDone (PathologicalGames.SpawnPool inSpawnPool, Transform inPrefab) {
			// The skeleton targets come from _rootBone as it stands when the spawn completes, so a
			// later EquipSkin call before completion changes which skeleton the outfit binds to.
			GameMaster.self.GetSkeletonMap(_rootBone, out var headTarget, out var leftClafTarget,
			out var rightClafTarget, out var leftThighTarget, out var rightThighTarget);
			_outfit = inPrefab.GetComponent<Outfit>();
			_outfit.Load (_owner, _rootBone, headTarget.transform, leftClafTarget.transform,
				rightClafTarget.transform, leftThighTarget.transform, rightThighTarget.transform);
		}

		/// <summary>
		/// Despawns the outfit under the Item pool name and clears the reference, leaving
		/// _resourcePath set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnequipSkin () {
			if (_outfit == null) {
				return;
			}
			SpawnPoolMaster.self.DespawnAndDestroy (Item.poolName, _outfit.transform);
			_outfit = null;
		}
	}

	public class OriginalEffectorInfo {
		
		public RootMotion.FinalIK.IKEffector effector;
		public Transform target;
		public float positionWieght;
		public float rotationWeight;
	}

	public class Pair {
		
		public Transform ragdoll;
		public Transform original;
	}
}
