using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Photon.Pun;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// Keeps the handlers whose state is part of the shared room's session; that state is kept as JSON
    /// in the room's properties, under each handler's id.
    /// </summary>
    public class SessionService : SerializationHandlerRegistry, ISessionService
    {
        public void InitializeServices(IEnumerable<ISerializationHandler> handlers)
        {
            Add(handlers);
        }

        public void InitializeServices(IEnumerable<IPhotonSerializationHandler> handlers)
        {
            Add(handlers);
        }

        /// <summary>
        /// Outside a room there is no session to write to.
        /// </summary>
        public void WriteServiceDto(ISerializationHandler handler)
        {
            if (!PhotonNetwork.InRoom)
            {
                return;
            }

            var dto = handler.Convert((IDto)Activator.CreateInstance(handler.GetDtoType()));
            PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { [handler.ProvideID()] = JsonConvert.SerializeObject(dto) });
        }
    }
}
