namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// The selectable of an item's object, which shows the item's view model.
    /// </summary>
    public class ViewModelSelectable : Selectable
    {
    }
}
