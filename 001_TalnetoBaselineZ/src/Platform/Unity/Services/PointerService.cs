/*
 * Relays pointer input and pointer-graphic requests to subscribers through events. Its only state
 * is PrimaryPointer. Each method just raises its event, and does nothing when no one subscribes.
 * RequestPointerChange turns a graphic template into a PointerInfo, and CancelPointerChange
 * signals that the requested graphic is withdrawn.
 */
using System;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public class PointerService : IPointerService
    {
        public IBaselineZInteractor PrimaryPointer { get; set; }

        public event Action<IBaselineZInteractor> OnPointerClicked;
        public event Action<IBaselineZInteractor> OnPointerDown;
        public event Action<IBaselineZInteractor> OnPointerUp;
        public event Action<PointerInfo> PointerGraphicChangeRequested;
        public event Action PointerGraphicCancelled;

        public void PointerClicked(IBaselineZInteractor eventData)
        { 
            OnPointerClicked?.Invoke(eventData);
        }

        public void PointerDown(IBaselineZInteractor eventData)
        {
            OnPointerDown?.Invoke(eventData);
        }

        public void PointerUp(IBaselineZInteractor eventData)
        {
            OnPointerUp?.Invoke(eventData);
        }

        /// <summary>
        /// pointerGraphicTemplate must not be null. A non-null customSprite replaces the template's
        /// sprite. isObjectApplicableFunc may stay null, and then the PointerInfo carries no test.
        /// </summary>
        public void RequestPointerChange(Talneto.BaselineZPlatform.Systems.Pointers.PointerVisual.PointerGraphicTemplate pointerGraphicTemplate, Sprite customSprite = null, Func<Talneto.BaselineZ.Platform.Unity.Selection.HitEventData, bool> isObjectApplicableFunc = null)
        {
            PointerInfo pointerInfo = new PointerInfo()
            {
                Text = pointerGraphicTemplate.Text,
                Image = customSprite != default ? customSprite : pointerGraphicTemplate.Sprite,
                Preview = pointerGraphicTemplate.GameObject,
                IsObjectApplicableFunc = isObjectApplicableFunc
            };

            PointerGraphicChangeRequested?.Invoke(pointerInfo);
        }

        public void CancelPointerChange()
        { 
            PointerGraphicCancelled?.Invoke();
        }
    }
}
