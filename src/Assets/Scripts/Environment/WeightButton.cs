/*
 * Moves a set of transforms between an off and an on position depending on whether something is
 * touching this object. The collision callbacks only set two flags on each entry through
 * LerpObjects, and Update moves every transform one speed-limited step per frame toward the target
 * that those flags select.
 */
using UnityEngine;

public class WeightButton : MonoBehaviour
{
    [System.Serializable]
    public class ReactiveObjects
    {
        public Transform transform;        
        public Vector3 offPosition;
        public bool getCurrentPositionForOff;
	    public Vector3 onPosition;
	    public bool getCurrentPositionForOn;

        public float speed;
    }

    /// <summary>
    /// Positions are world space, so the gizmo lines and the movement targets ignore this object's
    /// placement unless the third branch in Update is taken.
    /// </summary>
    public ReactiveObjects[] affectedObjects;
    public LayerMask layers;

    /// <summary>
    /// Update clears this every frame and only a press sets it again.
    /// </summary>
    public bool _on = false;

    public void OnCollisionEnter(Collision col)
    {
        LerpObjects(true);
    }

    public void OnCollisionStay(Collision col)
    {
        // Re-applies the press on any frame where Update has cleared the flag while contact
        // continues.
        if(!_on)
            LerpObjects(true);
    }

    public void OnCollisionExit(Collision col)
    {
        LerpObjects(false);
    }

    public void OnDrawGizmos()
    {
        foreach (ReactiveObjects x in affectedObjects)
        {
            Gizmos.DrawLine(x.offPosition, x.onPosition);
        }
    }

    public void Update()
    {
        _on = false;

        // After a press, the first flag is true and the second is false, so the transform goes to
        // onPosition. After a release, the flags swap and it returns to offPosition. The third
        // branch, relative to this button, runs only when both flags are true, and neither
        // LerpObjects call leaves them that way.
        foreach (ReactiveObjects x in affectedObjects)
        {
            if (!x.getCurrentPositionForOff)
	        {
		        x.transform.position = Vector3.MoveTowards(x.transform.position, x.offPosition, x.speed * Time.deltaTime);
	        }
	        else if (!x.getCurrentPositionForOn)
	        {
		        x.transform.position = Vector3.MoveTowards(x.transform.position, x.onPosition, x.speed * Time.deltaTime);
	        }
	        else
	        {
		        x.transform.position = Vector3.MoveTowards(x.transform.position, transform.position + x.onPosition, x.speed * Time.deltaTime);
	        }

            // Unity's Vector3 equality is approximate, and MoveTowards lands exactly on the
            // target, so arrival clears the matching flag.
            if (x.transform.position == x.offPosition)
            {
                x.getCurrentPositionForOff = false;
            }

            if (x.transform.position == x.onPosition)
            {
                x.getCurrentPositionForOn = false;
            }
        }
    }
    
    public void LerpObjects(bool on)
    {
        if (!on)
        {
            foreach (ReactiveObjects x in affectedObjects)
            {
                x.getCurrentPositionForOn = true;                
                x.getCurrentPositionForOff = false;
            }

            return;
        }

        _on = on;

        foreach (ReactiveObjects x in affectedObjects)
        {
            x.getCurrentPositionForOff = true;            
            x.getCurrentPositionForOn = false;
        }
    }
}
