using Talneto.BaselineZ.Geology.Unity.Viewer.Label;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Keeps shared buttons in step between users, by their names.
    /// </summary>
    public interface IButtonService
    {
        void AddToButtonCollection(SquareButtonARHololensHelper button);

        void RemoveButtonFromCollection(SquareButtonARHololensHelper button);

        /// <summary>
        /// Sends a button's new state to every user, this one included.
        /// </summary>
        void SendbuttonState(string name, bool state);
    }
}
