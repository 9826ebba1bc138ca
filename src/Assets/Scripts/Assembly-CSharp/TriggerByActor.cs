/*
 * Tracks the colliders currently inside this trigger as HitInfo entries and turns Unity's enter
 * and exit events into enter, per-frame update and exit callbacks for subclasses. A collider that
 * enters more than once is counted and leaves only on its matching last exit. Update drops entries
 * whose collider was destroyed, disabled or deactivated, without calling ExitTriggerAction. Attack
 * keeps a list so that each actor is hit once until that list is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex
{
    // A trigger that reacts to the actors (and other colliders) inside it: enter, each frame while inside, exit.
    public abstract class TriggerByActor : TriggerParent
    {
        [Tooltip("The hit comes from this transform instead of the trigger's own")]
        public Transform inflictorProxy;

        public HitInfo _hitInfo = new HitInfo();
        public List<Actor> _attackActors = new List<Actor>();
        public List<HitInfo> _inside = new List<HitInfo>();
        /// <summary>
        /// Number of unmatched enters for each collider in _inside; for example, two enters give 2,
        /// the first exit lowers it to 1, and only the second removes the entry and calls
        /// ExitTriggerAction.
        /// </summary>
        private Dictionary<Collider, int> _insideCount = new Dictionary<Collider, int>();

        public virtual void OnTriggerEnter(Collider other)
        {
            TriggerEnter(other, transform);
        }

        public virtual void OnTriggerExit(Collider other)
        {
            TriggerExit(other, transform);
        }

        public override void TriggerEnter(Collider other, Transform trigger)
        {
            // A repeat enter only raises the count; no new HitInfo is made and EnterTriggerAction
            // is not called again.
            if (_inside.Exists(h => h.collider == other))
            {
                int entered;
                _insideCount.TryGetValue(other, out entered);
                _insideCount[other] = entered + 1;
                return;
            }
            _insideCount[other] = 1;
            HitInfo info = new HitInfo(other, trigger);
            _inside.Add(info);
            _hitInfo = info;
            // The entry is added even when the extra check fails, so UpdateTriggerAction can still
            // fire on a later frame when the check passes.
            if (TriggerUpdateExtraCheck(info))
                EnterTriggerAction(info);
        }

        public override void TriggerExit(Collider other, Transform trigger)
        {
            // An exit for a collider that was never recorded, or was cleared already, is ignored.
            HitInfo info = _inside.Find(h => h.collider == other);
            if (info == null)
                return;
            int count;
            _insideCount.TryGetValue(other, out count);
            if (count > 1)
            {
                _insideCount[other] = count - 1;
                return;
            }
            _insideCount.Remove(other);
            _inside.Remove(info);
            ExitTriggerAction(info);
        }

        public virtual bool TriggerUpdateExtraCheck(HitInfo inActivator) { return true; }

        public virtual void EnterTriggerAction(HitInfo inActivator) { }

        public virtual void UpdateTriggerAction(HitInfo inActivator) { }

        public virtual void ExitTriggerAction(HitInfo inActivator) { }

        public virtual void Update()
        {
            // Iterates backwards so that RemoveAt does not skip the entry that follows a removed
            // one.
            for (int i = _inside.Count - 1; i >= 0; i--)
            {
                HitInfo info = _inside[i];
                if (info.collider == null || !info.collider.enabled || !info.collider.gameObject.activeInHierarchy)
                {
                    // The cast to object compares the raw reference and bypasses Unity's
                    // overloaded null check, so a destroyed collider's key is still removed from
                    // the count dictionary.
                    if ((object)info.collider != null)
                        _insideCount.Remove(info.collider);
                    _inside.RemoveAt(i);
                    continue;
                }
                if (TriggerUpdateExtraCheck(info))
                    UpdateTriggerAction(info);
            }
        }

        public virtual void OnDisable()
        {
            // After this, exits find no entry and call no ExitTriggerAction.
            _inside.Clear();
        }

        // Hits an actor (or, with none, whatever the hit info holds) once until the attacked list is cleared.
        public void Attack(Actor inTarget, HitInfo inHitInfo)
        {
            // A null target is never recorded, so ApplyAttack runs on every call made without an
            // actor.
            if (inTarget != null)
            {
                if (_attackActors.Contains(inTarget))
                    return;
                _attackActors.Add(inTarget);
            }
            ApplyAttack(inTarget, inHitInfo);
        }

        public virtual void ApplyAttack(Actor inTarget, HitInfo inHitInfo) { }

        // Turns this trigger off until it is enabled again.
        public void DisableTriggers()
        {
            // Disabling the component also stops Update, so no update actions run until it is
            // enabled again.
            _inside.Clear();
            enabled = false;
        }
    }
}
