/*
 * Inspector asset holding one ContextMenuHead prefab per menu kind; ContextMenuHeadService picks
 * from these fields by ContextMenuType.
 */
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus 
{
    public class ContextMenuHeadPrefabs : ScriptableObject
    { 
        public ContextMenuHead ImageMenuPrefab;
        public ContextMenuHead VideoMenuPrefab;
        public ContextMenuHead PDFMenuPrefab;
        public ContextMenuHead Model3DMenuPrefab;
        public ContextMenuHead CoreMenuPrefab;
        public ContextMenuHead GeoModelBasicPrefab;
        public ContextMenuHead Grid3DPrefab;
    }
}
