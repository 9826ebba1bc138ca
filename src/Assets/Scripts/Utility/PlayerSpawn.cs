/*
 * Marks a place where the player can spawn, identified by locationType and locationName; the
 * tooltips explain how each location type is used and how to name extra cave entrances. Awake and
 * OnDestroy are empty, so the component only carries these two inspector values for other code to
 * look up.
 */
using UnityEngine;
using TalneRex.Data;
using TalneRex.Manager;

namespace TalneRex.Utility
{
    public class PlayerSpawn : MonoBehaviour
    {
        [Tooltip("What type of location for player to spawn here.\r\nCaveName: Player will use locationName to find this game object and spawn inside a cave.\r\nOutsideName: Player will use locationName to find this game object and use it's position and rotation to spawn in open world scene.\r\nCavePosition: Do not use this.\r\nOutsidePosition: Do not use this.")]
        public LocationType locationType = LocationType.CaveName;
        [VerifyStringButton("Verify", "_verified", "_initPosition", 100f)]
        [Tooltip("The unique name of this location. If there are multiple entrance/exit in the cave we are entering. Start from second entrance need to add (1), third entrance add (2). Please do not put (0) for the first entrance.")]
        public string locationName;

        public void Awake()
        {
        }

        public void OnDestroy()
        {
        }
    }
}
