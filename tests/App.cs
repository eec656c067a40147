using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Services;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>Starts the app as the host does and runs frames.</summary>
    public static class App
    {
        public static DiContainer Start(bool ar = false, bool igloo = false) => Host.Program.Start(ar, igloo).Container;

        public static T Get<T>() => ServiceContainer.Instance.GetService<T>();

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Player.Frame();
        }

        /// <summary>Opens the North Field demo in the AR app, as a user does, and returns its root.</summary>
        public static UnityEngine.GameObject OpenNorthField()
        {
            Start(true);
            Run("click ARCanvas/ProjectList/Rows/North Field/Open", "call ARCanvas/ProjectDetail UIProjectDetailedView.OnClickViewInAR");
            return UnityEngine.GameObject.Find("Space3D/North Field");
        }

        /// <summary>Starts the HEAD app (with the PC Igloo scene's objects for igloo) on a new device, adds the test cloud's account with a PIN and so enters the room.</summary>
        public static void SignIn(bool igloo = false) => TestCloud.AddAccount(TestCloud.Url, "123456", igloo);

        /// <summary>Runs host commands, as a user types them.</summary>
        public static void Run(params string[] commands)
        {
            var host = new Host.Commands(System.IO.TextWriter.Null);
            foreach (var command in commands) host.Execute(command);
        }

        /// <summary>Lets frames pass until an active object is at the path, as a user waits for it to show.</summary>
        public static UnityEngine.GameObject Until(string path)
        {
            Player.RunUntil(() => UnityEngine.GameObject.Find(path) != null, 10f);
            return UnityEngine.GameObject.Find(path);
        }

        public static void Wait(Task task) => Player.RunUntil(() => task.IsCompleted, 10f);

        public static T Wait<T>(Task<T> task)
        {
            Player.RunUntil(() => task.IsCompleted, 10f);
            return task.Result;
        }
    }
}
