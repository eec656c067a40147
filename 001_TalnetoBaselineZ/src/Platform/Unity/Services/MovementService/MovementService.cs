using System.ComponentModel;
using System.Runtime.CompilerServices;
using Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization;
using Talneto.BaselineZ.Geology.Unity.Serialization;
using Talneto.BaselineZ.Platform.Core.Attributes;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.Utils;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.MovementService
{
    /// <summary>
    /// Movement service.
    /// </summary>
    public class MovementService : IMovementService, ISerializationHandler
    {
        #region Private Members

        /// <summary>
        /// Set by the last Start call. Move and End return false while it is null.
        /// </summary>
        private IMover m_mover;

        private bool m_objectMovement;

        #endregion

        #region Constructors

        public MovementService()
        {
            // The field already defaults to false, so the setter's equality check means no
            // PropertyChanged fires here.
            ResetToDefaults();
        }

        #endregion

        #region Public Methods

        /// <inheritdoc cref="IMovementService.ObjectMovement"/>
        public bool ObjectMovement
        {
            get => m_objectMovement;
            set
            {
                // Returning early on equal values makes PropertyChanged fire only on a real
                // change.
                if (m_objectMovement == value)
                    return;
                m_objectMovement = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Resets the service to its default values.
        /// </summary>
        public void Reset()
        {
            ResetToDefaults();
        }

        /// <summary>
        /// Sets all the variables used by the
        /// Interface to its default
        /// (serializable) values.
        /// </summary>
        public void ResetToDefaults()
        {
            ObjectMovement = false;
        }


        /// <summary>
        /// The event fired when a property of the service is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts the movement of the object under the
        /// mouse position by notifying its
        /// <see cref="IMover"/> component.
        /// </summary>
        /// <returns>
        /// Whether an <see cref="IMover"/>
        /// component is found and the movement
        /// has started.
        /// </returns>
        public bool Start(Vector2 mousePosition)
        {
            // raycast to find the point under the mouse
            var screenPointToRay = Camera.main.ScreenPointToRay(mousePosition);
            Vector3 point;
            // A miss sets point to negative infinity, which the check below treats as nothing
            // under the mouse.
            if (Physics.Raycast(screenPointToRay, out RaycastHit hit))
            {
                point = hit.point;
            }
            else
            {
                point = Vector3.negativeInfinity;
            }

            // Is the game object under mouse
            var gameObject = hit.transform?.gameObject;
            // When the ray misses, hit.transform is null. Either condition ends the start with
            // false.
            if (gameObject == null || point.Equals(Vector3.negativeInfinity))
                return false;

            // if the object contains mover component
            // letting it know command to start moving has been fired
            m_mover = gameObject.GetComponent<IMover>();
            // m_mover is assigned before this check, so a failed lookup also drops any earlier
            // mover; later Move calls then return false.
            if (m_mover == null)
                return false;

            // The mover receives the hit point on the collider, not the screen position.
            m_mover.MoveStart(point);
            return true;
        }

        /// <summary>
        /// Starts the movement of the selected object
        /// by notifying its <see cref="IMover"/> component.
        /// </summary>
        /// <returns>
        /// Whether an <see cref="IMover"/>
        /// component is found and the movement
        /// has started.
        /// </returns>
        public bool Start(GameObject selectedObject, Vector3 worldPosition)
        {
            // if the object contains mover component
            // letting it know command to start moving has been fired
            m_mover = selectedObject.GetComponent<IMover>();
            // As above, a missing IMover clears any previous mover.
            if (m_mover == null)
                return false;

            m_mover.MoveStart(worldPosition);
            return true;
        }

        /// <summary>
        /// Updates the current <see cref="IMover"/> during the movement process.
        /// </summary>
        /// <returns>
        /// Whether a movement is in progress.
        /// </returns>
        public bool Move(Vector2 mousePosition)
        {
            if (m_mover == null)
                return false;
            // Passes the screen position on; the mover turns it into a world point.
            m_mover.Move(mousePosition);
            return true;
        }

        /// <summary>
        /// Updates the current <see cref="IMover"/> during the movement process.
        /// </summary>
        /// <returns>
        /// Whether a movement is in progress.
        /// </returns>
        public bool Move(Vector3 worldPosition)
        {
            if (m_mover == null)
                return false;
            m_mover.Move(worldPosition);
            return true;
        }

        /// <summary>
        /// Declares that the movement of the
        /// current <see cref="IMover"/> is done.
        /// </summary>
        /// <returns>
        /// Whether a movement was in progress.
        /// </returns>
        public bool End(Vector2 position)
        {
            // This overload keeps m_mover set, so later Move calls still reach it. Only the
            // world-position End releases it.
            if (m_mover == null)
                return false;
            m_mover.MoveEnd(position);
            return true;
        }

        /// <summary>
        /// Declares that the movement of the
        /// current <see cref="IMover"/> is done
        /// and releases it.
        /// </summary>
        /// <returns>
        /// Whether a movement was in progress.
        /// </returns>
        public bool End(Vector3 worldPosition)
        {
            if (m_mover == null)
                return false;
            m_mover.MoveEnd(worldPosition);
            // Released here, so Move and End return false until the next Start.
            m_mover = null;
            return true;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Notifies a property has changed on an object from 
        ///  within the method in which you are changing the state.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property that has been changed.
        /// </param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the calling member's name, e.g. "ObjectMovement" when
            // called from that setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Serialization

        public System.Type GetDtoType()
        {
            return typeof(MovementServiceDto);
        }

        public string ProvideID()
        {
            // Fixed key under which this service's state is serialized.
            return "MovementService";
        }

        public IDto Convert(IDto dto)
        {
            // Writes into the DTO it is given; a DTO of another type throws InvalidCastException.
            var movementServiceDto = (MovementServiceDto)dto;

            movementServiceDto.ObjectMovement = ObjectMovement;

            return movementServiceDto;
        }

        public void ConvertBack(object dto)
        {
            var movementServiceDto = (MovementServiceDto)dto;

            // Restores through the property, so listeners get PropertyChanged when the value
            // differs.
            ObjectMovement = movementServiceDto.ObjectMovement;
        }

        #endregion
    }
}
