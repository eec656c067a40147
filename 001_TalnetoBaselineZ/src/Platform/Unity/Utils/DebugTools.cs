/*
 * Sends messages to Unity's console at three levels and appends the place of call in brackets when
 * one is given. An exception is passed to the console as it is.
 */
using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// Logging helpers; a message may name the place it was written from.
    /// </summary>
    public static class DebugTools
    {
        public static void Log(string message, string place = null)
        {
            Debug.Log(Format(message, place));
        }

        public static void LogWarning(string message, string place = null)
        {
            Debug.LogWarning(Format(message, place));
        }

        public static void LogError(string message, string place = null)
        {
            Debug.LogError(Format(message, place));
        }

        public static void LogError(Exception exception)
        {
            Debug.LogException(exception);
        }

        /// <summary>
        /// A null or empty place leaves the message unchanged; otherwise "Saved" with place
        /// "Store.Save" becomes "Saved (Store.Save)".
        /// </summary>
        private static string Format(string message, string place)
        {
            return string.IsNullOrEmpty(place) ? message : $"{message} ({place})";
        }
    }
}
