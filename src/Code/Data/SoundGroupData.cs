/*
 * A ScriptableObject asset, added through the editor's create menu, that lists named MasterAudio
 * sound groups with their variation clips. Init and Release pass the call on to every entry of
 * groups, in array order.
 */
using DarkTonic.MasterAudio;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Data
{
	[CreateAssetMenu(menuName = "TalneRex/Create SoundGroupData")]
	public class SoundGroupData : ScriptableObject
	{
		[System.Serializable]
		public class Group
		{
			[Tooltip("The MasterAudio sound group name")]
			public string			name;
			[Tooltip("All variation audio clip in this sound group")]
			public AudioClip[]  	sounds;

			public MasterAudio.AudioGroupInfo _soundGroup;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Init()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Release()
			{
			}
		}

		public Group[] groups;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init()
		{
			// Group.Init has an empty body, so this loop and the matching one in Release change no
			// state.
			for (int i = 0; i < groups.Length; ++i)
			{
				groups[i].Init();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Release()
		{
			for (int i = 0; i < groups.Length; ++i)
			{
				groups[i].Release();
			}
		}
	}
}
