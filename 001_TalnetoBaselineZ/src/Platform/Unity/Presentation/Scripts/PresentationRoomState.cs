using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts
{
    /// <summary>
    /// A step of a presentation: what the room shows at that step (each item's visibility and
    /// transform), its title and whether it opens a chapter. The index, number and completion are
    /// worked out while the presentation runs and are not stored.
    /// </summary>
    [Serializable]
    public class PresentationRoomState
    {
        public string StepTitle { get; set; }

        public bool IsChapter { get; set; }

        /// <summary>
        /// The step's image as base64 PNG, or null.
        /// </summary>
        public string Image { get; set; }

        public List<ItemState> Items { get; set; } = new List<ItemState>();

        [JsonIgnore]
        public int StepIndex { get; set; }

        /// <summary>
        /// "2" for the second chapter, "2.3" for the third step in it; steps before any chapter
        /// are numbered on their own.
        /// </summary>
        [JsonIgnore]
        public string StepNumber_MultilevelFormat { get; set; }

        [JsonIgnore]
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Takes what the room shows now: the state of each item under the room's root.
        /// </summary>
        public void Capture(Transform room)
        {
            Items.Clear();
            foreach (Transform item in room)
            {
                Items.Add(new ItemState
                {
                    Name = item.name,
                    Visible = item.gameObject.activeSelf,
                    Position = ToArray(item.localPosition),
                    Rotation = ToArray(item.localEulerAngles),
                    Scale = ToArray(item.localScale)
                });
            }
        }

        /// <summary>
        /// Shows the room as the step holds it; a transform the step does not hold stays as it is.
        /// </summary>
        public void Apply(Transform room)
        {
            foreach (var state in Items)
            {
                var item = room.Find(state.Name);
                if (item == null)
                {
                    continue;
                }

                item.gameObject.SetActive(state.Visible);
                if (state.Position != null) item.localPosition = ToVector(state.Position);
                if (state.Rotation != null) item.localEulerAngles = ToVector(state.Rotation);
                if (state.Scale != null) item.localScale = ToVector(state.Scale);
            }
        }

        private static float[] ToArray(Vector3 vector) => new[] { vector.x, vector.y, vector.z };

        private static Vector3 ToVector(float[] values) => new Vector3(values[0], values[1], values[2]);

        /// <summary>
        /// An item of the room, by the name of its game object.
        /// </summary>
        [Serializable]
        public class ItemState
        {
            public string Name { get; set; }

            public bool Visible { get; set; }

            public float[] Position { get; set; }

            public float[] Rotation { get; set; }

            public float[] Scale { get; set; }
        }
    }
}
