using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Concept modelling: drawing new items into the model.
    /// </summary>
    public class ConceptModelingService : IConceptModelingService
    {
    }
}
