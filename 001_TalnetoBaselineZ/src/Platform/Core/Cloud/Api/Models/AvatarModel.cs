using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// An account's avatar: its code (what the avatar is made from, empty for none) and the colour of
    /// its clothing. Fields, so that it travels in the player's network data.
    /// </summary>
    [Serializable]
    public class AvatarModel
    {
        public string Id;
        public string Name;
        public string AvatarCode;
        public ColorModel ClothingColor;

        /// <summary>
        /// An avatar without a clothing colour gets a random one.
        /// </summary>
        public void CheckBodyRandomColor()
        {
            if (ClothingColor == null)
            {
                var random = new Random();
                ClothingColor = new ColorModel { R = (float)random.NextDouble(), G = (float)random.NextDouble(), B = (float)random.NextDouble() };
            }
        }
    }
}
