using System;
using Talneto.BaselineZ.Platform.Core.Utils;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// A service whose state is saved with the project: Convert fills its data object and
    /// ConvertBack restores from one.
    /// </summary>
    public interface ISerializationHandler : IIDProvider
    {
        Type GetDtoType();

        IDto Convert(IDto dto);

        void ConvertBack(object dto);
    }
}
