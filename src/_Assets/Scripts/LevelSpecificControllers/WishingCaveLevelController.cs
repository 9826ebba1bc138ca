using System;
using System.Collections.Generic;
using UnityEngine;

namespace LevelSpecificControllers
{
    // The forms the player has taken in the wishing cave, and word of each one as it is taken.
    public class WishingCaveLevelController : MonoBehaviour
    {
        public enum wishingCaveFormTypes
        {
            Lepord,
            BabyYeti
        }

        public class FormEvents
        {
            public Action Leopard;
            public Action BabyYeti;
        }

        public List<wishingCaveFormTypes> _forms = new List<wishingCaveFormTypes>();
        public FormEvents WishingCaveForms = new FormEvents();

        public bool HasForm(wishingCaveFormTypes inForm)
        {
            return _forms.Contains(inForm);
        }
    }
}
