/*
 * Lazily finds the first registered XRHandSubsystem, caches it and returns it, or returns null
 * while none exists; it also reports whether either hand is currently tracked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Hands;

namespace Talneto.BaselineZHead.Systems.HandTracking
{
    public static class HandTrackingSubsystemProvider
    {
        private static XRHandSubsystem m_handSubsystem;
        public static XRHandSubsystem HandSubsystem
        {
            get
            {
                // A null result is not cached, so the subsystem search repeats on every access
                // until one is found.
                if (m_handSubsystem == null)
                {
                    var subsystems = new List<XRHandSubsystem>();
                    SubsystemManager.GetSubsystems(subsystems);
                    if (subsystems.Count > 0)
                    {
                        // When several hand subsystems exist, only the first in the list is used.
                        m_handSubsystem = subsystems[0];
                    }
                }
                return m_handSubsystem;
            }
        }

        public static bool IsHandTrackingActive()
        {
            if (HandSubsystem == null)
            {
                return false;
            }

            return HandSubsystem.leftHand.isTracked || HandSubsystem.rightHand.isTracked;
        }

    }
}
