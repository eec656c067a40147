// Stand-in for UnityEngine.AsyncOperation (Unity engine): done once the stand-in player has finished
// the work, raising completed.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_completed;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else m_completed += value;
            }
            remove => m_completed -= value;
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            m_completed?.Invoke(this);
        }
    }
}
