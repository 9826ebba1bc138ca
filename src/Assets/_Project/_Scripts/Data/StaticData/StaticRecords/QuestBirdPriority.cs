namespace TalneRex.Data
{
    // How a quest has the bird (the phoenix) that carries the player swing its body: the pendulum kind, and per side
    // the animator bool and the z rotations it swings within.
    [System.Serializable]
    public class QuestBirdSettings
    {
        public string _CurrentPendulumTypeEnum;
        public string _AngleBasedLeftSideBodyBoolName;
        public float _AngleBasedLeftSideBodyZRotationMin;
        public float _AngleBasedLeftSideBodyZRotationMax;
        public string _AngleBasedRightSideBodyBoolName;
        public float _AngleBasedRightSideBodyZRotationMin;
        public float _AngleBasedRightSideBodyZRotationMax;
        public string _AngleBasedLowerBodyBoolName;
        public float _AngleBasedLowerBodyZRotationMin;
        public float _AngleBasedLowerBodyZRotationMax;
    }

    [System.Serializable]
    public class QuestBirdMusic
    {
        public QuestBirdSettings _QuestBirdSettings = new QuestBirdSettings();
    }

    // The bird settings a quest may set; while set they take over the bird.
    [System.Serializable]
    public class QuestBirdPriority
    {
        public QuestBirdMusic SRValue;

        public bool IsSet()
        {
            return SRValue != null;
        }
    }
}
