// What the stick of the controller drives at the moment.
public class ControllerManagerV2
{
    public enum JoystickMode
    {
        Default,
        TimeSlow
    }

    /// <summary>
    /// One shared instance, made when the type loads; joystickMode starts at Default.
    /// </summary>
    public static readonly ControllerManagerV2 instance = new ControllerManagerV2();

    public JoystickMode joystickMode;
}
