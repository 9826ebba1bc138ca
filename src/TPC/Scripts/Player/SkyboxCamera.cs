/*
 * Keeps a skybox camera matched to the main camera's viewport, near plane and transform every
 * frame, in edit mode too; its far clip plane stays its own.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class SkyboxCamera : MonoBehaviour {

    public Camera main;
    public Camera _skyboxCam;

	public void Awake() {
        _skyboxCam = GetComponent<Camera>();
	}

    public void LateUpdate() {
        _skyboxCam.rect = main.rect;
        _skyboxCam.nearClipPlane = main.nearClipPlane;

        transform.position = main.transform.position;
        transform.rotation = main.transform.rotation;
        transform.localScale = main.transform.localScale;
    }
}
