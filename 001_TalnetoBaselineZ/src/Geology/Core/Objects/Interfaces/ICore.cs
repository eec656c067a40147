using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects.Interfaces
{
    /// <summary>
    /// A core of a well.
    /// </summary>
    public interface ICore
    {
        ItemId ItemId { get; }
    }
}
