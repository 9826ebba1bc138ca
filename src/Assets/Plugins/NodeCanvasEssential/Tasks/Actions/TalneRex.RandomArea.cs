using UnityEngine;


namespace TalneRex {

    // A box in the scene (the object's transform, scaled by size) that hands out random points inside it.
    public class RandomArea : MonoBehaviour {
        public Vector3 size = Vector3.one;

        public Vector3 RandomVector3() {
            return transform.TransformPoint( new Vector3( Random.Range( -0.5f, 0.5f ) * size.x, Random.Range( -0.5f, 0.5f ) * size.y, Random.Range( -0.5f, 0.5f ) * size.z ) );
        }
    }

}
