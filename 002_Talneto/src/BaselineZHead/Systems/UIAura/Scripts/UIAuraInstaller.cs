/*
 * Binds each non-null scriptable object from the assigned list under its runtime type and all its
 * interfaces, each as one eagerly created instance. It then binds the context menu head service
 * the same way. A null Scriptables field makes InstallBindings throw.
 */
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZHead.Systems.ContextMenus;
using NaughtyAttributes;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts
{
    public class UIAuraInstaller : MonoInstaller
    {
        [ExpandableAttribute]
        public ApplicationScriptables Scriptables;
        
        private static bool m_sceneInstalled;

        public override void InstallBindings()
        {
            foreach (ScriptableObject scriptableObject in Scriptables.scriptableObjects.Where(s => s != null))
            {
                Container.BindInterfacesAndSelfTo(scriptableObject.GetType())
                    .FromInstance(scriptableObject)
                    .AsSingle().NonLazy();
            }
            
            Container.BindInterfacesAndSelfTo<ContextMenuHeadService>()
                .AsSingle().NonLazy();
        }
    }
}
