/*
 * Tracks the client's Photon connection as a series of attempts: reaching the master server,
 * joining a lobby, joining or creating a room, rejoining the last room after a drop, leaving, and
 * disconnecting. The connect, reconnect, lobby, master, leave and disconnect operations first look
 * for an unfinished active attempt of the same type; if one exists, they wait for it and return
 * its Success. Otherwise they register a new PhotonConnectionAttempt as the single active attempt.
 * They then move it through states with SetAttemptState while polling PhotonNetwork every tick,
 * and close it with FinishAttempt, raising OnConnectionChange so listeners can follow progress.
 * The room name, options and lobby of the last join are kept so a reconnect can rejoin the same
 * room.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public class PhotonConnectionService : IPhotonConnectionService
    {
        public event Action OnBeforeRejoin;
        public event Action OnAfterRejoin;
        public event Action OnJoinedRoom;
        public event Action<PhotonConnectionAttempt> OnConnectionChange;
        public event Action OnInterrupt;
        public event Action OnLeaveRoom;

        /// <summary>
        /// The attempt currently being driven; it is null after ResetConnectionState runs.
        /// </summary>
        public PhotonConnectionAttempt ConnectionAttempt => m_activeAttempt;
        /// <summary>
        /// Unity game time in seconds of the most recent SetAttemptState call, whether or not the
        /// state changed.
        /// </summary>
        public float LastStateUpdateTime => m_lastUpdateTime;
        /// <summary>
        /// Reads the live network state, unlike m_inRoom, which records whether a join succeeded
        /// and no leave has started.
        /// </summary>
        public bool InPhotonRoom => PhotonNetwork.InRoom;

        private PhotonNetworkSettings m_networkSettings;
        private UnityThreadHelperService m_threadHelper;
        private ISignInService m_signInService;
        private PhotonConnectionAttempt m_activeAttempt;
        private IBaselineZCloudService m_baselineZCloudService;
        private IDeviceSettingsService m_deviceSettingsService;
        /// <summary>
        /// These three are written by JoinOrCreateRoom and replayed by DoReconnect. A reconnect
        /// needs m_inRoom, which is only set after a successful join, so they are filled before any
        /// rejoin uses them.
        /// </summary>
        private string m_lastRoomName;
        private RoomOptions m_lastRoomOptions;
        private TypedLobby m_lastLobby;
        private float m_lastUpdateTime;
        /// <summary>
        /// Set true only when JoinOrCreateRoom succeeds and false when LeaveRoomAsync starts. It
        /// gates StartNewReconnectAttempt and the retry loop in DoEnsureMasterServerConnected.
        /// </summary>
        private bool m_inRoom;
        /// <summary>
        /// Delay in milliseconds between polls in every wait loop, so 300 means about three checks
        /// per second.
        /// </summary>
        private int m_tickInterval = 300;
        /// <summary>
        /// While false, DoAwaitForNetwork and ValidateNetwork both fail, which ends every wait
        /// loop.
        /// </summary>
        private bool m_isRunning = true;

        /// <summary>
        /// Every attempt passed to SetNewActiveAttempt is appended here, finished ones included,
        /// giving a history of attempts.
        /// </summary>
        public List<PhotonConnectionAttempt> AllAttempts = new List<PhotonConnectionAttempt>();

        public PhotonConnectionService(PhotonNetworkSettings networkSettings, ISignInService signInService, IBaselineZCloudService baselineZCloudService, IDeviceSettingsService deviceSettingsService)
        {
            m_networkSettings = networkSettings;
            m_threadHelper = Singleton<UnityThreadHelperService>.Instance;
            m_signInService = signInService;
            m_baselineZCloudService = baselineZCloudService;
            m_deviceSettingsService = deviceSettingsService;
        }

        /// <summary>
        /// Callers treat false as "stop now". False comes back when a different attempt is active
        /// or when this attempt has been interrupted. OnConnectionChange is raised only when the
        /// state actually changes.
        /// </summary>
        private bool SetAttemptState(PhotonConnectionAttempt attempt, DescriptiveConnectionState state, string message = null, float timeOut = -1)
        {
            // When m_activeAttempt is null, as after ResetConnectionState, any attempt may be
            // updated.
            if (attempt != m_activeAttempt && m_activeAttempt != null)
            {
                Debug.LogError($" set state for an attempt that was note the active attempt: active done: {m_activeAttempt.IsFinished}");
                return false;
            }

            // Converts a relative timeout in seconds to an absolute Unity time. For example,
            // timeOut 5 at Time.time 120 sets the deadline to 125. The default of -1 leaves any
            // earlier deadline in place.
            if (timeOut > 0)
            {
                attempt.SetTimeout(timeOut + UnityEngine.Time.time);
            }

            // Overwritten on every call, so a call without a message clears the previous one.
            attempt.Message = message;

            // Captured before the assignment so that repeated updates to the same state raise no
            // event. For example, Fail on each retry still refreshes the message and
            // LastStateUpdateTime but fires no event.
            var sameState = attempt.State == state;
            m_lastUpdateTime = UnityEngine.Time.time;
            attempt.State = state;
            // The state and timestamp are already written for an interrupted attempt; only the
            // event is suppressed and false is returned.
            if (attempt.IsInterrupted)
            {
                return false;
            }

            if (!sameState)
            {
                OnConnectionChange?.Invoke(attempt);
            }

            return true;
        }

        /// <summary>
        /// Raises the event even when the state is unchanged, so listeners learn the attempt is
        /// finished. It always returns true.
        /// </summary>
        private bool FinishAttempt(PhotonConnectionAttempt attempt, bool success)
        {
            attempt.Finish(success);
            OnConnectionChange?.Invoke(attempt);
            return true;
        }

        /// <summary>
        /// Replaces the active attempt without interrupting the old one; an unfinished predecessor
        /// is only logged. From then on, SetAttemptState rejects the old attempt because it is no
        /// longer active.
        /// </summary>
        private PhotonConnectionAttempt SetNewActiveAttempt(PhotonConnectionAttempt attempt)
        {
            AllAttempts.Add(attempt);
            DebugTools.Log($"started new connection attempt: {attempt.State}");
            if (m_activeAttempt != null && !m_activeAttempt.IsFinished)
            {
                DebugTools.LogError(
                    $"started new attempt while old attempt was state: {m_activeAttempt.State} - interrupted {m_activeAttempt.IsInterrupted} - finished {m_activeAttempt.IsFinished}");
            }

            m_activeAttempt = attempt;
            OnConnectionChange?.Invoke(attempt);
            return attempt;
        }

        public bool InterruptActiveAttempt()
        {
            // The null-coalescing treats "no active attempt" as finished, so the method returns
            // false when there is nothing to interrupt.
            if (m_activeAttempt?.IsFinished ?? (true))
            {
                return false;
            }


            // The wait loops and SetAttemptState check attempt.IsInterrupted to abandon their
            // work. OnInterrupt fires only when an unfinished attempt existed.
            m_activeAttempt.Interrupt();
            OnInterrupt?.Invoke();
            return true;
        }

        /// <summary>
        /// Joins or creates the room and retries until the join succeeds or the attempt is stopped.
        /// A concurrent call waits on the attempt already running.
        /// </summary>
        public async Task<bool> StartJoinAttempt(string roomName, RoomOptions roomOptions, TypedLobby lobby, string[] users)
        {
            // If an unfinished Connect attempt is active, this waits for it through the thread
            // helper and returns its Success instead of starting a second join.
            PhotonConnectionAttempt attempt = await GetAlreadyInProgressAttempt(AttemptType.Connect);
            if (attempt != null)
            {
                return attempt.Success;
            }

            attempt = SetNewActiveAttempt(new PhotonConnectionAttempt(AttemptType.Connect, DescriptiveConnectionState.AttemptRoomConnection));

            var success = await JoinOrCreateRoom(attempt, roomName, roomOptions, lobby, users);
            // The final RoomJoined or Fail state is set before FinishAttempt, so the finish event
            // carries the outcome.
            SetAttemptState(attempt, success ? DescriptiveConnectionState.RoomJoined : DescriptiveConnectionState.Fail);
            FinishAttempt(attempt, success);

            return success;
        }

        public async Task<bool> ReconnectToLastKnownRoom()
        {
            // A zero delay makes the attempt's StartTime equal to the current time.
            return await StartNewReconnectAttempt(0);
        }

        public async Task<bool> ReconnectToLastKnownRoomWithCountdown()
        {
            // The settings countdown is added to the current time to form StartTime. For example,
            // countdown 10 at Time.time 50 gives StartTime 60.
            return await StartNewReconnectAttempt(m_networkSettings.AutoReconnectCountdown);
        }

        /// <summary>
        /// With the default delay of -1, StartTime is one second before the current time.
        /// </summary>
        public async Task<bool> StartNewReconnectAttempt(float delay = -1)
        {
            // Only a client that joined a room and has not started leaving can reconnect.
            // Otherwise this returns false without creating an attempt.
            if (!m_inRoom)
            {
                return false;
            }

            PhotonConnectionAttempt attempt = await GetAlreadyInProgressAttempt(AttemptType.Reconnect);
            if (attempt != null)
            {
                return attempt.Success;
            }

            // Unlike the other operations, a reconnect interrupts whatever attempt is running,
            // such as a join retry loop, before taking over as the active attempt.
            InterruptActiveAttempt();
            float startTime = UnityEngine.Time.time + delay;


            attempt = SetNewActiveAttempt(new PhotonConnectionAttempt(AttemptType.Reconnect, DescriptiveConnectionState.AttemptMasterConnection)
            {
                StartTime = startTime
            });

            // Refreshes sign-in, reconnects to the master server, then rejoins the remembered
            // room.
            var connect = await DoReconnect(attempt);
            SetAttemptState(attempt, connect ? DescriptiveConnectionState.RoomJoined : DescriptiveConnectionState.Fail);
            FinishAttempt(attempt, connect);
            return connect;
        }

        public async Task<bool> EnsureConnectedToLobby()
        {
            PhotonConnectionAttempt attempt = await GetAlreadyInProgressAttempt(AttemptType.EnsureLobbyConnection);
            if (attempt != null)
            {
                return attempt.Success;
            }

            // The attempt already starts in AttemptLobbyConnection, so this call returns false
            // only if the attempt was interrupted or displaced in between.
            attempt = SetNewActiveAttempt(new PhotonConnectionAttempt(AttemptType.EnsureLobbyConnection, DescriptiveConnectionState.AttemptLobbyConnection));
            if (!SetAttemptState(attempt, DescriptiveConnectionState.AttemptLobbyConnection))
            {
                return false;
            }

            // Returns true at once when the client is already in a lobby.
            var success = await ConnectToLobby(attempt);
            SetAttemptState(attempt, DescriptiveConnectionState.AttemptLobbyConnection);
            FinishAttempt(attempt, success);
            return success;
        }

        public async Task<bool> EnsureConnectedToMaster()
        {
            PhotonConnectionAttempt attempt = await GetAlreadyInProgressAttempt(AttemptType.EnsureConnection);
            if (attempt != null)
            {
                return attempt.Success;
            }

            attempt = SetNewActiveAttempt(new PhotonConnectionAttempt(AttemptType.EnsureConnection, DescriptiveConnectionState.AttemptMasterConnection));
            // Retries inside the call for as long as m_inRoom stays true.
            var success = await DoEnsureMasterServerConnected(attempt);
            SetAttemptState(attempt, DescriptiveConnectionState.AttemptMasterConnection);
            FinishAttempt(attempt, success);
            return success;
        }

        public async Task<bool> LeaveRoomAsync()
        {
            PhotonConnectionAttempt existAttempt =
                await GetAlreadyInProgressAttempt(AttemptType.LeaveRoom);
            if (existAttempt != null)
            {
                return existAttempt.Success;
            }

            PhotonConnectionAttempt attempt = SetNewActiveAttempt(new PhotonConnectionAttempt(AttemptType.LeaveRoom, DescriptiveConnectionState.AttemptLeaveRoom));

            // Cleared before leaving so that no reconnect starts during the leave and the
            // master-server retry loop stops retrying.
            m_inRoom = false;
            if (PhotonNetwork.InRoom)
            {
                //https://forum.photonengine.com/discussion/comment/36614#Comment_36614
                PhotonNetwork.LeaveRoom(false);
                DebugTools.Log("leave room called.");
            }
            else
            {
                DebugTools.Log(" Called leave room when not in a room.");
            }

            // For example, a timeout of 10 at Time.time 100 gives up at the first poll after
            // Time.time passes 110.
            float timeout = m_networkSettings.LeaveRoomTimeout;
            float endTime = UnityEngine.Time.time + timeout;
            while (PhotonNetwork.InRoom || PhotonNetwork.NetworkClientState == ClientState.Leaving)
            {
                DebugTools.Log("Still in room, leaving.");
                await Task.Delay(m_tickInterval);
                // The deadline is checked after the delay, so the loop always waits at least one
                // tick before giving up.
                if (endTime < UnityEngine.Time.time)
                {
                    DebugTools.LogError($" Leaving room could not be validated in set timeframe {timeout}");
                    // On timeout the attempt still reports RoomExited but finishes as a failure.
                    // ResetConnectionState is skipped, so the finished attempt stays active.
                    SetAttemptState(attempt, DescriptiveConnectionState.RoomExited);
                    FinishAttempt(attempt, false);
                    return false;
                }
            }

            // OnLeaveRoom is raised before the final state change and finish.
            OnLeaveRoom?.Invoke();
            SetAttemptState(attempt, DescriptiveConnectionState.RoomExited);
            FinishAttempt(attempt, true);
            // Clears offline mode and the active attempt. Because the attempt has just finished,
            // the InterruptActiveAttempt inside it does nothing.
            ResetConnectionState();
            DebugTools.Log("Leave room completed.");
            return true;
        }

        public async Task<bool> Disconnect()
        {
            PhotonConnectionAttempt existAttempt = await GetAlreadyInProgressAttempt(AttemptType.Disconnect);
            if (existAttempt != null)
            {
                return existAttempt.Success;
            }

            // The attempt starts in the Disconnected state, so the later SetAttemptState to
            // Disconnected raises no change event; FinishAttempt still does.
            PhotonConnectionAttempt attempt = SetNewActiveAttempt(new PhotonConnectionAttempt(AttemptType.Disconnect, DescriptiveConnectionState.Disconnected));

            // PhotonNetwork.Disconnect is called only when connected. Otherwise the method only
            // waits out any leave or disconnect already under way.
            if (PhotonNetwork.InRoom || PhotonNetwork.IsConnected)
            {
                PhotonNetwork.Disconnect();
                DebugTools.Log("Disconnected.");
            }

            // This loop has no deadline and waits as long as the client stays in a room or in a
            // Leaving or Disconnecting state.
            while (PhotonNetwork.InRoom || PhotonNetwork.NetworkClientState == ClientState.Leaving ||
                   PhotonNetwork.NetworkClientState == ClientState.Disconnecting)
            {
                DebugTools.Log("Disconnecting...");
                await Task.Delay(m_tickInterval);
            }

            OnLeaveRoom?.Invoke();
            SetAttemptState(attempt, DescriptiveConnectionState.Disconnected);
            FinishAttempt(attempt, true);
            ResetConnectionState();
            DebugTools.Log("Disconnect completed.");
            return true;
        }

        /// <summary>
        /// Returns null when not in a lobby, when the room list never arrives within
        /// PollRoomInfoTimeout, or when no room matches. Otherwise it returns the first room whose
        /// name contains projectId.
        /// </summary>
        public async Task<RoomInfo> GetRoomInfo(string projectId)
        {
            if (!PhotonNetwork.InLobby)
            {
                DebugTools.LogError($"Can only get lobby info while in lobby state! current {PhotonNetwork.NetworkClientState}");
                return null;
            }

            var start = UnityEngine.Time.time;
            float timeOut = m_networkSettings.PollRoomInfoTimeout;
            var room = PhotonRoom.room;
            while (room.lastRoomInfo == null)
            {
                // This is an elapsed-time check. For example, start 40 and timeout 5 break out
                // once Time.time passes 45.
                if (UnityEngine.Time.time - timeOut > start)
                {
                    DebugTools.LogError("Photon lobby info get timed out.");
                    break;
                }

                await Task.Delay(m_tickInterval);
            }

            if (room.lastRoomInfo == null)
            {
                return null;
            }

            foreach (RoomInfo roomInfo in room.lastRoomInfo)
            {
                // string.Contains is an ordinal, case-sensitive substring test, so projectId "12"
                // also matches a room named "room-123".
                if (roomInfo != null && roomInfo.Name.Contains(projectId))
                {
                    return roomInfo;
                }
            }

            return null;
        }

        public void OnPhotonDisconnected(string message)
        {
        }

        /// <summary>
        /// The arguments are saved before the first try, then WaitForRoomConnect is repeated every
        /// 5 seconds until it succeeds. The loop ends early when SetAttemptState returns false
        /// because the attempt was interrupted or replaced.
        /// </summary>
        private async Task<bool> JoinOrCreateRoom(PhotonConnectionAttempt attempt, string roomName, RoomOptions roomOptions, TypedLobby lobby,
            string[] users)
        {
            m_lastRoomName = roomName;
            m_lastRoomOptions = roomOptions;
            m_lastLobby = lobby;

            if (!SetAttemptState(attempt, DescriptiveConnectionState.AttemptRoomConnection))
            {
                return false;
            }


            while (!await WaitForRoomConnect(attempt, roomName, roomOptions, lobby, users))
            {
                // The 5-second deadline set on the Fail state matches the 5-second pause below.
                if (!SetAttemptState(attempt, DescriptiveConnectionState.Fail, timeOut: 5))
                {
                    return false;
                }

                // Waits 5 seconds, with the attempt's token, before the next join try.
                await TaskUtils.WaitTime(5, attempt.Token);
            }

            // This is the only place m_inRoom becomes true, which enables later reconnects.
            m_inRoom = true;
            return true;
        }


        /// <summary>
        /// Steps run in order: an existing lobby short-circuits, then the master server is ensured,
        /// then the lobby is joined. Each step is abandoned if SetAttemptState reports the attempt
        /// stopped.
        /// </summary>
        private async Task<bool> ConnectToLobby(PhotonConnectionAttempt attempt)
        {
            if (PhotonNetwork.InLobby)
            {
                return true;
            }

            if (!SetAttemptState(attempt, DescriptiveConnectionState.AttemptMasterConnection))
            {
                return false;
            }

            var connectedMaster = await DoEnsureMasterServerConnected(attempt);
            if (!connectedMaster)
            {
                return false;
            }

            if (!SetAttemptState(attempt, DescriptiveConnectionState.AttemptLobbyConnection))
            {
                return false;
            }


            var success = await WaitForLobbyConnect(attempt);
            if (!success)
            {
                DebugTools.LogError("Successfully joined masterserver, but not lobby...");
                return false;
            }

            return true;
        }

        /// <summary>
        /// PhotonNetwork.JoinOrCreateRoom returns false when the request cannot be sent. After
        /// sending, this polls InRoom each tick until it is true, the JoinRoomTimeout deadline
        /// passes, the attempt is interrupted, or the network check fails.
        /// </summary>
        private async Task<bool> WaitForRoomConnect(PhotonConnectionAttempt attempt, string roomName, RoomOptions roomOptions, TypedLobby lobby,
            string[] users)
        {
            if (!PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, lobby, users))
            {
                return false;
            }

            var endTime = UnityEngine.Time.time + m_networkSettings.JoinRoomTimeout;
            while (!PhotonNetwork.InRoom)
            {
                DebugTools.Log($"Connecting to master, offline:{PhotonNetwork.OfflineMode}, State: {PhotonNetwork.NetworkClientState}");
                if (attempt.IsInterrupted)
                {
                    return false;
                }


                if (!DoAwaitForNetwork(attempt, endTime))
                {
                    DebugTools.LogError("Failed room connection.");
                    return false;
                }

                DebugTools.Log($"Waiting for master server photon to be ready. State: {PhotonNetwork.NetworkClientState}");
                await Task.Delay(m_tickInterval);
            }

            bool success = PhotonNetwork.InRoom;
            if (success)
            {
                // Fires on every successful join, rejoins included, before DoReconnect raises
                // OnAfterRejoin.
                OnJoinedRoom?.Invoke();
                // A room with a different name is only logged; the join still counts as a success.
                if (PhotonNetwork.CurrentRoom?.Name != roomName)
                {
                    DebugTools
                        .LogError("joined room: " + PhotonNetwork.CurrentRoom?.Name + ", expected " + roomName);
                }
            }
            else
            {
                DebugTools.LogError("Failed to join room " + roomName);
            }

            return success;
        }

        /// <summary>
        /// Returns at once when already on the master server. It starts ConnectUsingSettings only
        /// when disconnected; in any other state it just waits, polling IsConnectedAndReady each
        /// tick until JoinMasterServerTimeout passes.
        /// </summary>
        private async Task<bool> TryConnectToMasterServer(PhotonConnectionAttempt attempt)
        {
            if (PhotonNetwork.NetworkClientState == ClientState.ConnectedToMasterServer)
            {
                return true;
            }

            if (!PhotonNetwork.IsConnected || PhotonNetwork.NetworkClientState == ClientState.Disconnected)
            {
                var connect = TryConnectMaster();
                if (!connect)
                {
                    DebugTools.LogError("Failed to connect with settings...");
                    return false;
                }
            }
            else
            {
                Debug.LogError($" not calling connect use settings in try connect to master... {PhotonNetwork.NetworkClientState} ");
            }

            float endTime = UnityEngine.Time.time + m_networkSettings.JoinMasterServerTimeout;
            while (!PhotonNetwork.IsConnectedAndReady)
            {
                if (attempt.IsInterrupted)
                {
                    return false;
                }

                DebugTools.Log($"Connecting to master, offline:{PhotonNetwork.OfflineMode}, State: {PhotonNetwork.NetworkClientState}");
                // Falling back to Disconnected ends this try early, so the caller's retry loop can
                // start a fresh connect.
                if (PhotonNetwork.NetworkClientState == ClientState.Disconnected)
                {
                    return false;
                }

                if (!DoAwaitForNetwork(attempt, endTime))
                {
                    DebugTools.LogError($"Photon connection failed : {PhotonNetwork.NetworkClientState}");

                    // Disconnecting a connection stuck at the name server lets the next try find
                    // the client disconnected and call ConnectUsingSettings again, rather than
                    // keep waiting on it.
                    if (PhotonNetwork.NetworkClientState == ClientState.ConnectingToNameServer)
                    {
                        PhotonNetwork.Disconnect();
                    }

                    return false;
                }

                DebugTools.Log($"Waiting for master server photon to be ready. State: {PhotonNetwork.NetworkClientState}");
                await Task.Delay(m_tickInterval);
            }

            DebugTools.Log($"MasterServer connection completed successfully. State: {PhotonNetwork.NetworkClientState}");
            return true;
        }

        /// <summary>
        /// The shared guard used in every wait loop. It returns false on shutdown, on interruption,
        /// when offline or without internet, or once Unity time passes endUnityTime. A null attempt
        /// does not count as interrupted.
        /// </summary>
        private bool DoAwaitForNetwork(PhotonConnectionAttempt attempt, float endUnityTime)
        {
            if (!m_isRunning || (attempt?.IsInterrupted == true || !ValidateNetwork() || UnityEngine.Time.time > endUnityTime))
            {
                return false;
            }

            return true;
        }

        private bool TryConnectMaster()
        {
            // Refuses to start a connection in offline mode or without internet reachability.
            if (!ValidateNetwork())
            {
                return false;
            }

            Debug.Log(" started new connect using settings! ");
            return PhotonNetwork.ConnectUsingSettings();
        }

        /// <summary>
        /// Deduplicates concurrent calls. Only the active attempt is compared, and only an
        /// unfinished attempt of the same type counts; attempts of other types do not block a new
        /// one.
        /// </summary>
        private async Task<PhotonConnectionAttempt> GetAlreadyInProgressAttempt(
            AttemptType type)
        {
            if (m_activeAttempt == null)
            {
                return null;
            }

            // Held in a local so the wait keeps watching this attempt even if m_activeAttempt is
            // replaced meanwhile.
            var attempt = m_activeAttempt;
            if (!attempt.IsFinished && attempt.Type == type)
            {
                await m_threadHelper.WaitUntilTrue(() => attempt.IsFinished, 20, 30f);
                return attempt;
            }

            return null;
        }

        /// <summary>
        /// Refreshes sign-in until it succeeds. Each failure sets Fail with the error, then
        /// ReconnectingServices with a JoinRoomTimeout deadline, then waits JoinRoomTimeout minus
        /// one second. For example, with 15, the 1-second pause plus the 14-second wait give 15
        /// seconds per round.
        /// </summary>
        private async Task<bool> DoEnsureLoginTokenSet(PhotonConnectionAttempt attempt)
        {
            var loggedIn = (succeed: false, error: string.Empty);
            if (!SetAttemptState(attempt, DescriptiveConnectionState.ReconnectingServices))
            {
                return false;
            }

            while (!loggedIn.succeed)
            {
                loggedIn = await EnsureUserTokensValid();
                DebugTools.Log($"relogging in: stop: {attempt.IsInterrupted} room: {m_inRoom}");
                await TaskUtils.WaitTime(1);
                if (!loggedIn.succeed && !SetAttemptState(attempt, DescriptiveConnectionState.Fail, loggedIn.error))
                {
                    return false;
                }

                if (loggedIn.succeed)
                {
                    break;
                }

                if (!SetAttemptState(attempt, DescriptiveConnectionState.ReconnectingServices, timeOut: m_networkSettings.JoinRoomTimeout))
                {
                    return false;
                }

                await TaskUtils.WaitTime(m_networkSettings.JoinRoomTimeout - 1, attempt.Token);
            }

            return loggedIn.succeed;
        }

        /// <summary>
        /// A device setting can force PhotonNetwork into offline mode before connecting.
        /// ValidateNetwork fails while OfflineMode is true.
        /// </summary>
        private async Task<bool> DoEnsureMasterServerConnected(PhotonConnectionAttempt attempt)
        {
            if (m_deviceSettingsService.Settings.ForcePhotonOfflineMode.Value)
            {
                PhotonNetwork.OfflineMode = true;
            }

            if (!SetAttemptState(attempt, DescriptiveConnectionState.AttemptMasterConnection))
            {
                return false;
            }

            // On each failure it waits 0.5 seconds, sets Fail with a hint when stuck on the name
            // server, waits 2 seconds, and returns to AttemptMasterConnection. It then waits
            // JoinRoomTimeout minus one second. For example, with 15, about 16.5 seconds pass
            // between tries.
            while (!await TryConnectToMasterServer(attempt))
            {
                await TaskUtils.WaitTime(0.5f);

                string message = null;
                if (PhotonNetwork.NetworkClientState == ClientState.ConnectingToNameServer)
                {
                    message = $" Trying to reach nameserver, this might take a long time ( 10+ min) ";
                }

                if (!SetAttemptState(attempt, DescriptiveConnectionState.Fail, message))
                {
                    return false;
                }

                if (attempt.IsInterrupted)
                {
                    return false;
                }

                await TaskUtils.WaitTime(2);
                if (!SetAttemptState(attempt, DescriptiveConnectionState.AttemptMasterConnection))
                {
                    return false;
                }

                // Only a client that joined a room keeps retrying; otherwise the method gives up
                // after the first failed try.
                if (!m_inRoom)
                {
                    return false;
                }

                await TaskUtils.WaitTime(m_networkSettings.JoinRoomTimeout - 1, attempt.Token);
            }

            return true;
        }


        /// <summary>
        /// Runs in order: sign-in refresh, ServicesReconnected, master server, then a rejoin with
        /// the remembered room arguments, with 0.5-second pauses between steps. OnBeforeRejoin
        /// fires right before the rejoin.
        /// </summary>
        private async Task<bool> DoReconnect(PhotonConnectionAttempt attempt, float time = -1)
        {
            if (!await DoEnsureLoginTokenSet(attempt))
            {
                DebugTools.LogError("failed to ensure user is logged in / tokens set.");
                return false;
            }

            if (!SetAttemptState(attempt, DescriptiveConnectionState.ServicesReconnected))
            {
                return false;
            }

            await TaskUtils.WaitTime(0.5f);

            if (attempt.IsInterrupted)
            {
                return false;
            }

            var connected = await DoEnsureMasterServerConnected(attempt);
            if (!connected)
            {
                DebugTools.LogError("failed to connect to master server.");
                return false;
            }

            await TaskUtils.WaitTime(0.5f);

            OnBeforeRejoin?.Invoke();
            // The rejoin passes an empty list of expected users.
            var joinRoom = await JoinOrCreateRoom(attempt, m_lastRoomName, m_lastRoomOptions, m_lastLobby, new string[0]);
            // OnAfterRejoin also fires when the join reported failure but the client is in a room
            // anyway. Its exceptions are caught and logged so the attempt can still be finished.
            if (joinRoom || PhotonNetwork.InRoom)
            {
                try
                {
                    OnAfterRejoin?.Invoke();
                }
                catch (Exception ex)
                {
                    DebugTools.LogError("ex: " + ex);
                }
            }

            // The result reflects the join call, not PhotonNetwork.InRoom.
            return joinRoom;
        }

        /// <summary>
        /// Reports success when no cloud server is connected; otherwise the result of the sign-in
        /// service's Reconnect decides. The returned error message is empty.
        /// </summary>
        private async Task<(bool succeed, string errorMsg)> EnsureUserTokensValid()
        {
            string errorMsg = string.Empty;
            SignInResult signIn = SignInResult.Success;
            {
                if (m_baselineZCloudService.ConnectedServer != null)
                {
                    signIn = await m_signInService.Reconnect(m_baselineZCloudService.ConnectedServer);
                }
            }

            return (signIn == SignInResult.Success, errorMsg);
        }

        private bool ValidateNetwork()
        {
            if (PhotonNetwork.OfflineMode || !m_isRunning)
            {
                DebugTools.LogError($"Offlinemode: {PhotonNetwork.OfflineMode}, exiting: {!m_isRunning} -> validation failed.");
                return false;
            }

            // internetReachability reports only whether some network is available, not whether the
            // Photon servers answer.
            if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
            {
                DebugTools.LogError("Internet reachability is not reachable. Validation failed.");
                return false;
            }


            return true;
        }

        /// <summary>
        /// Sends a lobby join, then polls InLobby each tick until it is true, the attempt finishes,
        /// or the JoinMasterServerTimeout deadline or network guard fails.
        /// </summary>
        private async Task<bool> WaitForLobbyConnect(PhotonConnectionAttempt attempt)
        {
            if (!ValidateNetwork())
            {
                return false;
            }

            if (!PhotonNetwork.JoinLobby())
            {
                return false;
            }

            var endTime = UnityEngine.Time.time + m_networkSettings.JoinMasterServerTimeout;
            while (!PhotonNetwork.InLobby)
            {
                if (attempt.IsFinished)
                {
                    return false;
                }

                DebugTools.Log($"Connecting to lobby, offline:{PhotonNetwork.OfflineMode}, State: {PhotonNetwork.NetworkClientState}");

                if (!DoAwaitForNetwork(attempt, endTime))
                {
                    DebugTools.LogError("Photon lobby connection failed.");
                    return false;
                }

                DebugTools.Log($"Waiting for lobby connect to be ready. State: {PhotonNetwork.NetworkClientState}");
                await Task.Delay(m_tickInterval);
            }

            return true;
        }


        /// <summary>
        /// Interrupts before clearing, so an unfinished attempt still triggers OnInterrupt. Once
        /// m_activeAttempt is null, SetAttemptState accepts any attempt and no call is treated as a
        /// duplicate.
        /// </summary>
        private void ResetConnectionState()
        {
            PhotonNetwork.OfflineMode = false;
            InterruptActiveAttempt();
            m_activeAttempt = null;
        }
    }
}
