using System;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// Names the view model that was added to or removed from the project.
    /// </summary>
    public class ViewModelEventArgs : EventArgs
    {
        public ViewModelEventArgs(IItemViewModel itemViewModel)
        {
            ItemViewModel = itemViewModel;
        }

        public IItemViewModel ItemViewModel { get; }
    }
}
