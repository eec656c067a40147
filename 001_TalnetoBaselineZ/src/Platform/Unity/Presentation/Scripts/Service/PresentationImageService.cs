/*
 * Decodes a step's base64 PNG text into a texture on first request and caches it per step, so
 * later calls return the same texture, or the cached null when decoding failed.
 */
using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// Reads a step's image from the PNG it holds, once per step.
    /// </summary>
    public class PresentationImageService : IPresentationImageService
    {
        private readonly Dictionary<PresentationRoomState, Texture2D> m_images = new Dictionary<PresentationRoomState, Texture2D>();

        public Texture2D GetStepImage(PresentationRoomState roomState)
        {
            // Steps with no image text return null and are not cached.
            if (roomState == null || string.IsNullOrEmpty(roomState.Image))
            {
                return null;
            }

            if (!m_images.TryGetValue(roomState, out var texture))
            {
                // LoadImage replaces the 2x2 placeholder size with the decoded image's own size.
                texture = new Texture2D(2, 2) { name = roomState.StepTitle };
                // Text that is not valid base64 makes FromBase64String throw out of this call
                // before anything is cached.
                m_images[roomState] = texture = texture.LoadImage(Convert.FromBase64String(roomState.Image)) ? texture : null;
            }

            return texture;
        }
    }
}
