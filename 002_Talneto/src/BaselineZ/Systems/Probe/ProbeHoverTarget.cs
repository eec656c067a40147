using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Project;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using UnityEngine;

namespace Talneto.BaselineZ.Systems.Probe
{
    /// <summary>
    /// An item the probe reads: the depth at the probe's position and, calculated once pinned, the
    /// distance from where the pointer's ray starts, both in project units shown in the unit system.
    /// </summary>
    public class ProbeHoverTarget : MonoBehaviour
    {
        private const string DepthKey = "Depth";
        private const string DistanceKey = "Distance";

        /// <summary>
        /// Raised when the values change, here when the unit system changes.
        /// </summary>
        public event Action HoverTargetUpdated;

        private IUnitSystemService m_unitSystemService;

        private static T Service<T>() => ServiceContainer.Instance.GetService<T>();

        private void OnEnable()
        {
            m_unitSystemService = Service<IUnitSystemService>();
            m_unitSystemService.UnitSystemChanged += OnUnitSystemChanged;
        }

        /// <summary>
        /// Unsubscribes from the instance subscribed to: at a sign-out the services are reset
        /// before this object goes.
        /// </summary>
        private void OnDisable()
        {
            m_unitSystemService.UnitSystemChanged -= OnUnitSystemChanged;
        }

        private void OnUnitSystemChanged(object sender, UnitSystemEventArgs e)
        {
            HoverTargetUpdated?.Invoke();
        }

        public string GetTooltipTitle()
        {
            return name;
        }

        public Dictionary<string, string> GetInfoFields_Instant()
        {
            var depth = -ProjectLocation(Service<IProbeService>().PointerProbePosition).y;
            return new Dictionary<string, string>
            {
                { DepthKey, Service<IUnitSystemService>().ToDisplayString(depth, JewelPropertyTemplate.Depth.Name) },
                { DistanceKey, Service<IDisplayStringSettings>().DisplayNames.PinToCalculate }
            };
        }

        /// <summary>
        /// The instant fields with the distance being calculated; onCalculated later gets the
        /// distance, on the main thread, unless the token is cancelled first.
        /// </summary>
        public Dictionary<string, string> GetInfoFields_LongCalculation(Action<Dictionary<string, string>> onCalculated, CancellationToken token)
        {
            var fields = GetInfoFields_Instant();
            fields[DistanceKey] = Service<IDisplayStringSettings>().DisplayNames.Calculating;
            var start = ProjectLocation(Service<IProbeService>().PointerStartPoint);
            var point = ProjectLocation(Service<IProbeService>().PointerProbePosition);
            var units = Service<IUnitSystemService>();
            Task.Run(() => Vector3.Distance(start, point), token).ContinueWith(
                distance => onCalculated(new Dictionary<string, string> { { DistanceKey, units.ToDisplayString(distance.Result, JewelPropertyTemplate.Distance.Name) } }),
                token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            return fields;
        }

        /// <summary>
        /// A world position in the coordinates of the project this item belongs to.
        /// </summary>
        private Vector3 ProjectLocation(Vector3 worldPosition)
        {
            var collection = GetComponentInParent<ProjectCollection>().transform;
            return Service<IScalingService>().ConvertToDomain(collection.InverseTransformPoint(worldPosition));
        }
    }
}
