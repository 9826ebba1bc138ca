// The energy released by hits: the last burst and when it came.
public class EnergyController
{
    public static readonly EnergyController Instance = new EnergyController();

    public float _lastExplosion;
    public float _lastExplosionTime = -1f;
    public event System.Action<float> onExplosion;

    public void Explosion(float inAmount)
    {
        _lastExplosion = inAmount;
        _lastExplosionTime = UnityEngine.Time.time;
        onExplosion?.Invoke(inAmount);
    }
}
