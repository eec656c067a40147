/*
 * Builds the info panel's rows for the geology item its context menu targets, and sends them again
 * when the unit system changes. The rows are read from the menu's view model each time, so a
 * change in units produces a whole new list rather than edits to an earlier one. The unit service
 * arrives through injection, which is also where the unit-change subscription starts; OnDestroy
 * removes it.
 */
using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.Objects;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// The information a geology item's menu shows about its item: where it is and a well's total
    /// depth, shown again when the unit system changes.
    /// </summary>
    public class GeoModelItemInfo : MonoBehaviour, IContextMenuInfo
    {
        [SerializeField] private ContextMenuHead_GeoModelItem m_contextMenu;

        private IUnitSystemService m_unitSystemService;

        public event Action<List<IInformationItem>> InformationUpdated;

        [Inject]
        private void Construct(IUnitSystemService unitSystemService)
        {
            m_unitSystemService = unitSystemService;
            m_unitSystemService.UnitSystemChanged += OnUnitSystemChanged;
        }

        private void OnDestroy()
        {
            m_unitSystemService.UnitSystemChanged -= OnUnitSystemChanged;
        }

        public bool TryGetInformationItems(out List<IInformationItem> informationItems)
        {
            // The list is created before the type check, so a caller gets an empty list, not null,
            // even when false is returned.
            informationItems = new List<IInformationItem>();
            if (!(m_contextMenu.ViewModel is IItemViewModel viewModel))
            {
                return false;
            }

            // Unity's Y axis points up, so the horizontal position is x and z and depth is y
            // negated: a location y of -1200 gives a depth of 1200.
            var location = viewModel.Item.Location;
            informationItems.Add(new InformationItemUnitValue("X", location.x, JewelPropertyTemplate.Distance.Name));
            informationItems.Add(new InformationItemUnitValue("Y", location.z, JewelPropertyTemplate.Distance.Name));
            informationItems.Add(new InformationItemUnitValue("Depth", 0f - location.y, JewelPropertyTemplate.Depth.Name));
            // Total depth is the measured depth of the last station; a well bore with no stations
            // gets no such row.
            if (viewModel is WellBoreViewModel wellBore && wellBore.WellBore.Stations.Count > 0)
            {
                informationItems.Add(new InformationItemUnitValue("Total depth", wellBore.WellBore.Stations[^1].MD, JewelPropertyTemplate.Depth.Name));
            }

            return true;
        }

        private void OnUnitSystemChanged(object sender, UnitSystemEventArgs e)
        {
            // When the menu has no item view model, nothing is raised, so listeners keep their
            // last rows.
            if (TryGetInformationItems(out var informationItems))
            {
                InformationUpdated?.Invoke(informationItems);
            }
        }
    }
}
