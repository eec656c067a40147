using System.Threading.Tasks;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.MenuPanels.General
{
    /// <summary>
    /// A page of a menu that shows and hides itself.
    /// </summary>
    public class Page : MonoBehaviour
    {
        public Task ShowPage()
        {
            gameObject.SetActive(true);
            return Task.CompletedTask;
        }

        public Task HidePage()
        {
            gameObject.SetActive(false);
            return Task.CompletedTask;
        }
    }
}
