/*
 * Holds tuning shared across the game in a serialized Parameters block, and draws debug rays; the
 * instance comes from SingletonManager.
 */
using UnityEngine;

// The game's master object: shared tuning parameters and debug drawing.
public partial class GameMaster : MonoBehaviour
{
    [System.Serializable]
    public class Parameters
    {
        [Tooltip("How much a sideways hold turns the climbing body's up toward it")]
        public float UpFactor = 1f;
    }

    public Parameters parameters = new Parameters();

    /// <summary>
    /// Asks SingletonManager on every access; nothing is cached here.
    /// </summary>
    public static GameMaster self { get { return SingletonManager.Get<GameMaster>(); } }

    public void DrawRay(Vector3 inStart, Vector3 inDirection, Color inColor, float inDuration)
    {
        Debug.DrawRay(inStart, inDirection, inColor, inDuration);
    }
}
