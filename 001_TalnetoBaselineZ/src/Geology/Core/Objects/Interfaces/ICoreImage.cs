namespace Talneto.BaselineZ.Geology.Core.Objects.Interfaces
{
    /// <summary>
    /// A photograph of a core: how it was taken (Format, e.g. a whole core), under which light
    /// (CoreType), of which core (ItemId) and its file.
    /// </summary>
    public interface ICoreImage
    {
        string Format { get; }

        string CoreType { get; }

        string ItemId { get; }

        string File { get; }
    }
}
