using UnityEngine;

// The player's body as the pull switch reads it: whether it lies dead, whether an arrow pushed it, and its cut-offs.
public partial class Player
{
    public class BodyPart
    {
        public Player _owner;
        public bool _arrowDidPush;
        public float _cutOffEndTime;
        public float _cutOffFadeIn;
        public float _cutOffFadeOut;
        public bool _cutOffUpperBody;
        public bool _cutOffLowerBody;

        public BodyPart(Player inOwner)
        {
            _owner = inOwner;
        }

        // The body has fallen onto its death collider once the player is dead.
        public bool colliderOnDeath { get { return _owner.IsDead; } }

        // Cuts the body off from its own motion for the duration, blending in and out.
        public void CutOff(float inDuration, float inFadeIn, float inFadeOut, bool inUpperBody, bool inLowerBody)
        {
            _cutOffEndTime = Time.time + inDuration;
            _cutOffFadeIn = inFadeIn;
            _cutOffFadeOut = inFadeOut;
            _cutOffUpperBody = inUpperBody;
            _cutOffLowerBody = inLowerBody;
        }
    }

    public BodyPart _bodyPart;

    public BodyPart bodyPart { get { return _bodyPart ?? (_bodyPart = new BodyPart(this)); } }

    // The hand offset that a pose set goes back to none.
    public void IKOffsetReset()
    {
        m_currentRightHandOffset = Vector3.zero;
    }
}
