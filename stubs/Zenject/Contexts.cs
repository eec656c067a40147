// Stand-in for Zenject (Extenject): MonoInstaller and the contexts that run installers, the scene
// context that injects its scene before any script there wakes, and a project-wide parent container.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>An installer on a GameObject; its context sets <see cref="Container"/> before calling InstallBindings.</summary>
    public class MonoInstaller : MonoBehaviour, IInstaller
    {
        [field: NonSerialized]
        protected DiContainer Container { get; private set; }

        internal void SetContainer(DiContainer container) => Container = container;

        public virtual void InstallBindings()
        {
        }
    }

    /// <summary>
    /// Owns a container: makes it, injects and runs the installers, injects the objects the context
    /// covers, then makes the NonLazy instances and initializes the IInitializable ones. When the
    /// context is destroyed, the disposables bound in it are disposed.
    /// </summary>
    public abstract class Context : MonoBehaviour
    {
        /// <summary>The installers to run, in order (the host fills this, as the inspector would).</summary>
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        [NonSerialized] private DiContainer m_container;
        [NonSerialized] private bool m_started;
        [NonSerialized] private bool m_hasInstalled;

        public DiContainer Container => m_container;

        public bool HasInstalled => m_hasInstalled;

        /// <summary>Raised once everything is installed, injected and initialized.</summary>
        public event Action PostInstall;

        /// <summary>Installs the context now, unless it has already started to (a failed install is not retried).</summary>
        public void Run()
        {
            if (m_started) return;
            m_started = true;
            var injectables = FindInjectables().Where(b => !(b is Context) && !(b is MonoInstaller)).ToList();
            m_container = CreateContainer();
            var installers = Installers.Where(i => i != null).ToList();
            foreach (var installer in installers)
            {
                installer.SetContainer(m_container);
                m_container.Inject(installer);
            }
            foreach (var installer in installers) installer.InstallBindings();
            foreach (var behaviour in injectables)
            {
                if (behaviour != null && !DiContainer.IsInjected(behaviour)) m_container.Inject(behaviour);
            }
            m_container.ResolveRoots();
            m_hasInstalled = true;
            PostInstall?.Invoke();
        }

        protected abstract DiContainer CreateContainer();

        /// <summary>The scripts this context injects once it has installed (found before installing, as Zenject does).</summary>
        protected abstract IEnumerable<MonoBehaviour> FindInjectables();

        private void OnDestroy() => m_container?.DisposeBindings();
    }

    /// <summary>
    /// The context of one scene. Its Awake runs before every other script of the scene: it installs,
    /// then injects every script of the scene that nothing has injected yet, before their Awake.
    /// Its parent is <see cref="ParentSceneContext"/> and/or <see cref="ParentContainer"/> when the host
    /// sets them (as Zenject's parent contract names would), else the ProjectContext if there is one.
    /// </summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        /// <summary>A context (of another scene, say) whose container this one's falls back to; it is run first if needed.</summary>
        public SceneContext ParentSceneContext { get; set; }

        /// <summary>A container this one's falls back to.</summary>
        [field: NonSerialized]
        public DiContainer ParentContainer { get; set; }

        private void Awake() => Run();

        protected override DiContainer CreateContainer()
        {
            var parents = new List<DiContainer>();
            if (ParentSceneContext != null)
            {
                ParentSceneContext.Run();
                parents.Add(ParentSceneContext.Container);
            }
            if (ParentContainer != null) parents.Add(ParentContainer);
            if (parents.Count == 0 && ProjectContext.HasInstance)
            {
                ProjectContext.Instance.Run();
                parents.Add(ProjectContext.Instance.Container);
            }
            return new DiContainer(parents);
        }

        protected override IEnumerable<MonoBehaviour> FindInjectables()
            => gameObject.scene.GetRootGameObjects().SelectMany(DiContainer.Behaviours);
    }

    /// <summary>
    /// The application-wide container that every SceneContext without an explicit parent uses as its
    /// parent, once the host has made it through <see cref="Instance"/> and bound into its
    /// <see cref="Container"/>. It is a plain object rather than a DontDestroyOnLoad GameObject, so
    /// scene loads cannot destroy it.
    /// </summary>
    public sealed class ProjectContext
    {
        private static ProjectContext s_instance;

        private ProjectContext()
        {
        }

        public static bool HasInstance => s_instance != null;

        public static ProjectContext Instance => s_instance ?? (s_instance = new ProjectContext());

        public DiContainer Container { get; } = new DiContainer();

        public bool HasInstalled { get; private set; }

        /// <summary>Makes its NonLazy instances and initializes it, once; the first scene context that uses it calls this.</summary>
        public void Run()
        {
            if (HasInstalled) return;
            HasInstalled = true;
            Container.ResolveRoots();
        }

        /// <summary>Forgets the project context, so that later scene contexts have no parent (for a fresh start).</summary>
        public static void Reset() => s_instance = null;
    }

    /// <summary>
    /// Injects its GameObject, made at run time (by a network spawn, say), with the container of the
    /// scene it is in, when it wakes; being its object's first component, before the others wake.
    /// </summary>
    public class ZenAutoInjecter : MonoBehaviour
    {
        private void Awake()
        {
            var contexts = FindObjectsOfType<SceneContext>();
            var context = contexts.FirstOrDefault(c => c.gameObject.scene == gameObject.scene) ?? contexts.FirstOrDefault();
            context?.Container.InjectGameObject(gameObject);
        }
    }
}
