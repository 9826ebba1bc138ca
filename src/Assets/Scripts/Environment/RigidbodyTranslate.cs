/*
 * Moves a rigidbody toward a target at a fixed speed, pausing waitTime at start and on each
 * arrival. FixedUpdate does the moving while the WaitToStart coroutine holds _wait true. On
 * arrival it picks the next target, swapping ends when pingPong is set or snapping back to
 * startPosition when only loop is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RigidbodyTranslate : MonoBehaviour
{
    public float waitTime;
    public bool _wait = false;

    public Vector3 startPosition;

    public Vector3 endPosition;
    public bool pingPong = false;

    public bool loop = false;

    public float speed;

    public Rigidbody _rigidbody;
    public Vector3 _to;

    public void Start()
    {
        StartCoroutine(WaitToStart());
    }

    public void FixedUpdate()
    {
        if (_wait)
            return;

		// Each step is capped at speed times the step time, e.g. speed 2 at a 0.02 s step moves at
		// most 0.04 units.
		_rigidbody.MovePosition(Vector3.MoveTowards(transform.position, _to, speed * Time.deltaTime));
        if(transform.position == _to)
        {
            if (loop)
            {
                if (pingPong)
                {
                    if (_to == endPosition)
                        _to = startPosition;
                    else if (_to == startPosition)
                        _to = endPosition;
                }
                else
                    transform.position = startPosition;
            }
            else if(pingPong && (_to == endPosition || _to == startPosition))
            {
                if (_to == endPosition)
                    _to = startPosition;
                else if (_to == startPosition)
                    _to = endPosition;
            }

            StartCoroutine(WaitToStart());
        }
    }

    
    public IEnumerator WaitToStart()
    {
        _wait = true;
        yield return new WaitForSeconds(waitTime);
        _wait = false;
    }
}
