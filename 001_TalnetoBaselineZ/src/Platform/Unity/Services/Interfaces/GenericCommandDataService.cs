/*
 * Routes generic data by string id. Local code registers delegates under an id. SendData wraps an
 * id and its arguments in a DataValueCommandDto and dispatches it on the command bus. OnGetData
 * looks up the handlers for a received DTO's id and invokes each one with the DTO's values. The
 * handler table is shared by registration, removal and dispatch, and a handler must take the same
 * parameter list as the values sent under its id.
 */
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Service that can send and get object data commands.
    /// </summary>
    public class GenericCommandDataService : IGenericCommandDataService
    {
        #region Private Members

        private ICommandBusWithSync m_commandBusWithSync;
        /// <summary>
        /// Maps an id to its handlers; because a HashSet is used, adding an equal delegate twice
        /// under one id keeps a single entry.
        /// </summary>
        private Dictionary<string, HashSet<Delegate>> Handlers = new Dictionary<string, HashSet<Delegate>>();
        #endregion

        #region Constructors

        /// <param name="commandBus">The command bus.</param>
        public GenericCommandDataService(ICommandBusWithSync commandBus)
        {
            m_commandBusWithSync = commandBus;
        }
        #endregion

        #region Public Methods

        public void RegisterHandler<T, T1, T2, T3>(string id, Action<T, T1, T2, T3> handler)
        {
            RegisterHandler(id, (Delegate)handler);
        }

        public void RegisterHandler<T, T1, T2>(string id, Action<T, T1, T2> handler)
        {
            RegisterHandler(id, (Delegate)handler);
        }

        public void RegisterHandler<T, T1>(string id, Action<T, T1> handler)
        {
            RegisterHandler(id, (Delegate)handler);
        }

        public void RegisterHandler<T>(string id, Action<T> handler)
        {
            RegisterHandler(id, (Delegate)handler);
        }

        /// <summary>
        /// The set for an id is created the first time that id is registered.
        /// </summary>
        public void RegisterHandler(string id, Delegate del)
        {
            if (!Handlers.ContainsKey(id))
            {
                Handlers.Add(id, new HashSet<Delegate>());
            }

            var hashSet = Handlers[id];
            hashSet.Add(del);
            Handlers[id] = hashSet;
        }

        public void RemoveHandler<T>(string id, Action<T> handler)
        {
            RemoveHandler(id, (Delegate)handler);
        }

        /// <summary>
        /// Unknown ids and handlers not in the set are ignored, and a set that becomes empty stays
        /// in the table.
        /// </summary>
        public void RemoveHandler(string id, Delegate handler)
        {
            if (!Handlers.TryGetValue(id, out var delegates)) return;

            if (delegates.Contains(handler))
            {
                delegates.Remove(handler);
            }

            Handlers[id] = delegates;
        }

        public void SendData(string id, params object[] @params)
        {
            m_commandBusWithSync.DispatchAsync(new DataValueCommandDto { Id = id, Value = @params });
        }

        public void OnGetData(DataValueCommandDto data)
        {
            // A missing DTO, or one without an id, is dropped without a log entry.
            if (data == null || data.Id == null)
            {
                return;
            }

            if (Handlers.TryGetValue(data.Id, out var delegates))
            {
                foreach (var handler in delegates)
                {


                    if (handler != null)
                    {
                        try
                        {
                            // The DTO's Value is used as the argument list. A count or type
                            // mismatch throws, and so does an exception raised inside the handler;
                            // either one is caught and logged, and the remaining handlers still
                            // run.
                            handler.DynamicInvoke(data.Value);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError($" Could not invoke data command -> check parameters: {e}");
                        }
                    }
                }
            }
        }
        #endregion
    }
}
