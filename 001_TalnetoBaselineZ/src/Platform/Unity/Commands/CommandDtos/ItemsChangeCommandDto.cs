using System;
using System.Collections.Generic;
using System.Linq;

namespace Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos
{
    /// <summary>
    /// A step that changes project items, for every participant: each change gives an item's state
    /// before and after as JSON (null: the item is not there). Undo and redo send the step again,
    /// reversed or not, so every participant's command stack moves with it.
    /// </summary>
    [Serializable]
    public class ItemsChangeCommandDto
    {
        public enum StackStep
        {
            Do,
            Undo,
            Redo
        }

        [Serializable]
        public class Change
        {
            public string ItemId { get; set; }

            public string Type { get; set; }

            public string Before { get; set; }

            public string After { get; set; }
        }

        public StackStep Step { get; set; }

        public List<Change> Changes { get; set; } = new List<Change>();

        /// <summary>
        /// The same step sent as an undo (reversed) or a redo.
        /// </summary>
        public ItemsChangeCommandDto For(StackStep step)
        {
            var changes = step == StackStep.Undo
                ? Changes.AsEnumerable().Reverse().Select(c => new Change { ItemId = c.ItemId, Type = c.Type, Before = c.After, After = c.Before })
                : Changes;
            return new ItemsChangeCommandDto { Step = step, Changes = changes.ToList() };
        }
    }
}
