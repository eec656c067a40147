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
        /// <summary>
        /// The presenter, as the story editor names them.
        /// </summary>
        Editor = Presenter,

        /// <summary>
        /// The spectator, as the story editor names them.
        /// </summary>
        Presentation = Spectator
    }
}
