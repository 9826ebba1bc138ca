/*
 * Sets a rigidbody's angular velocity every physics step around the chosen local axes, optionally
 * after a delay that Start begins.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RigidbodySpin : MonoBehaviour {
    public float waitTime;
    public bool _wait;
    public bool xAxis;
    public bool yAxis;
    public bool zAxis;
    public Transform spinAround;
    public float speed;
    public Rigidbody _rigidbody;
    // Start is called before the first frame update
    public void Start() {
        _rigidbody = GetComponent<Rigidbody>();
        if (waitTime > 0) {
            StartCoroutine(WaitToStart());
        }
    }

    public void FixedUpdate() {
        if (!_wait) {
            // Converts the local axis vector to world space; with x and z enabled and speed 2, the
            // local vector (2,0,2) is rotated by the transform.
            _rigidbody.angularVelocity = transform.TransformDirection(new Vector3(xAxis ? speed : 0, yAxis ? speed : 0, zAxis ? speed : 0));
        }
    }

    public IEnumerator WaitToStart() {
        // Holds FixedUpdate back until the delay has passed; when waitTime is zero or less, no
        // coroutine runs and spinning starts at once.
        _wait = true;
        yield return new WaitForSeconds(waitTime);
        _wait = false;
    }
}
