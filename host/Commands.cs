// The user's commands, one a line: frames, wait, click, type, key, focus, show, call, open, window, the
// settings panel's input and colocation, the device commands (move, hover, gesture, point, pick, hold,
// release, pose, hand, grab, runtime, mouse, scroll, say, teleport), another player in the room
// (remote) and quit. Each runs what the user's action would run, then lets a frame pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Meta.WitAi.Dictation;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.HEAD.Systems.ControllerInput;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Room;
using Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.Settings;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using UnityEngine.XR.Hands;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.OpenXR;
using Zenject;
using UnityEngine.StandIn;

namespace Host
{
    public class Commands
    {
        private static readonly Dictionary<Handedness, SimulatedDevice> s_controllers = new Dictionary<Handedness, SimulatedDevice>();
        private static GameObject s_hovered;
        private static GameObject s_remoteUser;
        private static IProjectService s_explorerProjects;

        /// <summary>What a command takes, said when it is given too few arguments, a word for a number or a name it doesn't know.</summary>
        private static readonly string[] s_usages =
        {
            "frames N", "wait S", "key K[+K…]", "call PATH Component.Method [args]", "move X Y Z [YAW [PITCH]]", "gesture left|right NAME on|off", "point left|right [PATH]",
            "teleport X Y Z", "input N", "pose left|right X Y Z [YAW [PITCH]]", "hand left|right on|off", "grab left|right PATH",
            "mouse PATH | DX DY", "scroll N", "remote join NAME | move X Y Z [YAW] | leave"
        };

        private readonly TextWriter m_out;

        public Commands(TextWriter output)
        {
            m_out = output;
        }

