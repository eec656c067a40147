using System.ComponentModel;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services.MovementService
{
    /// <summary>
    /// Moves objects through their IMover component.
    /// </summary>
    public interface IMovementService : IService, IDefaultable, INotifyPropertyChanged
    {
        /// <summary>
        /// Whether objects may be moved.
        /// </summary>
        bool ObjectMovement { get; set; }
    }
}
