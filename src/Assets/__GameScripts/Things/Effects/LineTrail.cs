/*
 * Builds a growing line trail behind a moving object. Nothing is recorded until the object has
 * moved more than 0.1 from where it started; after that, every frame appends a point and resizes
 * the line to match.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineTrail : MonoBehaviour
{
    public LineRenderer line;
    public int linePoints;
    public bool autoDestruct;
    public List<Vector3> points;
    public bool _hasMoved;
    public Vector3 _startPosition;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        _startPosition = transform.position;

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // _hasMoved latches, so once the threshold is crossed, points keep being added even while
        // the object stands still.
        if (_hasMoved || Vector3.Distance(transform.position, _startPosition) > 0.1f)
        {
            _hasMoved = true;
            var curSegmentEnd = transform.position - Vector3.forward * 0.1f;
            points.Add(curSegmentEnd);

            line.positionCount = points.Count;
            line.SetPosition(points.Count - 1, curSegmentEnd + Vector3.forward);
        }
    }
}