        /// <summary>Reads commands until quit or the end of the input; returns the exit code.</summary>
        public int Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                m_out.WriteLine($"> {line}");
                if (line == "quit" || Application.QuitRequested) break;
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    var wrong = e is FormatException || e is IndexOutOfRangeException || e is ArgumentException && e.Source == "System.Private.CoreLib";
                    var usage = wrong ? s_usages.FirstOrDefault(u => u.StartsWith(line.Split(' ')[0] + " ")) : null;
                    m_out.WriteLine($"Error: {(usage != null ? "usage: " + usage : (e is TargetInvocationException t ? t.InnerException : e).Message)}");
                }
                if (Application.QuitRequested) break;
            }
            return 0;
        }

        public void Execute(string line)
        {
            var parts = line.Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "frames":
                    for (int i = int.Parse(rest); i > 0; i--) Player.Frame();
                    break;
                case "wait":
                    var end = Time.time + float.Parse(rest, CultureInfo.InvariantCulture);
                    while (Time.time < end) Player.Frame();
                    break;
                case "click":
                    Click(Find(rest));
                    Player.Frame();
                    break;
                case "type":
                    var typed = rest.Split(' ', 2);
                    Type(Find(typed[0]), typed.Length > 1 ? typed[1] : string.Empty);
                    Player.Frame();
                    break;
                case "key":
                    foreach (var key in rest.Split('+')) Input.Press(Enum.Parse<KeyCode>(key, true));
                    Player.Frame();
                    Player.Frame();
                    break;
                case "focus":
                    Player.SetFocus(rest == "on");
                    Player.Frame();
                    break;
                case "show":
                    Screen.Show(m_out, rest.Length == 0 ? null : Find(rest));
                    break;
                case "call":
                    Call(rest);
                    Player.Frame();
                    break;
                case "open":
                    Open(rest);
                    Player.Frame();
                    break;
                case "move":
                    var values = Numbers(rest);
                    Camera.main.transform.localPosition = new Vector3(values[0], values[1], values[2]);
                    if (values.Length > 3) Camera.main.transform.localEulerAngles = new Vector3(values.Length > 4 ? values[4] : 0f, values[3], 0f);
                    Player.Frame();
                    break;
                case "hover":
                    var pointer = new PointerEventData(EventSystem.current);
                    if (s_hovered != null) ExecuteEvents.ExecuteHierarchy(s_hovered, pointer, ExecuteEvents.pointerExitHandler);
                    s_hovered = rest.Length == 0 ? null : Find(rest);
                    if (s_hovered != null) ExecuteEvents.ExecuteHierarchy(s_hovered, pointer, ExecuteEvents.pointerEnterHandler);
                    Player.Frame();
                    break;
                case "gesture":
                    Gesture(rest.Split(' '));
                    Player.Frame();
                    break;
                case "point":
                    Point(rest.Split(' ', 2));
                    Player.Frame();
                    break;
                case "hold":
                case "release":
                    var held = rest.Split(' ');
                    if (Enum.TryParse<KeyCode>(rest, true, out var heldKey))
                    {
                        if (parts[0] == "hold") Input.Hold(heldKey);
                        else Input.Release(heldKey);
                    }
                    else if (held.Length == 2 && Enum.TryParse<Handedness>(held[0], true, out var side))
                    {
                        var button = typeof(CommonUsages).GetField(held[1] + "Button") ?? throw new ArgumentException($"usage: {parts[0]} left|right primary|secondary|menu|grip|trigger");
                        var usage = (InputFeatureUsage<bool>)button.GetValue(null);
                        Controller(side).Set(usage, parts[0] == "hold");
                    }
                    else if (parts[0] == "hold") Press(Find(rest), ExecuteEvents.pointerDownHandler);
                    else Press(Find(rest), ExecuteEvents.pointerUpHandler);
                    Player.Frame();
                    break;
                case "say":
                    DictationService.Hear(rest);
                    Player.Frame();
                    break;
                case "teleport":
                    var to = Numbers(rest);
                    UnityEngine.Object.FindObjectOfType<TeleportationProvider>().QueueTeleportRequest(new TeleportRequest { destinationPosition = new Vector3(to[0], to[1], to[2]) });
                    Player.Frame();
                    break;
                case "input":
                    Service<IDeviceSettingsService>().Settings.ControllerTypeSetting.Value = int.Parse(rest);
                    Player.Frame();
                    break;
                case "colocation":
                    Service<IDeviceSettingsService>().Settings.ColocationActive.Value = rest == "on";
                    Player.Frame();
                    break;
                case "pose":
                    Pose(rest.Split(' '));
                    Player.Frame();
                    break;
                case "hand":
                    var hand = rest.Split(' ');
                    TrackHand(Enum.Parse<Handedness>(hand[0], true), hand[1] == "on");
                    Player.Frame();
                    break;
                case "grab":
                    Grab(rest.Split(' ', 2));
                    Player.Frame();
                    break;
                case "runtime":
                    OpenXRRuntime.SetRuntime(rest);
                    break;
                case "mouse":
                    var moved = rest.Split(' ');
                    Input.mousePosition = moved.Length == 2 && float.TryParse(moved[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var dx)
                        ? Input.mousePosition + new Vector3(dx, float.Parse(moved[1], CultureInfo.InvariantCulture), 0f)
                        : Camera.main.WorldToScreenPoint(Find(rest).transform.position);
                    Player.Frame();
                    break;
                case "scroll":
                    Input.Scroll(float.Parse(rest, CultureInfo.InvariantCulture));
                    Player.Frame();
                    break;
                case "remote":
                    Remote(rest.Split(' ', 2));
                    Player.Frame();
                    break;
                case "pick":
                    Pick(rest.Split(' '));
                    Player.Frame();
                    break;
                case "window":
                    Window(rest);
                    Player.Frame();
                    break;
                default:
                    throw new ArgumentException($"Unknown command '{parts[0]}'");
            }
        }

        private static float[] Numbers(string rest) => rest.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();

        public static GameObject Find(string path)
        {
            return GameObject.Find(path) ?? throw new ArgumentException($"No active object at '{path}'");
        }

        private static T Service<T>() => UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();

        /// <summary>
        /// Opens the project of that name from the project list, as the room's project explorer does,
        /// and joins its room (the lobby's room named with the project's id, else a new one); closing
        /// the project leaves the room.
        /// </summary>
        private static void Open(string name)
        {
            if (!SceneManager.GetSceneByName(ApplicationConstants.RoomScene).isLoaded) throw new ArgumentException("The project explorer is in the room: sign in first");
            var project = Service<ProjectListService>().GetProjects().FirstOrDefault(p => p.Name == name) ?? throw new ArgumentException($"No project '{name}'");
            var connection = Service<PhotonConnectionService>();
            var projects = Service<IProjectService>();
            if (s_explorerProjects != projects)
            {
                s_explorerProjects = projects;
                projects.ProjectViewModelChanged += (sender, args) =>
                {
                    if (args.CurrentProjectViewModel == null && connection.InPhotonRoom) connection.LeaveRoomAsync();
                };
            }
            if (connection.InPhotonRoom) Wait(connection.LeaveRoomAsync());
            Service<INavigationService>().InitializeProject(project);
            Wait(JoinRoom(connection, projects.GetCollabRoomIdentifier(project)));
        }

        /// <summary>
        /// window FILE: the content browser opens that file of the open project in a window 1.5 m in
        /// front of the user, facing away from them as a canvas does, through the window factory.
        /// </summary>
        private static void Window(string file)
        {
            var projects = Service<IProjectService>();
            var dataset = DemoDatasets.All.FirstOrDefault(d => d.Id == projects.SelectedProject?.Id);
            if (projects.ProjectCollection == null || dataset == null || !dataset.Files.Contains(file)) throw new ArgumentException($"No file '{file}' in the open project");
            var head = Camera.main.transform;
            var forward = new Vector3(head.forward.x, 0f, head.forward.z).normalized;
            var parent = projects.ProjectCollection.transform;
            var rotation = Quaternion.Inverse(parent.rotation) * Quaternion.LookRotation(forward);
            Wait(new WindowFactory().SpawnWindowNetworkInitializer(Guid.NewGuid().ToString(), parent.InverseTransformPoint(head.position + forward * 1.5f), rotation, new object[] { file }));
        }

        private static async Task<bool> JoinRoom(PhotonConnectionService connection, string projectRoom)
        {
            if (!await connection.EnsureConnectedToLobby()) return false;
            var room = await connection.GetRoomInfo(projectRoom);
            return await connection.StartJoinAttempt(room?.Name ?? projectRoom, new Photon.Realtime.RoomOptions(), Photon.Realtime.TypedLobby.Default, new string[0]);
        }

        private static void Wait(Task task) => Player.RunUntil(() => task.IsCompleted, 30f);

        /// <summary>The client of the other player, once one has joined.</summary>
        public static RemoteClient RemotePlayer { get; private set; }

        /// <summary>
        /// remote join NAME | move X Y Z [YAW] | leave: another player's client joins the room and
        /// instantiates its player as the app's client does (its account has no avatar), sends its pose
        /// in the shared space, or leaves.
        /// </summary>
        private static void Remote(string[] args)
        {
            if (args[0] != "join" && RemotePlayer == null) throw new ArgumentException("No other player in the room: remote join NAME first");
            switch (args[0])
            {
                case "join":
                    RemotePlayer = new RemoteClient(args[1]);
                    RemotePlayer.Join();
                    var model = new PlayerModel { ApplicationType = ApplicationType.HEAD };
                    s_remoteUser = RemotePlayer.Instantiate(Service<AvatarSettings>().PhotonUserPrefabLocation, Vector3.zero, Quaternion.identity, new object[] { JsonUtility.ToJson(model) });
                    break;
                case "move":
                    var values = args[1].Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    var rotation = Quaternion.Euler(0f, values.Length > 3 ? values[3] : 0f, 0f);
                    RemotePlayer.Serialize(s_remoteUser.GetComponent<PhotonView>(), new Vector3(values[0], values[1], values[2]), rotation, false, Vector3.zero);
                    break;
                case "leave":
                    RemotePlayer.Leave();
                    break;
                default:
                    throw new ArgumentException($"Unknown remote command '{args[0]}'");
            }
        }

        /// <summary>
        /// gesture HAND NAME on|off: the hand, tracked with its wrist and palm in front of the head,
        /// starts or ends the gesture that the gesture detection then reports.
        /// </summary>
        private static void Gesture(string[] args)
        {
            var handedness = Enum.Parse<Handedness>(args[0], true);
            TrackHand(handedness, true);
            Service<ControllerInputService>().SetHandGesture(new HandGesture(args[1], handedness, args[2] == "on"));
        }

        /// <summary>hand HAND on|off: XR Hands starts tracking the hand, its wrist and palm in front of the head, or stops.</summary>
        private static void TrackHand(Handedness handedness, bool tracked)
        {
            var pose = new Pose(Camera.main.transform.localPosition + new Vector3(handedness == Handedness.Left ? -0.2f : 0.2f, -0.4f, 0.3f), Quaternion.identity);
            SetHandPose(handedness, pose).SetHandTracked(handedness, tracked);
        }

        private static XRHandSubsystem SetHandPose(Handedness handedness, Pose pose)
        {
            var subsystems = new List<XRHandSubsystem>();
            SubsystemManager.GetSubsystems(subsystems);
            var hands = subsystems.Count > 0 ? subsystems[0] : new XRHandSubsystem();
            hands.Start();
            hands.SetJointPose(handedness, XRHandJointID.Wrist, pose);
            hands.SetJointPose(handedness, XRHandJointID.Palm, pose);
            return hands;
        }

        /// <summary>pose HAND X Y Z [YAW [PITCH]]: the hand's controller, and the hand, move to X Y Z in the rig, turned YAW degrees and pitched PITCH down.</summary>
        private static void Pose(string[] args)
        {
            var handedness = Enum.Parse<Handedness>(args[0], true);
            var values = args.Skip(1).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            var pose = new Pose(new Vector3(values[0], values[1], values[2]), Quaternion.Euler(values.Length > 4 ? values[4] : 0f, values.Length > 3 ? values[3] : 0f, 0f));
            Controller(handedness).Set(CommonUsages.devicePosition, pose.position).Set(CommonUsages.deviceRotation, pose.rotation);
            SetHandPose(handedness, pose);
        }

        /// <summary>
        /// grab HAND PATH: the hand's controller closes its grip on the grabbable object at PATH;
        /// release HAND grip lets go.
        /// </summary>
        private static void Grab(string[] args)
        {
            var handedness = Enum.Parse<Handedness>(args[0], true);
            var interactor = Find($"XROrigin/{handedness}Controller").GetComponent<XRDirectInteractor>();
            var target = Find(args[1]).GetComponent<IXRSelectInteractable>() ?? throw new ArgumentException($"Nothing at '{args[1]}' can be grabbed");
            Controller(handedness).Set(CommonUsages.gripButton, true);
            Player.Frame();
            interactor.interactionManager.SelectEnter(interactor, target);
        }

        /// <summary>
        /// point HAND [PATH]: the ray of the hand's pointer comes to rest on the object at PATH, at its
        /// origin, or on nothing.
        /// </summary>
        private static void Point(string[] args)
        {
            var handedness = Enum.Parse<BaselineZHandedness>(args[0], true);
            var target = args.Length > 1 ? Find(args[1]) : null;
            var pointer = UnityEngine.Object.FindObjectsOfType<HandPointer>().First(p => p.BaselineZHandedness == handedness);
            pointer.SetHit(target, target != null ? target.transform.position : Vector3.zero);
        }

        /// <summary>The hand's controller, connected on first use and held in front of the head.</summary>
        private static SimulatedDevice Controller(Handedness handedness)
        {
            if (!s_controllers.TryGetValue(handedness, out var controller))
            {
                var side = handedness == Handedness.Left ? InputDeviceCharacteristics.Left : InputDeviceCharacteristics.Right;
                controller = new SimulatedDevice(handedness + " controller", InputDeviceCharacteristics.Controller | InputDeviceCharacteristics.HeldInHand | side)
                    .Set(CommonUsages.devicePosition, new Vector3(handedness == Handedness.Left ? -0.2f : 0.2f, 1.1f, 0.3f))
                    .Set(CommonUsages.deviceRotation, Quaternion.identity);
                InputDevices.Register(controller);
                s_controllers[handedness] = controller;
            }
            return controller;
        }

        /// <summary>
        /// pick PATH [DX DY DZ]: the pointer's ray meets the object at PATH, DX DY DZ metres from
        /// its position, and the user clicks.
        /// </summary>
        private static void Pick(string[] args)
        {
            var numbers = args.Skip(Math.Max(1, args.Length - 3)).Select(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).ToArray();
            bool offsetGiven = numbers.Length == 3 && !numbers.Any(float.IsNaN);
            var target = Find(string.Join(" ", args.Take(args.Length - (offsetGiven ? 3 : 0))));
            var position = target.transform.position + (offsetGiven ? new Vector3(numbers[0], numbers[1], numbers[2]) : Vector3.zero);
            var pointer = UnityEngine.Object.FindObjectsOfType<HandPointer>().First(p => p.BaselineZHandedness == BaselineZHandedness.Right);
            pointer.SetHit(target, position);
            Service<SelectHoverService>().ObjectClicked(new HitEventData { TargetObject = target, Position = position, BaselineZInteractor = pointer });
            Service<PointerService>().PointerClicked(pointer);
        }

        private static void Click(GameObject target)
        {
            if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) == null)
            {
                throw new ArgumentException($"Nothing at '{target.name}' takes a click");
            }
            Press(target, ExecuteEvents.pointerDownHandler);
            Press(target, ExecuteEvents.pointerUpHandler);
            Press(target, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>Sends the pointer's event (down, up or click) to the handler of the element at target or above it.</summary>
        private static void Press<T>(GameObject target, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler
        {
            ExecuteEvents.ExecuteHierarchy(target, new PointerEventData(EventSystem.current) { pointerPress = target }, function);
        }

        private static void Type(GameObject target, string text)
        {
            var field = target.GetComponent<TMP_InputField>() ?? throw new ArgumentException($"No input field at '{target.name}'");
            field.text = text;
            ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }

        /// <summary>
        /// Invokes Component.Method at PATH (in double quotes if it has a space) with the arguments
        /// converted to its parameter types, as an inspector button would; a returned task runs to its end.
        /// </summary>
        private void Call(string rest)
        {
            var quoted = rest.StartsWith("\"");
            var path = quoted ? rest.Substring(1, rest.IndexOf('"', 1) - 1) : rest.Split(' ')[0];
            var parts = rest.Substring(path.Length + (quoted ? 2 : 0)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var target = Find(path);
            var names = parts[0].Split('.');
            var component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == names[0])
                ?? throw new ArgumentException($"No {names[0]} at '{path}'");
            var args = parts.Skip(1).ToArray();
            var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == names[1] && m.GetParameters().Length == args.Length)
                ?? throw new ArgumentException($"No {parts[0]} taking {args.Length} arguments");
            var values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            var result = method.Invoke(component, values);
            if (result is Task task)
            {
                Player.RunUntil(() => task.IsCompleted, 30f);
                task.GetAwaiter().GetResult();
            }
            if (method.ReturnType != typeof(void) && !(result is Task)) m_out.WriteLine(result);
        }
    }
}
