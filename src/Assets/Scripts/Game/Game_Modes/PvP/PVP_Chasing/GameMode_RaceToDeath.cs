using UnityEngine;

// The race-to-death mode: what every player's game runs when a player's weapon acts.
public class GameMode_RaceToDeath : MonoBehaviour
{
    public static GameMode_RaceToDeath _instance;

    [Tooltip("The burst of a molotov cocktail or a sticky bomb")]
    public PoolNames.PoolManagerObj molotovCocktailExplosion;

    public void Awake()
    {
        _instance = this;
    }

    public static class RPCBank
    {
        // A molotov cocktail (or a sticky bomb) bursts where it was, for every player.
        public static void HandleMolotovCocktailExplode(Vector3 inPosition, Quaternion inRotation, Actor inAttacker, bool inStickyBomb)
        {
            if (_instance == null)
                return;
            Transform explosion = _instance.molotovCocktailExplosion.Spawn(inPosition);
            if (explosion != null)
                explosion.rotation = inRotation;
        }
    }
}
