/*
 * Draws a rising smoke trail: OnEnable allocates the point and drift arrays, and Update adds one
 * point per frame at _trans and rebuilds the LineRenderer with getSmokeVec drift. _line and _trans
 * must be assigned before Update runs.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineRendererSmoke : MonoBehaviour
{
    public int numberOfPoints;
    public float updateSpeed;
    public float riseSpeed;
    public float spread;
    public bool limitDistance;
    public float maxDistanceBetweenPoints;

    public LineRenderer _line;
    public Transform _trans;
    public Vector3[] _positions;
    public Vector3[] _directions;
    public float _timeSinceUpdate;
    public Material _lineMaterial;
    public float _lineSegment;
    public int _currentNumberOfPoints;
    public bool _allPointsAdded;
    public Vector3 tempVec;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        _positions = new Vector3[numberOfPoints];
        // numberOfPoints must be at least 1; getSmokeVec reads only _directions[0].
        _directions = new Vector3[numberOfPoints - 1];

        for (int i = 0; i < numberOfPoints - 1; i++)
        {
            _directions[i] = Random.onUnitSphere * spread;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (!_allPointsAdded)
        {
            _currentNumberOfPoints = _positions.Length - 1;
            for (int i = 0; i < _positions.Length; i++)
            {
                // A zero vector marks an empty slot, so a point recorded exactly at the world
                // origin is taken as free and filled again.
                if(_positions[i] == Vector3.zero)
                {
                    _currentNumberOfPoints = i;
                    _positions[i] = _trans.position;
                    break;
                }
            }
        }

        _timeSinceUpdate += Time.deltaTime;
        if(_currentNumberOfPoints > 0)
        {
            _line.positionCount = _currentNumberOfPoints + 1;
            _line.SetPosition(0, _trans.position);
            _timeSinceUpdate = 0;
            // Walking down from the newest point, each point is rebuilt from the one above it plus
            // one drift step, so point k ends up (current − k) steps from the newest.
            for (int i = _currentNumberOfPoints - 1; i >= 0; i--)
            {
                if (!_allPointsAdded)
                {
                    if(_positions.Length - 1 <= i)
                    {
                        _positions[i] += getSmokeVec();
                    }
                    else
                        _positions[i] = _positions[i + 1] + getSmokeVec();
                }
                else
                    _positions[i] += getSmokeVec();
              
                _line.SetPosition(i + 1, _positions[i]);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 getSmokeVec()
    {
        // Per-frame drift: _directions[0] (0.1, 0, 0), riseSpeed 2 and deltaTime 0.02 give (0.002,
        // 0.04, 0).
        return new Vector3(_directions[0].x, (_directions[0].y + riseSpeed), _directions[0].z) * Time.deltaTime;
    }
}
