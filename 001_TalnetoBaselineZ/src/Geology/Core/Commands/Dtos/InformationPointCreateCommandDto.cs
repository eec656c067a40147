using System;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Core.Commands.Dtos
{
    /// <summary>
    /// Creates an information point on an owner item, for every participant.
    /// </summary>
    [Serializable]
    public class InformationPointCreateCommandDto
    {
        public string ItemId { get; set; }

        public string OwnerItemId { get; set; }

        public Vector3 LocalPosition { get; set; }

        public float Md { get; set; }

        public bool IsUserGenerated { get; set; }
    }
}
