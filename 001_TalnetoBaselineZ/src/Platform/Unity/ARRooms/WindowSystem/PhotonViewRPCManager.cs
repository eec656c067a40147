using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    /// <summary>
    /// Sends keyed values to the other players, at most one RPC per key every 200 ms, and gives
    /// late joiners the stored values through ConnectedAndReady.
    /// </summary>
    public class PhotonViewRPCManager : MonoBehaviourPunCallbacks
    {
        private PhotonView m_photonView;

        /// <summary> This dictionary contains the potential values that can be updated in the PhotonViewRPCManager. </summary>
        public IReadOnlyDictionary<string, object> ValuesToSerialize { get { return m_updatedValues; } }

        public Action<string, object> OnValueRetrieved;

        private int m_maxRPCsPerSecond = 5;

        /// <summary> This dictionary contains the potential values that can be updated in the PhotonViewRPCManager. </summary>
        private Dictionary<string, object> m_updatedValues = new Dictionary<string, object>();

        /// <summary> this dictionary contains the methods that are currently in a busy state. </summary>
        private Dictionary<string, bool> m_busyRPCs = new Dictionary<string, bool>();

        /// <summary> this dictionary contains the last value given for each method, which its pending RPC sends. </summary>
        private Dictionary<string, object> m_rpcValues = new Dictionary<string, object>();

        public void Awake()
        {
            m_photonView = GetComponent<PhotonView>();

            if (TryGetComponent<SendValuePlaceholder>(out var placeholder))
            {
                // The placeholder carries a SendValue RPC of its own and is removed so it cannot
                // clash with this component's SendValue.
                Destroy(placeholder);
            }
        }

        public void Start()
        {

            if (PhotonNetwork.IsMasterClient == false)
            {
                // Non-master clients ask the master to send them every stored value.
                m_photonView.RPC(nameof(ConnectedAndReady), RpcTarget.MasterClient, PhotonNetwork.LocalPlayer.UserId);
            }
        }

        /// <summary> When you want to change a value in the PhotonViewRPCManager, you can use this method to update the value. </summary>
        /// <param name="methodName">the to change method name.</param>
        /// <param name="value">the value that will be set in the seleced method.</param>
        public async void SendValueRPC(string methodName, object value, bool serialize)
        {
            // A call made during a pending delay starts no send of its own; the pending send
            // carries its value, the last one given.
            m_rpcValues[methodName] = value;
            if (!m_busyRPCs.ContainsKey(methodName))
            {
                m_busyRPCs.Add(methodName, false);
            }

            if (serialize)
            {
                // The value is applied locally first, and only the RPC to the others is delayed.
                SendValue(methodName, value);
            }
            else
            {
                SendValueNonSerialized(methodName, value);
            }

            await SendRPC(methodName, value, serialize);
        }

        private async Task SendRPC(string methodName, object value, bool serialize)
        {
            if (m_busyRPCs.TryGetValue(methodName, out var busy))
            {
                if (busy)
                    return;

                m_busyRPCs[methodName] = true;

                // Delay for each RPC so there is no spam for the same methodName
                await Task.Delay(1000 / m_maxRPCsPerSecond);

                var rpcMethodName = serialize ? nameof(SendValue) : nameof(SendValueNonSerialized);
                m_photonView.RPC(rpcMethodName, RpcTarget.Others, methodName, m_rpcValues[methodName]);

                m_busyRPCs[methodName] = false;
            }

        }

        [PunRPC]
        private void SendValue(string methodName, object value)
        {
            OnValueRetrieved?.Invoke(methodName, value);

            if (m_updatedValues.ContainsKey(methodName))
            {
                m_updatedValues[methodName] = value;
            }
            else
            {
                m_updatedValues.Add(methodName, value);
            }
        }



        [PunRPC]
        private void SendValueNonSerialized(string methodName, object value)
        {
            OnValueRetrieved?.Invoke(methodName, value);
        }


        [PunRPC]
        private void ConnectedAndReady(string userID)
        {
            // First throws if the player has already left the room.
            var player = PhotonNetwork.PlayerList.First(x => x.UserId == userID);

            foreach (var valueToSend in m_updatedValues)
            {
                m_photonView.RPC(nameof(SendValue), player, valueToSend.Key, valueToSend.Value);
            }
        }
    }
}
