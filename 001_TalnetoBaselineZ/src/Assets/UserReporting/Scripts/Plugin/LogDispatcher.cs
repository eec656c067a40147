/*
 * Forwards every Unity log message to the registered listeners. Listeners are held through weak
 * references, so registering one does not keep it alive, and collected entries are dropped the
 * next time a message is dispatched.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.UserReporting.Scripts.Plugin
{
    public static class LogDispatcher
    {
        static List<System.WeakReference> listeners = new List<System.WeakReference>();
        static LogDispatcher()
        {
            // The threaded event can fire from any thread, so both dispatch and Register lock the
            // list.
            Application.logMessageReceivedThreaded += delegate (string logString, string stackTrace, LogType logType)
            {
                lock (listeners)
                {
                    int index = 0;
                    while (index < listeners.Count)
                    {
                        // If this weak reference still has a value.
                        var listener = listeners[index].Target as ILogListener;
                        if (listener != null)
                        {
                            listener.ReceiveLogMessage(logString, stackTrace, logType);
                            // The index moves on only past a live listener, because RemoveAt
                            // shifts later entries down; with [A, dead, B], A is called, the dead
                            // entry is removed, and B, now at index 1, is called next.
                            index++;
                        }
                        else
                        {
                            // Otherwise, remove it from the list.
                            listeners.RemoveAt(index);
                        }
                    }
                }
            };
        }

        public static void Register(ILogListener logListener)
        {
            lock (listeners)
            {
                // Duplicates are not checked, so registering the same listener twice delivers each
                // message to it twice.
                listeners.Add(new System.WeakReference(logListener));
            }
        }
    }
}
