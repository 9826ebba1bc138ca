using UnityEngine;

public partial class Player
{
    public const string InteractButton = "interact";

    [Tooltip("How far the player reaches to interact with things")]
    public float interactReach = 2f;

    // True when the transform is the local player's or one of its children (its colliders, bones, held things).
    public static bool IsAncestor(Transform inTransform)
    {
        return _instance != null && inTransform != null && inTransform.IsChildOf(_instance.transform);
    }

    // The interactable that put itself forward (a shrine the player stands at), else the nearest one within reach.
    public IInteractable FindInteractable()
    {
        if (interactable != null && !(interactable is Object registered && registered == null))
            return interactable;
        IInteractable best = null;
        float bestDistance = float.MaxValue;
        Vector3 position = transform.position;
        foreach (Collider col in Physics.OverlapSphere(position, interactReach, Physics.AllLayers, QueryTriggerInteraction.Collide))
        {
            if (IsAncestor(col.transform))
                continue;
            IInteractable interactable = col.GetComponentInParent<IInteractable>();
            if (interactable == null || interactable.IsInteracted)
                continue;
            float distance = Vector3.Distance(position, col.ClosestPoint(position));
            if (distance < bestDistance)
            {
                best = interactable;
                bestDistance = distance;
            }
        }
        return best;
    }

    // The interact input: the nearest interactable starts its interaction, when it allows it (CanInteract gives no reason not to),
    // then gets the callback that it is done, unless it took the player over (a shrine, or the cutscene it plays), as it then calls itself back.
    public bool Interact()
    {
        IInteractable interactable = FindInteractable();
        if (interactable == null || ActionPromptHUD.IsNoInteract(interactable.CanInteract))
            return false;
        interactable.StartInteract(this);
        if (this.interactable != interactable && !_ignorePhysics)
            interactable.InteractCallback(this);
        return true;
    }

    partial void UpdateTriggers()
    {
        if (!IsDead && Input.GetButtonDown(InteractButton))
            Interact();
    }
}
