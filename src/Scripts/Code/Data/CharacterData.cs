/*
 * Holds a character's runtime data on top of the actor base. That data is a lazily fetched static
 * record, a passive system bound to the character, a chase center mirrored onto the character, and
 * its faction. ResetActor binds the character and adds it to its faction's ally list. Destroy
 * removes it from that list before the base teardown, so the two calls stay paired.
 */
using System.Collections.Generic;
using UnityEngine.Animations;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
	public class CharacterData : ActorData
	{
        public CharacterData() { }
        /// <summary>
        /// The class declares its own Character-typed _actor that hides the base field, so both are
        /// set; the passive system is bound to the same character.
        /// </summary>
        public CharacterData(Character inActor) { _actor = inActor; base._actor = inActor; _passiveSystem = new PassiveSystem(); _passiveSystem._character = inActor; }

        #region Public
        public const int InvalidSubType   = -1;

        public override StaticDataType StaticDataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StaticDataType.Character; }
        }

		public PassiveSystem PassiveSystem { [MethodImpl(MethodImplOptions.NoInlining)] get { return _passiveSystem; } }

        public SRCharacter SDRecord
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Fetched by StaticID on first access and cached; a null result is fetched again
                // on the next access.
                if (_sdRecord == null)
                {
                    _sdRecord = TalneRex.Manager.StaticDataManager.GetItemData<SRCharacter>(StaticID);
                }

                return _sdRecord;
            }
        }

		public Character Actor { [MethodImpl(MethodImplOptions.NoInlining)] get { return _actor; } }

		public Vector3 ChaseCenter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
				return _chaseCenter;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set 
			{
				_chaseCenter = value;
				// Mirrored onto the character, so Actor must be set before this is written.
				Actor.ChaseCenter = value;
			}
		}

		public int SubType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _subType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The ints are compared as floats; an equal value returns early and leaves the
				// field as it is.
				if(Mathf.Approximately(_subType, value))
				{
					return;
				}

				_subType				= value;
			}
		}
		#endregion

		#region Public Function
		/// <summary>
		/// The faction this character's data belongs to.
		/// </summary>
		public void SetFaction(Character.FactionEnum inFactionId)
		{
			_factionId = inFactionId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Destroy(bool inIncludeGameObject = true)
		{
			if (_actor != null && _actor._factionInfo != null)
			{
				_actor._factionInfo.allies.Remove(_actor);
			}

			base.Destroy(inIncludeGameObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResetRecord(SRActor inRecord)
		{
			base.ResetRecord(inRecord);

			// Rebuilds the passive system if it is missing, bound to the current _actor, so the
			// Reset below always has an instance.
			if (_passiveSystem == null)
			{
				_passiveSystem = new PassiveSystem();
				_passiveSystem._character = _actor;
			}
			_passiveSystem.Reset();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResetActor(Actor inActor)
		{
			base.ResetActor(inActor);
			// inActor must be a Character: the as-cast yields null otherwise, and the faction
			// calls below dereference it.
			_actor = inActor as Character;

			_resetFaction = false;

			SetFaction(Actor.factionInfo.factionId);

			if(_passiveSystem == null)
			{
				_passiveSystem = new PassiveSystem();
				_passiveSystem._character = Actor;
			}

			// Faction info is looked up in the shared table by the actor's own faction id, and the
			// actor is added to its allies, which Destroy undoes.
			_actor._factionInfo = Character._factions[Actor.factionInfo.factionId];
			_actor._factionInfo.allies.Add(_actor);
		}
		#endregion

		#region Private Serialize
		public PassiveSystem _passiveSystem;

		public SRCharacter _sdRecord;
		#endregion

		#region Private Non Serilize
		public Character _actor;
		public Vector3 _chaseCenter;
		public Character.FactionEnum _factionId;
		public bool _resetFaction;
		// Whether the outfit's second and fourth abilities were unlocked since the last simple load.
		public bool HasBeenGivenSoul2nd;
		public bool HasBeenGivenSoul4th;
		public int _subType = InvalidSubType;
		#endregion
	}
}
