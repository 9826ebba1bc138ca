using UnityEngine;

// A sprite prompt shown over an object in the game (a tutorial prompt), closed when it is no longer needed.
public class InGameObjectSprite : MonoBehaviour
{
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
