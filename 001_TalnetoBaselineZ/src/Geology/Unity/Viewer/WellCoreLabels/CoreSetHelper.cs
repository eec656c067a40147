/*
 * Reports a core set's visibility to the well-core label collision service. Init looks up the
 * service, reports the current ActiveSelf state at once, and then follows the view model's
 * PropertyChanged. Each later change is passed on as CoreSetActivated or CoreSetDeactivated for
 * the set's Item.
 */
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using UnityEngine;
using System.ComponentModel;
using Talneto.BaselineZ.Geology.Unity.Services;
using Talneto.BaselineZ.Platform.Core.Services;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.WellCoreLabels
{
    public class CoreSetHelper : MonoBehaviour
    {
        IWellCoreLabelCollisionService m_wellCoreLabelService;
        CoreSetViewModel m_coreSetViewModel;

        public void Init(CoreSetViewModel coreSetViewModel)
        {
            m_wellCoreLabelService = ServiceContainer.Instance.GetService<IWellCoreLabelCollisionService>();
            m_coreSetViewModel = coreSetViewModel;
            // A synthetic "ActiveSelf" event pushes the current state before subscribing, so the
            // service also learns about a set that starts active.
            OnPropertyChanged(null, new PropertyChangedEventArgs("ActiveSelf"));
            m_coreSetViewModel.PropertyChanged += OnPropertyChanged;
        }

        void OnDestroy()
        {
            m_coreSetViewModel.PropertyChanged -= OnPropertyChanged;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property are ignored.
            if (e.PropertyName == "ActiveSelf")
            {
                if (m_coreSetViewModel.ActiveSelf)
                {
                    m_wellCoreLabelService.CoreSetActivated(m_coreSetViewModel.Item);
                }
                else
                {
                    m_wellCoreLabelService.CoreSetDeactivated(m_coreSetViewModel.Item);
                }
            }
        }
    }
}
