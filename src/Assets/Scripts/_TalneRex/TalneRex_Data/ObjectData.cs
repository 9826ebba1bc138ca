using System;
using PathologicalGames;
using RootMotion.FinalIK;
using TalneRex;
using TalneRex.Streaming;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TalneRex.Data
{
	public partial class ObjectData : Data
	{
		/// <summary>
		/// None marks an object not placed anywhere. RemoveFromInRange leaves objects in this
		/// state.
		/// </summary>
		public enum Location
		{
			None = 0,
			WorldInRange,
			WorldOutOfRange,
			Inventory,
			Equipped,
		}

		public string ResourcesPath => _resourcesPath;

		public ResourceStatus LoadStatus => _loadStatus;

		/// <summary>
		/// Each change records the old value as previous and drops any pending next location.
		/// </summary>
		public virtual Location CurrentLocation
		{
			get => _currentLocation;
			set
			{
				_previousLocation = _currentLocation;
				_currentLocation = value;
				_nextLocation = Location.None;
			}
		}
		
		public virtual Vector3 Position
		{
			get => _position;
			set => _position = value;
		}
		
		public float InRangeRadius
		{
			get => _inRangeRadius;
			set => _inRangeRadius = value;
		}

		public virtual bool SaveToFile => false;

		public virtual Quaternion Rotation
		{
			get => _rotation;
			set => _rotation = value;
		}
		
		public virtual bool IsKinematic
		{
			get => _isKinematic;
			set => _isKinematic = value;
		}
		
		public Vector3 OnSpawnForce
		{
			get => _onSpawnForce;
			set => _onSpawnForce = value;
		}
		
		public SRSpawner.SpawnOption FirstInRangeOption
		{
			get => _firstInRangeOption;
			set => _firstInRangeOption = value;
		}
		
		public float FirstInRangeRadius
		{
			get => _firstInRangeRadius;
			set => _firstInRangeRadius = value;
		}

		public virtual StaticDataType StaticDataType => StaticDataType.Invalid;

		// The world's view of the object: which sector keeps it, how it was placed, what saves it.
		public virtual ObjectDataType DataType => StaticDataType == StaticDataType.Chest ? ObjectDataType.Chest : this is ItemData ? ObjectDataType.Item : ObjectDataType.NONE;
		public string StaticID => _resourcesPath;
		public int SectorIndex => _sectorIndex;
		/// <summary>
		/// Without a valid index, the sector is looked up by its name.
		/// </summary>
		public SectorData SectorData => _sectorIndex == SectorData.InvalidSectorIndex ? WorldData.Get().GetSectorData(_sectorName) : WorldData.Get().GetSectorData(_sectorIndex);
		public bool IsSceneSpawned => _isSceneSpawned;
		public bool IsScene => _isScene;
		public bool IsObjectSpawner => this is ObjectSpawner;
		/// <summary>
		/// Chests are ItemData too, but they do not count as items.
		/// </summary>
		public bool IsItem => this is ItemData && StaticDataType != StaticDataType.Chest;
		public bool IsActor => this is ActorData;
		public bool IsNone => DataType == ObjectDataType.NONE;
		public string RuleText => _ruleText;
		public string ConditionStateText => _conditionStateText;

		public bool IsDirty
		{
			get => _isDirty;
			set => _isDirty = value;
		}

		public int _sectorIndex;
		public string _sectorName;
		public bool _isSceneSpawned;
		public bool _isScene;
		public bool _isDirty;
		public string _ruleText;
		public string _conditionStateText;
		public Vector3 _positionDynamic;
		public Quaternion _rotationDynamic = Quaternion.identity;

		public void SetSectorIndex(int inSectorIndex, string inSectorName)
		{
			_sectorIndex = inSectorIndex;
			_sectorName = inSectorName;
		}

		// Files the object under the zone that it stands in now (caves keep their own sector).
		public void BindCurrentData()
		{
			// Only a valid index is recomputed. Objects with the invalid index stay filed under
			// their sector name.
			if (_sectorIndex != SectorData.InvalidSectorIndex)
				_sectorIndex = SectorSpawner.Get().SectorIndexAt(Position);
		}

		// Within its in-range radius of the range center.
		public bool In(Transform inSector, Vector3 inRangeCenter, float inMargin)
		{
			// For example, a radius of 10 and a margin of 2 keep the object in range up to 12.
			return Vector3.Distance(Position, inRangeCenter) <= InRangeRadius + inMargin;
		}

		// Past its in-range radius (with some slack), or past the farthest any object stays in range.
		public bool Out(Vector3 inRangeCenter, Vector3 inSectorPosition, float inMaxRadius)
		{
			float distance = Vector3.Distance(Position, inRangeCenter);
			// Either limit suffices, so a very large InRangeRadius still goes out beyond
			// inMaxRadius.
			return distance > InRangeRadius * WorldData.OutOfRangeScale || distance > inMaxRadius;
		}

		// Moves the object across the range border: an object in range leaves it, one out of range enters it.
		public void SwitchInRange(System.Collections.Generic.List<ObjectData> inFrom = null)
		{
			// The object leaves the caller's list before its location changes.
			inFrom?.Remove(this);
			WorldData world = WorldData.Get();
			if (CurrentLocation == Location.WorldInRange)
			{
				world._inRanges.Remove(this);
				// The location is set before the callback, so handlers see the new location.
				CurrentLocation = Location.WorldOutOfRange;
				OnExitInRange();
			}
			else
			{
				// The check keeps _inRanges free of duplicates.
				if (!world._inRanges.Contains(this))
					world._inRanges.Add(this);
				CurrentLocation = Location.WorldInRange;
				OnEnterInRange();
			}
		}

		public void RemoveFromInRange()
		{
			WorldData.Get()._inRanges.Remove(this);
			// OnExitInRange runs only if the object was in range. The location ends as None either
			// way.
			if (CurrentLocation == Location.WorldInRange)
				OnExitInRange();
			CurrentLocation = Location.None;
		}

		public virtual void Save(ObjectSave ioSave)
		{
			ioSave.staticDataType = StaticDataType;
			ioSave.id = StaticID;
			// Stamps the time of day at the moment of saving.
			ioSave.timeOfDay = WorldData.TimeOfDayNow;
			ioSave.ruleText = _ruleText;
			ioSave.conditionStateText = _conditionStateText;
		}

		public virtual void Load(ObjectSave inSave)
		{
			_resourcesPath = inSave.id;
			_ruleText = inSave.ruleText;
			_conditionStateText = inSave.conditionStateText;
			// The dynamic pose starts from the current position and rotation.
			_positionDynamic = Position;
			_rotationDynamic = Rotation;
		}

		public bool IsChest => StaticDataType == StaticDataType.Chest;
		
		public string _resourcesPath;
		public ResourceStatus _loadStatus;
		public Location _previousLocation;
		public Location _nextLocation;
		public Location _currentLocation;
		public Vector3 _position;
		public float _inRangeRadius;
		public Quaternion _rotation;
		public bool _isKinematic;
		public Vector3 _onSpawnForce;
		public SRSpawner.SpawnOption _firstInRangeOption;
		public float _firstInRangeRadius;

		public ObjectData(string inResourcesPath, float inInRangeRadius, Vector3 inPosition, Quaternion inRotation, bool inIsKinematic)
		{
			_resourcesPath = inResourcesPath;
			_loadStatus = ResourceStatus.Init;
			_inRangeRadius = inInRangeRadius;
			_position = inPosition;
			_rotation = inRotation;
			_isKinematic = inIsKinematic;
		}
		
		public override void Destroy(bool inIncludeGameObject = true)
		{
			base.Destroy(inIncludeGameObject);
		}

		/// <summary>
		/// OnExitEquipped 는 객체가 소지된 상황에 대한 처리다.
		/// </summary>
		public virtual void OnExitEquipped() { }

		/// <summary>
		/// OnEnterEquipped 는 객체가 소지된 상황에 대한 처리다.
		/// </summary>
		public virtual void OnEnterEquipped() { }

		// The effect of a carried object as its holder is made: what it has once equipped.
		public void CreateEffect() => OnEnterEquipped();

		/// <summary>
		/// OnExitInventory 는 객체가 인벤토리에 있는 상황에 대한 처리다.
		/// </summary>
		public virtual void OnExitInventory() { }

		/// <summary>
		/// OnEnterInventory 는 객체가 인벤토리에 있는 상황에 대한 처리다.
		/// </summary>
		public virtual bool OnEnterInventory()
		{
			return false;
		}

		/// <summary>
		/// OnExitInRange 는 객체가 범위에 닿은 상황에 대한 처리다.
		/// </summary>
		public virtual void OnExitInRange() { }

		/// <summary>
		/// OnEnterInRange 는 객체가 범위에 닿은 상황에 대한 처리다.
		/// </summary>
		public virtual bool OnEnterInRange() => true;
	}
}
