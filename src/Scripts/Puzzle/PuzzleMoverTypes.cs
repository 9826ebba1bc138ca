using System;

namespace TalneRex.Puzzle
{
    // Which parts of a transform a puzzle mover tweens (and which ones a caller waits for).
    [Flags]
    public enum MoveType
    {
        None = 0,
        Position = 1,
        Rotation = 2,
        Scale = 4,
        PositionRotation = Position | Rotation,
        PositionScale = Position | Scale,
        RotationScale = Rotation | Scale,
        All = Position | Rotation | Scale
    }

    public enum TransformSpace
    {
        World,
        Local
    }

    // World: from where it is to the finish point; Reverse: back to the start point.
    public enum PositionDirection
    {
        World,
        Reverse
    }
}
