using UnityEngine;

public partial class PlaySoundGroupBehavior
{
	public partial class Sounds
	{
		// Stops the sound this entry started and forgets it.
		public void InternalRemoveAndStop()
		{
			// Null after a stop or when nothing played, so repeat calls do nothing.
			if (_result != null)
				_result.StopSound();
			_result = null;
		}
	}
}

// Names of transforms that the game looks up in a model's hierarchy.
public static class TransformNames
{
	public const string G_PARTICLE_ATTACTMENT_PROP = "G_PARTICLE_ATTACTMENT_PROP";
}
