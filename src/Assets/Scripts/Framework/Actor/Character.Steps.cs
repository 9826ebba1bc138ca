using UnityEngine;
using UnityEngine.Audio;

public partial class Character
{
	[Tooltip("Footstep foley clips on snow and dirt, and how deep this character sinks into snow")]
	public CharacterStepsData CharacterStepsDataObject;
}

// A character's footstep foley: the clips per surface, the mixer group of deep snow steps and the character's snow weight.
[CreateAssetMenu(fileName = "CharacterStepsData", menuName = "Character Steps Data")]
public class CharacterStepsData : ScriptableObject
{
	public AudioMixerGroup deepSnowWeight;
	[Tooltip("How deep the character's steps sink into snow")]
	public float weight;
	public AudioClip[] soundFoleyOnSnow;
	public AudioClip[] soundFoleyOnDirt;

	public AudioClip GetSurefaceFromSnowFootsteps(AudioClip[] inClips) { return Pick(inClips); }

	public AudioClip GetSurefaceFromDirtFootsteps(AudioClip[] inClips) { return Pick(inClips); }

	static AudioClip Pick(AudioClip[] inClips)
	{
		return inClips == null || inClips.Length == 0 ? null : inClips[Random.Range(0, inClips.Length)];
	}
}
