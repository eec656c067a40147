using System.Collections.Generic;

namespace Talneto.BaselineZ.Geology.Core.Objects.Interfaces
{
    /// <summary>
    /// A well path given by its stations, from the top down.
    /// </summary>
    public interface IWellBore
    {
        List<Station> Stations { get; }
    }
}
