using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Application
{
    /// <summary>
    /// The configuration asset of the application; the sign-in screens are given it.
    /// </summary>
    public class ApplicationConfiguration : ScriptableObject
    {
    }
}
