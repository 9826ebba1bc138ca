/*
 * Turns this transform about its vertical axis to face the main camera, which is cached once in
 * Start. The look point is placed at this object's own height.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class LookAtCameraYonly : MonoBehaviour
{
     public Transform _cameraTransform;
     
     [MethodImpl(MethodImplOptions.NoInlining)]
     public void Start()
     {
          _cameraTransform = Camera.main.transform;
     }

     [MethodImpl(MethodImplOptions.NoInlining)]
     public void Update()
     {
          var look= _cameraTransform.position;
          look.y = transform.position.y;
          transform.LookAt(look);
     }
}
