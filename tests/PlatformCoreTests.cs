/*
 * Unit tests for pieces of the platform core: service lookup across DI containers, a timed queue
 * that holds back items per key, disposables, type resolution by name, JSON settings for vectors,
 * ordered project load and close handlers, command serialization, and a task manager that shares
 * running tasks per key. Two private doubles, a service whose reset throws and a handler whose
 * close throws, check that one failure does not stop the rest. Most tests build their objects
 * directly; the command serialization test starts the app to get its service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.Utils;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.Utilities;
using UnityEngine;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class PlatformCoreTests
    {
        /// <summary>
        /// A service whose Reset throws, used to show that one failing reset does not stop the
        /// others.
        /// </summary>
        private class FailingService : IService
        {
            public void Reset() => throw new InvalidOperationException("reset failed");
        }

        [Fact]
        public void ServiceContainer_FindsServiceInLastContainerThatBindsIt_AndResetsThemAll()
        {
            var first = new DiContainer();
            var second = new DiContainer();
            first.BindInterfacesAndSelfTo<DebugService>().AsSingle();
            second.Bind<IService>().To<FailingService>().AsSingle();
            second.BindInterfacesAndSelfTo<DebugService>().AsSingle();
            var services = new ServiceContainer();
            services.AddContainer(first);
            services.AddContainer(second);

            // Both containers bind IDebugService, and the one added last is the one found.
            Assert.Same(second.Resolve<IDebugService>(), services.GetService<IDebugService>());
            // Neither container binds IToolService, which gives null rather than an exception.
            Assert.Null(services.GetService<IToolService>());
            var debug = first.Resolve<DebugService>();
            debug.Message = "set";
            // The second container's FailingService throws on reset, yet the call returns and the
            // first container's DebugService is reset, clearing Message.
            services.ResetServices();
            Assert.Equal(string.Empty, debug.Message);

            services.RemoveContainer(second);
            // Once the second container is removed, the lookup falls back to the first one's
            // instance.
            Assert.Same(debug, services.GetService<IDebugService>());
        }

        [Fact]
        public void GenericTimedQueue_HandlesFirstItemAtOnce_AndMergesTheRestPerKey()
        {
            var handled = new List<string>();
            // Items are keyed by the text before the first colon, so "a:1" and "a:2" share the key
            // "a".
            var queue = new GenericTimedQueue<string>(handled.Add, item => item.Split(':')[0]) { Interval = 0.5f };
            queue.AddItem("a:1");
            queue.AddItem("a:2");
            queue.AddItem("a:3");
            queue.AddItem("b:1");
            queue.AddItem(":empty key");
            // The first item of a key is handled at once; a:2 and a:3 wait, with a:3 replacing
            // a:2.
            Assert.Equal(new[] { "a:1", "b:1" }, handled);

            queue.Update();
            // An Update straight away handles nothing because the 0.5 interval has not passed.
            Assert.Equal(2, handled.Count);
            App.Frames(40);
            queue.Update();
            // After 40 frames the interval is over, so Update handles a:3, the one item still
            // waiting for a.
            Assert.Equal(new[] { "a:1", "b:1", "a:3" }, handled);

            // b had nothing pending, so its entry was dropped and the next b is handled at once.
            queue.AddItem("b:2");
            Assert.Equal("b:2", handled[3]);
        }

        [Fact]
        public void GenericTimedQueue_WithoutReplace_KeepsTheFirstPendingItem()
        {
            var handled = new List<string>();
            var queue = new GenericTimedQueue<string>(handled.Add, item => item.Split(':')[0]) { Interval = 0.1f };
            queue.AddItem("a:1");
            queue.AddItem("a:2");
            // Added with replace set to false, a:3 does not displace a:2, so a:2 is what the
            // update handles.
            queue.AddItem("a:3", false);
            App.Frames(10);
            queue.Update();
            Assert.Equal(new[] { "a:1", "a:2" }, handled);
        }

        [Fact]
        public void Disposables_RunEachActionOnce_InOrder()
        {
            var calls = new List<int>();
            var composite = new CompositeDisposable();
            var first = Disposable.FromAction(() => calls.Add(1)).DisposeWith(composite);
            Disposable.FromAction(() => calls.Add(2)).DisposeWith(composite);
            composite.Dispose();
            // Disposing the composite twice and then the first item again still runs each action
            // once.
            composite.Dispose();
            first.Dispose();

            Assert.Equal(new[] { 1, 2 }, calls);
            Assert.Throws<ArgumentNullException>(() => first.DisposeWith(null));
        }

        [Fact]
        public void TypeResolver_FindsTypesInLoadedAssemblies_WhateverAssemblyTheNameGives()
        {
            // The assembly part of the name is ignored: the type is found by full name in the
            // loaded assemblies, generic arguments included.
            Assert.Equal(typeof(DebugService), TypeResolver.Resolve("Talneto.BaselineZ.Platform.Unity.Services.Interfaces.DebugService, OtherAssembly"));
            Assert.Equal(typeof(List<int>), TypeResolver.Resolve("System.Collections.Generic.List`1[[System.Int32, System.Private.CoreLib]], Elsewhere"));
            Assert.Null(TypeResolver.Resolve("No.Such.Type"));
        }

        [Fact]
        public void JsonSettings_WriteVectorsWithUpperCaseKeys_AndReadMissingKeysAsZero()
        {
            var settings = BaselineZJsonSettings.CreateDefaultSettings();
            Assert.Equal("{\"X\":1.0,\"Y\":2.0,\"Z\":3.0}", JsonConvert.SerializeObject(new Vector3(1, 2, 3), settings));
            // Y and Z are missing from the JSON and read back as 0.
            Assert.Equal(new Vector3(4, 0, 0), JsonConvert.DeserializeObject<Vector3>("{\"X\":4}", settings));
        }

        private class Handler : Talneto.BaselineZ.Platform.Unity.Services.IProjectLoadHandler, Talneto.BaselineZ.Platform.Unity.Services.IProjectCloseHandler
        {
            private readonly List<string> m_calls;
            private readonly string m_name;

            public Handler(List<string> calls, string name, int index)
            {
                m_calls = calls;
                m_name = name;
                // One index orders a handler both for loading and for closing.
                ProjectLoadCallbackIndex = ProjectCloseCallbackIndex = index;
            }

            public int ProjectLoadCallbackIndex { get; }
            public int ProjectCloseCallbackIndex { get; }
            public void OnProjectLoad() => m_calls.Add("load " + m_name);
            public void OnProjectClose() => throw new InvalidOperationException("close failed");
        }

        [Fact]
        public void ProjectEvents_CallHandlersByIndex_AndGoOnPastAFailingOne()
        {
            var calls = new List<string>();
            var events = new Talneto.BaselineZ.Platform.Unity.Services.ProjectLoadAndCloseEventsService();
            var late = new Handler(calls, "late", 200);
            // late is passed twice and early once; early's index 1 is the lower.
            events.InitializeServices(new Talneto.BaselineZ.Platform.Unity.Services.IProjectHandler[] { late, new Handler(calls, "early", 1), late });
            events.ProjectLoaded();
            events.ProjectClosed();
            events.UnRegister(late);
            events.ProjectLoaded();
            // Loads run in index order and the duplicate late is called once. Every close throws,
            // yet ProjectClosed returns and the next load still runs; after UnRegister only early
            // is called.
            Assert.Equal(new[] { "load early", "load late", "load early" }, calls);
        }

        [Fact]
        public void CommandSerialization_RoundTripsRegisteredCommands_AndRefusesOthers()
        {
            App.Start();
            var serialization = App.Get<Talneto.BaselineZ.Platform.Core.CommandSystem.ICommandSerializationService>();
            // A registered DTO holding mixed values; the long 2L must come back as a long, since
            // Assert.Equal compares the boxed types.
            var text = serialization.Serialize(new Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos.DataValueCommandDto { Id = "cmd", Value = new object[] { "a", 2L } });
            var command = (Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos.DataValueCommandDto)serialization.Deserialize(text);
            Assert.Equal("cmd", command.Id);
            Assert.Equal(new object[] { "a", 2L }, command.Value);
            // A type the serializer has no registration for is refused with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => serialization.Serialize(new object()));
        }

        [Fact]
        public void TaskManager_SharesTheRunningTaskPerKey()
        {
            int calls = 0;
            var gate = new TaskCompletionSource<string>();
            // The factory counts its calls and returns one task that completes only when gate is
            // set.
            var manager = new TaskManager<string, string>(key => { calls++; return gate.Task; });
            var first = manager.GetResult("a");
            var second = manager.GetResult("a");
            gate.SetResult("done");

            Assert.Equal("done", first.Result);
            Assert.Equal("done", second.Result);
            // Both requests made while the task ran shared it, so the factory ran once; a request
            // after completion runs the factory again.
            Assert.Equal(1, calls);
            manager.GetResult("a").Wait();
            Assert.Equal(2, calls);
        }
    }
}
