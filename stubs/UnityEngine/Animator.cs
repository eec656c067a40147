// Stand-in for UnityEngine.Animator (Unity engine): keeps the parameters set on it and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => m_floats[name] = value;
    }
}
