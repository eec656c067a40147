namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    /// <summary>
    /// Concept modelling: drawing new items into the model.
    /// </summary>
    public interface IConceptModelingService
    {
    }
}
