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

    static GameMaster _self;

    public Parameters parameters = new Parameters();

    public static GameMaster self
    {
        get
        {
            if (_self == null)
                _self = FindObjectOfType<GameMaster>() ?? new GameObject("GameMaster").AddComponent<GameMaster>();
            return _self;
        }
    }

    public void DrawRay(Vector3 inStart, Vector3 inDirection, Color inColor, float inDuration)
    {
        Debug.DrawRay(inStart, inDirection, inColor, inDuration);
    }
}
