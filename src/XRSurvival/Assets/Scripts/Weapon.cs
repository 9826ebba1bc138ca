using System;

// A weapon as stored on the one holding it: for a bow, the hand that holds it.
[Serializable]
public class Weapon
{
    [Serializable]
    public class Bow
    {
        public enum Hand { Left, Right }

        public Hand hand;
    }

    public Bow bow = new Bow();
}
