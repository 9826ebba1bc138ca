using UnityEngine;

// What a tethered pull steers on the player: the motor, the animator layers, the lock-on target and the stamina it burns.
public partial class PlayerController
{
    public class ConsumableAttributes
    {
        public PlayerController _owner;

        public void DepleteStat(float inAmount)
        {
            Player player = _owner.GetComponent<Player>();
            if (player != null)
                player.CurrentStamina = Mathf.Max(0f, player.CurrentStamina - inAmount);
        }
    }

    public CharacterMotor cMotor = new CharacterMotor();
    public string DefaultLayerName = "Base Layer";
    public string AxeLayerName = "Axe Layer";
    public Transform lockOnTarget;
    public ConsumableAttributes _consumableAttributes;

    public ConsumableAttributes consumableAttributes
    {
        get { return _consumableAttributes ?? (_consumableAttributes = new ConsumableAttributes { _owner = this }); }
    }
}
