namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// The part a user plays in the room's presentation.
    /// </summary>
    public enum PresentationRole
    {
        None,
        Individual,
        Presenter,
        Spectator,
        Editor,
        Presentation
    }
}
