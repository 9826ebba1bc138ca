/*
 * Pairs a name with a Transform for the character's attachmentPoints array.
 */
using UnityEngine;

public partial class Character
{
    [System.Serializable]
    public class AttachmentPoint
    {
        public string name;
        public Transform transform;
    }
}
