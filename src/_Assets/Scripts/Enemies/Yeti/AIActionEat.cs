using UnityEngine;

// The yeti's eating of what it holds; switched off once the yeti lets go.
public class AIActionEat : MonoBehaviour
{
    public void SetActive(bool inActive) { enabled = inActive; }
}
