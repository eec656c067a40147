/*
 * A context-menu toggle that shows or hides one kind of grid mesh on a 3D grid view model. When a
 * target is set, it takes the view model and mesh type from the context menu. It maps the mesh
 * type to one Show… property, both by name and by value, through two matching switches. A click
 * writes the negated value through ViewModelPropertyController. The view model's PropertyChanged
 * event keeps the toggle in sync, and the toggle is on when the mesh is hidden.
 */
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using System;
using System.ComponentModel;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
  public class Grid3DSliceVisibilityToggle : ContextMenuToggleBase<ContextMenuHead_Grid3D>
  {
    public Grid3DViewModel GridViewModel { get; private set; }
    public GridMeshType MeshType { get; private set; }
    
    protected override void OnDestroy()
    {
      base.OnDestroy();
      
      // A toggle destroyed before any target was set has no view model to detach from.
      if (GridViewModel != null)
      {
        GridViewModel.PropertyChanged -= OnPropertyChanged;
      }
    }
    
    protected override void OnClicked()
    {
      // The property is written by name, so PropertyChanged fires for it and OnPropertyChanged
      // re-reads the new value.
      ViewModelPropertyController.SetValue(GridViewModel, GetPropertyName(), !GetVisibility());
    }

    protected override void OnTargetSet(Selectable selectable)
    {
      GridViewModel = m_contextMenu.GridViewModel;
      GridViewModel.PropertyChanged += OnPropertyChanged;
      MeshType = m_contextMenu.MeshType;
      // The toggle shows the negated visibility, so it is on while the mesh is hidden.
      SetToggle(!GetVisibility());
    }
    
    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == GetPropertyName())
      {
        SetToggle(!GetVisibility());
      }
    }

    /// <summary>
    /// This switch and the one in GetVisibility must list the same mesh types. Any other type
    /// throws NotImplementedException. For example, GridMeshType.K maps to "ShowK" here and to
    /// ShowK's value there.
    /// </summary>
    private string GetPropertyName()
    {
      return MeshType switch
      {
        GridMeshType.Full => nameof(Grid3DViewModel.ShowFull),
        GridMeshType.I => nameof(Grid3DViewModel.ShowI),
        GridMeshType.J => nameof(Grid3DViewModel.ShowJ),
        GridMeshType.K => nameof(Grid3DViewModel.ShowK),
        GridMeshType.IFence => nameof(Grid3DViewModel.ShowIFence),
        GridMeshType.JFence => nameof(Grid3DViewModel.ShowJFence),
        GridMeshType.Faults => nameof(Grid3DViewModel.ShowFaults),
        _ => throw new NotImplementedException(),
      };
    }

    private bool GetVisibility()
    {
      return MeshType switch
      {
        GridMeshType.Full => GridViewModel.ShowFull,
        GridMeshType.I => GridViewModel.ShowI,
        GridMeshType.J => GridViewModel.ShowJ,
        GridMeshType.K => GridViewModel.ShowK,
        GridMeshType.IFence => GridViewModel.ShowIFence,
        GridMeshType.JFence => GridViewModel.ShowJFence,
        GridMeshType.Faults => GridViewModel.ShowFaults,
        _ => throw new NotImplementedException(),
      };
    }
  }
}
