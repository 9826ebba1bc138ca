// Stand-in for X-WeaponTrail (XftWeapon): the trail's activation and emission are kept; nothing is drawn.
using UnityEngine;

namespace XftWeapon
{
    public class XWeaponTrail : MonoBehaviour
    {
        public bool Emit, Activated;
        public bool Activate { get => Activated; set { Activated = value; Emit = value; } }
        public void Deactive() { Activated = false; Emit = false; }
        public float FadeTime;
        public void FadeIn(float time) { FadeTime = time; Activate = true; }
        public void FadeOut(float time) { FadeTime = time; Emit = false; }
    }
}
