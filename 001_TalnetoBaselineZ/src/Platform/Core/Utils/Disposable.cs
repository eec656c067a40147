/*
 * Wraps an Action as an IDisposable that runs it on the first Dispose only.
 */
using System;

namespace Talneto.BaselineZ.Platform.Core.Utils
{
    public class Disposable
    {
        public static IDisposable FromAction(Action action)
        {
            return new ActionDisposable(action);
        }


        private class ActionDisposable : IDisposable
        {
           

            private Action m_action;
            private bool   m_disposed;

            public ActionDisposable(Action action)
            {
                m_action = action;
            }

            public void Dispose()
            {
                if (m_disposed)
                {
                    return;
                }
                
                // The flag is set before the action runs, so a Dispose reached from inside the
                // action returns early; clearing the field afterwards drops the reference to the
                // action.
                m_disposed = true;
                m_action();
                m_action = null;
            }
        }
    }
}
