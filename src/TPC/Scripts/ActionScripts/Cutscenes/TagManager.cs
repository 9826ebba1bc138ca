using UnityEngine;

// The tag names that the game compares colliders against.
public class TagManager : MonoBehaviour
{
	[System.Serializable]
	public class Names
	{
		public string player = "Player";
	}

	public static TagManager inst;

	public Names names = new Names();

	public void Awake()
	{
		inst = this;
	}
}
