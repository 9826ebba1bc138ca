/*
 * Runtime data for one actor in the scene, built on ObjectData and never saved to file. It fetches
 * its static-data record lazily by StaticID and binds to a live Actor through ResetActor. It
 * forwards position and rotation writes to that actor's transform and tracks health with a change
 * callback. The range check needs both nearness to the player and the mouse ray hit landing on one
 * of the actor's colliders.
 */
using System;
using UnityEngine.Animations;
using DarkTonic.MasterAudio;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using TalneRex.Data.StaticDataEditor;

namespace TalneRex.Data
{
	public class ActorData : ObjectData
	{
		public ActorData() : base(null, 0.0f, Vector3.zero, Quaternion.identity, false) { }

		#region Public
		public override bool SaveToFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}

		public override StaticDataType StaticDataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return StaticDataType.Actor; }
		}

		public SRActor SDRecord
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The record is looked up only on the first read; ResetRecord replaces it
				// directly.
				if(_sdRecord == null)
				{
					_sdRecord = TalneRex.Manager.StaticDataManager.GetItemData<SRActor>(StaticID);
				}

				return _sdRecord;
			}
		}

		public Actor Actor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Drops the cached actor once its game object reads as null, so callers then get
				// null.
				if (_actor != null && _actor.gameObject == null)
                {
					_actor = null;
                }

				return _actor;
			}
		}

		public override Vector3 Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.Position;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// With no bound actor the write is discarded, and the getter keeps returning the
				// base value.
				if(_actor != null)
				{
					_actor.transform.position = value;
				}
			}
		}

		public override Quaternion Rotation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return base.Rotation;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_actor != null)
				{
					Actor.transform.rotation = value;
				}
			}
		}

        public float MaxHealth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _maxHealth;  }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _maxHealth = value; }
        }
        public float Health
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _health;  }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
			{
				// A negative value on a Character sets its _doDeath flag, even when the health
				// does not change.
				if(value < 0 && Actor != null && Actor is Character)
                {
					(Actor as Character)._doDeath = true;
				}

				// The callback gets the old health, the new health and the max before the store.
				// Setting 10 to -5 fires (10, -5, max), while a change within float tolerance
				// neither fires nor is stored.
				if (Mathf.Approximately(_health, value) == false)
				{
					onHealthChange?.Invoke(_health, value, _maxHealth);
					_health = value;
				}
			}
        }
        #endregion

        #region Public Virtual
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ResetRecord(SRActor inRecord)
		{
			// ResetValue runs first, so the actor binding is cleared along with the record, the
			// health values and every health subscriber.
			ResetValue();

			_sdRecord = inRecord;
			_maxHealth = 0;
			_health = 0;

			onHealthChange = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ResetActor(Actor inActor)
		{
			_actor = inActor;

			if(_actor != null)
			{
				// Binding an actor turns off enabled and useCamera and points the actor's data
				// back at this record. Passing null only clears the binding.
				enabled = false;
				_actor.data = this;
				useCamera = false;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResetValue()
        {
            _actor = null;
        }
        #endregion

        #region Actor(Data) Function
		// A character lets go of the weapon it holds.
		public void DropWeapons()
		{
			Character character = Actor as Character;
			if (character == null || character.currentWeaponItem == null)
				return;
			character.currentWeaponItem.transform.SetParent(null, true);
			character.currentWeaponItem = null;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void Destroy(bool inIncludeGameObject = true)
		{
			// When the bound game object is already gone, only the reference is cleared and
			// base.Destroy is skipped.
			if (_actor != null && _actor.gameObject == null)
			{
				ResetValue();
			}
			else
			{
				base.Destroy(inIncludeGameObject);
			}
		}

		// How far from the player the actor counts as in range: its in-range radius.
		public float maxDistance => InRangeRadius;

		// Whether the point lies on the actor: inside the bounds of one of its colliders.
		public bool Contains(Vector3 inPoint)
		{
			if (Actor == null)
				return false;
			// Tests each collider's axis-aligned world bounds, so a point inside the box but
			// outside a round or sloped collider still counts.
			foreach (Collider collider in Actor.GetComponentsInChildren<Collider>())
				if (collider.bounds.Contains(inPoint))
					return true;
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnExitInRange()
		{
			enabled = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool OnEnterInRange()
		{
			// Both tests must pass: the actor is within InRangeRadius of the player, and the mouse
			// ray hit point lies inside one of its collider bounds.
			if(Vector3.Distance(Position, Player.Instance.Position) <= maxDistance && Contains(Mouse.Instance._rayHit.point))
			{
				enabled = true;
				return true;
			}

			return false;
		}
		#endregion

		#region Private Serialize
		public SRActor _sdRecord;
		#endregion

		#region Private Non Serialize
		public Actor _actor;
		public bool enabled;
		public bool useCamera;
		public float _maxHealth;
		public float _health;
		[Tooltip("The damage the actor deals")]
		public float damageGiven;

		public Action<float, float, float> onHealthChange;
		#endregion
	}
}
