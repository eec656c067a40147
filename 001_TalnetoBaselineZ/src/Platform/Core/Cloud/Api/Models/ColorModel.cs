using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// A colour of the cloud's data, red, green and blue from 0 to 1.
    /// </summary>
    [Serializable]
    public class ColorModel
    {
        public float R;
        public float G;
        public float B;

        public Color ToColor()
        {
            return new Color(R, G, B);
        }
    }
}
