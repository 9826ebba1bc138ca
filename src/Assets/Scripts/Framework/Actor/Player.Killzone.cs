using System;
using UnityEngine;

// The object that last set where the player falls to: its name, its gravity and its directions.
public partial class Player
{
    [Serializable]
    public class KillzoneObj
    {
        public GameObject gameObject;
        public string name;
        public bool active;
        public float gravityMagnitude;
        public Vector3 direction;
        public Vector3 up;
    }

    public KillzoneObj killzoneObj = new KillzoneObj();

    public void SetKillzoneObj(GameObject inObject, string inName, bool inActive, float inGravityMagnitude, Vector3 inDirection, Vector3 inUp)
    {
        killzoneObj.gameObject = inObject;
        killzoneObj.name = inName;
        killzoneObj.active = inActive;
        killzoneObj.gravityMagnitude = inGravityMagnitude;
        killzoneObj.direction = inDirection;
        killzoneObj.up = inUp;
    }
}
