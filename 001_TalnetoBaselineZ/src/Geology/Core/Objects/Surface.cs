using System.Collections.Generic;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A surface of the geological model, shown as a triangle mesh; an interpreted one holds the
    /// points picked for it.
    /// </summary>
    public abstract class Surface : Item, ISurface
    {
        protected Surface(ItemId id) : base(id) { }

        public List<SurfacePick> Picks { get; set; } = new List<SurfacePick>();
    }
}
