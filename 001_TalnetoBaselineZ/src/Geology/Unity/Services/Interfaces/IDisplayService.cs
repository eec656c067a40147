using System.ComponentModel;

namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    /// <summary>
    /// Display options of the geological model; a set value raises PropertyChanged with its name.
    /// </summary>
    public interface IDisplayService : INotifyPropertyChanged
    {
        /// <summary>
        /// The WorldName of the world the room shows.
        /// </summary>
        string RoomName { get; }

        void SetValue(string propertyName, object value);
    }
}
