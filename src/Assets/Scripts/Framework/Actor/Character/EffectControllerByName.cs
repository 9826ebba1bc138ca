/*
 * Pairs a name with an EffectController for the character's effectControllers array.
 */
using UnityEngine;

public partial class Character
{
    [System.Serializable]
    public class EffectControllerByName
    {
        public string name;
        public EffectController effectController;
    }
}
