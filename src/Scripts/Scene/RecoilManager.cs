using UnityEngine;

// Recoil of the camera and weapons; GameMain adds it to its own object at start. Nothing calls into it yet.
public class RecoilManager : MonoBehaviour
{
}
