using System;
using PathologicalGames;
using TalneRex.Data;
using UnityEngine;

// Sides, hits and death of an actor.
public partial class Actor
{
    public enum FactionEnum { Neutral, Player, Friendly, Enemy }

    [Tooltip("Who this actor sides with. Triggers of the friendly or enemy side don't hurt their own side.")]
    public FactionEnum faction = FactionEnum.Enemy;

    public virtual FactionEnum Faction { get { return faction; } set { faction = value; } }

    // Raised once a frame by the first actor that updates; per-frame work of weapons hangs on it.
    public static event Action onUpdateEvent;
    public static event Action<Character> onDeathEvent;
    static int _updateEventFrame = -1;

    public bool IsCharacter { get { return this is Character; } }

    // The actor's id among the sides of a fight: the player is 1.
    public int iD { get { return this is Player ? 1 : 0; } }

    public ActorData data { get { return _data; } set { _data = value; } }

    public Animator Animator { get { return GetComponent<Animator>(); } }

    public static void InvokeUpdateEvent()
    {
        if (_updateEventFrame == Time.frameCount)
            return;
        _updateEventFrame = Time.frameCount;
        onUpdateEvent?.Invoke();
    }

    // Pooled actors go back under their despawn root instead of being removed for good.
    public virtual bool IsDeSpawnable()
    {
        return despawnRoot != null;
    }

    public GameObject InitObj(PoolNames.PoolManagerObj inObj, Vector3 inPosition, Vector3 inEulerAngle)
    {
        if (inObj == null || inObj.transform == null)
            return null;
        string poolName = inObj.pool.ToString();
        Transform spawned = PoolManager.Pools.ContainsKey(poolName)
            ? PoolManager.Pools[poolName].Spawn(inObj.transform, inPosition, Quaternion.Euler(inEulerAngle))
            : Instantiate(inObj.transform, inPosition, Quaternion.Euler(inEulerAngle));
        return spawned != null ? spawned.gameObject : null;
    }

    // True when inParent is inChild or one of its ancestors; outHeight is how far above the parent the child is.
    public static bool IsParent(Transform inParent, Transform inChild, out float outHeight)
    {
        outHeight = 0f;
        if (inParent == null || inChild == null)
            return false;
        outHeight = inChild.position.y - inParent.position.y;
        return inChild == inParent || inChild.IsChildOf(inParent);
    }

    public virtual void Stunned()
    {
        Animator a = Animator;
        if (a != null)
            a.SetTrigger("Stunned");
    }

    // Turns the actor to face where the hit came from.
    public void HitRotation(Vector3 inHitDirection)
    {
        inHitDirection.y = 0f;
        if (inHitDirection.sqrMagnitude > 0f)
            transform.rotation = Quaternion.LookRotation(-inHitDirection);
    }

    // Health went from above zero to zero.
    protected virtual void OnZeroHealth()
    {
        if (this is Character character)
            onDeathEvent?.Invoke(character);
        if (zeroHealthAutoDestroy)
            Destroy();
    }
}
