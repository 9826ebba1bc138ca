using System.Collections.Generic;
using UnityEngine;

namespace TalneRex
{
    // An object the player can hook. Whether it is hooked is kept by id, across scenes and saves.
    public class Hookable : MonoBehaviour
    {
        public static readonly Dictionary<string, bool> _hooked = new Dictionary<string, bool>();

        public string id;

        public static void SetHooked(string inId, bool inHooked)
        {
            _hooked[inId] = inHooked;
        }
    }
}
