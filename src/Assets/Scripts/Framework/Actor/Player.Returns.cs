using UnityEngine;

public partial class Player
{
    // Where the player comes back to, one place per character; SceneAdditiveLoadTrigger sets them on the way into a scene.
    public class PlayerConfiguration
    {
        public Transform[] returns = new Transform[1];

        // Put the player back at the first return place.
        public void Return(bool inResetVelocity)
        {
            Player player = Player.Instance;
            Transform target = returns.Length > 0 ? returns[0] : null;
            if (player == null || target == null)
                return;
            player.transform.SetPositionAndRotation(target.position, target.rotation);
            Rigidbody body = player.GetComponent<Rigidbody>();
            if (inResetVelocity && body != null)
                body.velocity = Vector3.zero;
        }
    }

    public PlayerConfiguration playerConfiguration = new PlayerConfiguration();
}
