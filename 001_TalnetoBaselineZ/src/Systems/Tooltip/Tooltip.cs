namespace Talneto.BaselineZ.Systems.Tooltip
{
    /// <summary>
    /// The tooltip of a button: the text shown while the pointer is over it.
    /// </summary>
    public class Tooltip : TooltipOnObject
    {
    }
}
