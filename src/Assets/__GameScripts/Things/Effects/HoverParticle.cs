/*
 * Each frame, in the editor and in play, places this object at targetTransform plus a sine sway on
 * x and a height that keeps growing with Time.time times yScale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HoverParticle : MonoBehaviour
{
    public Transform targetTransform;
    public Vector3 startPos;
    public float speed;
    public float xScale;
    public float yScale;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        if(Application.isEditor || Application.isPlaying)
            transform.position = targetTransform.position + new Vector3(Mathf.Sin(Time.time * speed) * xScale, Time.time * yScale, 0);
    }
}
