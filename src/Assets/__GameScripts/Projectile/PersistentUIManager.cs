using UnityEngine;

// The UI manager kept across scenes; it knows the player the UI follows.
public class PersistentUIManager : MonoBehaviour
{
    public static PersistentUIManager Instance;

    public Player GetCurrentPlayer => Player.Instance;
    public GameObject GetCurrentPlayerGameObject => GetCurrentPlayer != null ? GetCurrentPlayer.gameObject : null;

    public void Awake()
    {
        Instance = this;
    }
}
