using UnityEngine;

public class HeroControllerForce : MonoBehaviour
{
    public float			pushPower = 1.0f;
    public float			mass =3;
    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
    }
}
