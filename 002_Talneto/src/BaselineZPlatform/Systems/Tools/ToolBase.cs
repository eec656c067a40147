using System.Collections.Generic;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.Tools
{
    /// <summary>
    /// A tool that the user switches on and off; every awake tool is listed in Tools.
    /// </summary>
    public abstract class ToolBase : MonoBehaviour
    {
        public static readonly List<ToolBase> Tools = new List<ToolBase>();

        protected virtual void Awake()
        {
            Tools.Add(this);
        }

        protected virtual void OnDestroy()
        {
            Tools.Remove(this);
        }
    }
}
