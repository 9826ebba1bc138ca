using System;
using PathologicalGames;
using RootMotion.FinalIK;
using TalneRex;
using TalneRex.Streaming;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TalneRex.Data
{
	public class ObjectData : Data
	{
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
