// The per-spline movement record that rides along in a blackboard spline list (see AssignSplines).
public class MovementPositionData
{
}
