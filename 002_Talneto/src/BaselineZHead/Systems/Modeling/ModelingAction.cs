using UnityEngine;

namespace Talneto.BaselineZHead.Systems.Modeling
{
    /// <summary>
    /// What a button of a modelling menu does when clicked.
    /// </summary>
    public abstract class ModelingAction : MonoBehaviour
    {
        public abstract void OnClick();
    }
}
