using System.Collections;
using UnityEngine;

namespace TalneRex.Util.Extended
{
    // Physics helpers over the colliders of the loaded scene. GameMain refreshes the set after each scene load.
    public class PhysicsExtended
    {
        public static PhysicsExtended instance => SingletonManager.Get<PhysicsExtended>();

        public Collider[] _colliders = new Collider[0];

        public Collider[] Colliders => _colliders;

        public IEnumerator Refresh()
        {
            yield return null;
            _colliders = Object.FindObjectsOfType<Collider>();
        }
    }
}
