using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Sends values under a command id to every participant, where the handlers registered for
    /// that id receive them.
    /// </summary>
    public interface IGenericCommandDataService
    {
        void RegisterHandler<T>(string id, Action<T> handler);

        void RegisterHandler<T, T1>(string id, Action<T, T1> handler);

        void RegisterHandler<T, T1, T2, T3>(string id, Action<T, T1, T2, T3> handler);

        void SendData(string id, params object[] @params);
    }
}
