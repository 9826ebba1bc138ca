/*
 * Wraps a FracturedObject as a destructible zone that can bring down other zones with it and shake
 * the camera while it breaks. Start finds the camera controller and prepares the target's
 * hierarchy. CollapseConnected collapses the target and walks connectedZones recursively, while
 * ExplodeTarget passes an explosion to the target. Update requests a steady medium shake each
 * frame once the zone has collapsed, exploded or passed 60% broken, and gizmos draw the
 * connections in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using TPCamera;
using Obi;
using TalneRex;

public class FracturedObjectZone : MonoBehaviour
{
    public FracturedObject target;
    public GameObject colliders;
    public GameObject[] destroyOnCollapse;
    [Description("ConnectedZones", "To connect zones (Destructibles). Click the Connect Zone button, then in scene a sphere will appear at the mouse pointer. Green is connectable, Red is already connected and will remove, White has no zone. Use Spacebar to make your selection. (*You may need to middle mouse click in scene before pressing spacebar.)", 5)]
    [InspectorButton("Connect Zone", "AddSceneDelegate")]
    public ThirdPersonCameraController shakeController;
    [Tooltip("Think of a connected zone as; if this object destroys what other objects fall with it. i.e. this object is a base of a structure and the connected zones are things on top of this base.")]
    [SerializeField]
    public List<FracturedObjectZone> connectedZones;
    public GameObject _singleMesh;
    public bool _collapsed;
    public bool _exploded;
    public bool _delegateAdded;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void FindCameraController()
    {
        shakeController = ThirdPersonCameraController.inst;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        FindCameraController();

        // When no container is set, the target's parent object is used as the container.
        if (target.container == null)
            target.container = target.transform.parent.gameObject;

        if (target.container != null)
            if (target.transform.childCount > 0)
                for (int i = 0; i < target.transform.childCount; i++)
                {
                    if (target.transform.GetChild(i).name == "Obi Solver")
                        target.obiSolver = target.transform.GetChild(i).GetComponentInChildren<ObiSolver>();
                    else if (target.transform.GetChild(i).name == "Rigidbody")
                        target.transform.GetChild(i).localPosition = Vector3.zero;
                }

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void CollapseConnected()
    {
        if (!_collapsed)
        {
            target.CollapseTarget();
            // The flag is set before recursing, so zones that list each other still stop. If A and
            // B connect both ways, A marks itself and collapses B, and B's call back into A
            // returns at once.
            _collapsed = true;
            if (colliders != null)
                colliders.SetActive(false);

            if (connectedZones.Count > 0)
                for (int i = 0; i < connectedZones.Count; i++)
                    connectedZones[i].CollapseConnected();

            if (destroyOnCollapse != null && destroyOnCollapse.Length > 0)
                for (int i = 0; i < destroyOnCollapse.Length; i++)
                    Destroy(destroyOnCollapse[i]);
        }


    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ExplodeTarget(Vector3 position, float force, float radius)
    {
        target.ExplodeTarget(position, force, radius);
        _exploded = true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void CollapseTarget()
    {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        // This runs every frame while the condition holds, so the shake request repeats for as
        // long as the zone stays collapsed, exploded or above 0.6 broken.
        if (shakeController != null && (_collapsed || target.PercentBroken > 0.6f || _exploded))
        {
            shakeController.MedSteadyShake();
        }


    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDrawGizmosSelected()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDrawGizmos()
    {
        // Lines are drawn only for heavily broken targets (above 0.9). The previous gizmo color is
        // restored afterwards so other gizmos are not tinted red.
        if(Application.isEditor && target.PercentBroken > 0.9f)
        {
            var oldColor = Gizmos.color;
            Gizmos.color = Color.red;
            if(connectedZones != null)
                for (int i = 0; i < connectedZones.Count; i++)
                {
                    Gizmos.DrawLine(transform.position, connectedZones[i].transform.position);
                }
            Gizmos.color = oldColor;
        }
    }
}
