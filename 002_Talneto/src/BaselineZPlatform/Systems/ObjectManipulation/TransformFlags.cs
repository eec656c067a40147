using System;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// The ways an object may be manipulated; Rotation is another name for Rotate.
    /// </summary>
    [Flags]
    public enum TransformFlags
    {
        None = 0,
        Move = 1,
        Rotate = 2,
        Scale = 4,
        Rotation = Rotate
    }
}
