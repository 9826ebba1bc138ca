/*
 * A base data object that can notify its listeners once when it is destroyed.
 */
using System;
using UnityEngine;

namespace TalneRex.Data
{
	public class Data
	{
		public event Action onDestroy
		{
			add => _onDestroy += value;
			remove => _onDestroy -= value;
		}

		private Action _onDestroy;
		
		public bool _isDestroy;

		public bool IsDestroy
		{
			get => _isDestroy;
			set => _isDestroy = value;
		}

		public virtual void Destroy(bool inIncludeGameObject = true)
		{
			// Listeners are cleared after the call, so calling Destroy again notifies no one
			// unless someone has subscribed again.
			_onDestroy?.Invoke();

			_onDestroy = null;
		}
	}
}
