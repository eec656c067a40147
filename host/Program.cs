// The start of the program: does what the Unity player does for the geology app. It runs the
// [RuntimeInitializeOnLoadMethod] methods, builds the first scene of the HEAD app (or, with the
// argument AR, of the AR app; with Igloo, the HEAD app with the PC Igloo scene's objects), runs
// frames, and reads the user's commands from standard input.
using System;
using System.Linq;
using System.Reflection;
using Talneto.BaselineZ.Platform.Unity.Application;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Zenject;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var ar = args.Any(a => a.Equals("AR", StringComparison.OrdinalIgnoreCase));
            Start(ar, args.Any(a => a.Equals("Igloo", StringComparison.OrdinalIgnoreCase)));
            return new Commands(Console.Out).Run(Console.In);
        }

        /// <summary>
        /// Starts the app as the player would: the start-up methods, the first scene (with the PC
        /// Igloo scene's objects for igloo), one frame.
        /// </summary>
        public static SceneContext Start(bool ar, bool igloo = false)
        {
            Player.Attach();
            Scenes.Register(ar, igloo);
            RunInitializers(RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
                RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad);
            Console.WriteLine($"Build numbers: iOS {ApplicationConstants.IosBuildNumber}, Android {ApplicationConstants.AndroidBuildNumber}");
            SceneManager.LoadScene(ar ? Scenes.ARScene : Scenes.HEADScene);
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
            Player.Frame();

            var context = UnityEngine.Object.FindObjectOfType<SceneContext>();
            var services = context.Container.Instances.Select(i => i.GetType().Name).Distinct().OrderBy(n => n);
            Console.WriteLine($"Services created: {string.Join(", ", services)}");
            Console.WriteLine($"Scene: {SceneManager.GetActiveScene().name}");
            return context;
        }

        private static void RunInitializers(params RuntimeInitializeLoadType[] stages)
        {
            var methods = typeof(ApplicationConstants).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (method: m, attribute: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(m => m.attribute != null)
                .ToList();
            foreach (var stage in stages)
            {
                foreach (var (method, _) in methods.Where(m => m.attribute.loadType == stage))
                {
                    method.Invoke(null, null);
                }
            }
        }
    }
}
