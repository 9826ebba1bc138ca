using UnityEngine;

public partial class PlayerController
{
    // Where the player will be next frame, moving on at its estimated velocity.
    public Vector3 PredictPlayerPosition => transform.position + _estimatedVelocity * Time.deltaTime;
}
