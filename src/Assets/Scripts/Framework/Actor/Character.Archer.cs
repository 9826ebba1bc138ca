using System;
using NodeCanvas.Framework;
using TalneRex.Data;
using UnityEngine;

// What an enemy carries and shoots, and the player it aims at.
public partial class Character
{
    // The behaviour-tree variable holding the bow animator's object.
    public const string enemyBowAnimatorObject = "EnemyBowAnimator";

    [Serializable]
    public struct EnemyAttachmentData
    {
        public string id;
        public ItemData data;
    }

    [Tooltip("The items the enemy carries, by attachment ID (its arrows...)")]
    public EnemyAttachmentData[] enemyAttachments = new EnemyAttachmentData[0];

    public GameObject GetBehaviourVariableObject(string inName)
    {
        return _blackboard != null ? _blackboard.GetVariableValue<GameObject>(inName) : null;
    }

    // The carried item of that attachment ID; none when the enemy carries none.
    public EnemyAttachmentData GetEnemyAttachmentData(string inID)
    {
        foreach (EnemyAttachmentData attachment in enemyAttachments)
        {
            if (attachment.id == inID)
                return attachment;
        }
        return default(EnemyAttachmentData);
    }

    // An item set in the behaviour-tree variable of the attachment ID takes the place of the carried one.
    public ItemData OverrideDataWithBlackboard(string inID, ItemData inData)
    {
        ItemData overrideData = _blackboard != null ? _blackboard.GetVariableValue<ItemData>(inID) : null;
        return overrideData ?? inData;
    }

    public Player TargetPlayer()
    {
        return Player.Instance;
    }
}
