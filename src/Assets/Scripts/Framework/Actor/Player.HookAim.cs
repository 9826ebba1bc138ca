/*
 * Gathers every Actor in the scene except this player, each with its position at the moment of
 * reading, into one pair of reused lists. Each read of HangingPowerHang rebuilds both lists from a
 * full scene search, so anyone still holding the object sees the refill.
 */
using System.Collections.Generic;
using UnityEngine;

// What the grappling hook's auto aim may lock on to: the other live actors, with their positions.
public partial class Player
{
    public class AimTargets
    {
        public Transform transform;
        public List<Actor> Actors = new List<Actor>();
        public List<Vector3> Position = new List<Vector3>();
    }

    AimTargets _aimTargets;

    public AimTargets HangingPowerHang
    {
        get
        {
            if (_aimTargets == null)
                _aimTargets = new AimTargets { transform = transform };
            _aimTargets.Actors.Clear();
            _aimTargets.Position.Clear();
            foreach (Actor actor in FindObjectsOfType<Actor>())
            {
                if (actor == this)
                    continue;
                _aimTargets.Actors.Add(actor);
                _aimTargets.Position.Add(actor.transform.position);
            }
            return _aimTargets;
        }
    }
}
