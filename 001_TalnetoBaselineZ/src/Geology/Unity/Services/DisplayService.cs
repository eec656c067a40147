using System.ComponentModel;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Display options of the geological model.
    /// </summary>
    public class DisplayService : IDisplayService
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string RoomName { get; private set; }

        /// <summary>
        /// Sets the option of that name and tells the listeners.
        /// </summary>
        public void SetValue(string propertyName, object value)
        {
            GetType().GetProperty(propertyName).SetValue(this, value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
