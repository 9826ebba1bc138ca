namespace TalneRex.Manager
{
    public partial class TimeDilation
    {
        // The fixed step at normal speed (Unity's default), scaled along with the time scale.
        public float _time = 0.02f;
    }
}
