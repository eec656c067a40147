/*
 * Drives one window placed in an AR room: Awake fetches the sibling components for selection,
 * locking, visibility and attachment, and InitializeHoloWindow then places the window once any
 * pending attach setup has finished. Placement forces a uniform scale and may convert the target
 * into the frame of a scaled ViewModelSelectable parent. It then either sets the transform
 * directly or passes it to MoveLocalTransform with timings from RuntimeVariableSettings. Loading
 * state is pushed to a LoadingIndicator, and a content-loaded callback runs either at once or when
 * IsLoadingContentFinished turns true. Closing goes through the network sync service when a
 * PhotonLocalTransform is present and otherwise destroys the object; destruction raises Destroyed
 * with the window Id.
 */
using UnityEngine;
using Talneto.BaselineZ.Platform.Core.Utils;
using Zenject;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Enums;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.Selection;
using System;
using TMPro;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using UnityEngine.UI;
using NaughtyAttributes;
using Selectable = Talneto.BaselineZ.Platform.Unity.Selection.Selectable;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class HoloWindow : MonoBehaviour, IHoloWindow, IIDProvider
    {
        [Header("UI References")]
        public GameObject MainCanvas;
        public Button CloseButton;
        public LoadingIndicator LoadingIndicator;
        public TMP_Text Title;
        public GameObject ContentParent;

        public ContentContainer ContentContainer { get; set; }
        /// <summary>
        /// Fetched from this GameObject in Awake. IsVisible, IsLocked and AttachParentID forward to
        /// these handlers, so those properties fail if read before Awake or if a handler component
        /// is absent.
        /// </summary>
        public Selectable Selectable { get; private set; }
        public LockSelectableHandler LockHandler { get; private set; }
        public WindowVisibilityHandler VisibilityHandler { get; private set; }

        public AttachSelectableHandler AttachHandler { get; private set; }

        public event Action OnTransformInitialized; 

        RuntimeVariableSettings m_runtimeVariableSettings;
        protected ISelectHoverService m_selectHoverService;

        bool m_isLoading = false;
        float m_loadingProgress = 0;
        bool m_isLoadingContentFinished = false;

        /// <summary>
        /// Passed as the instant flag to MoveLocalTransform. It is true until the first
        /// InitializeTransform, and OnDisable sets it back to true, so the first placement after
        /// each enable passes true and later ones pass false.
        /// </summary>
        bool m_useInstantMove = true;

        public event EventHandler<HoloWindowEvent> Destroyed;
        public ROOM_AREA RoomArea { get; set; }
        public string ContentGuid { get; set; }
        /// <summary>
        /// unique identifier for each window in the room
        /// </summary>
        public string Id { get; set; }
        public bool Is3D { get; set; }

        public bool IsVisible
        {
            get => VisibilityHandler.IsVisible;
            set => VisibilityHandler.SetIsVisible(value);
        }

        public bool IsLocked
        {
            get => LockHandler.IsLocked;
            set => LockHandler.SetIsLocked(value);
        }

        public string AttachParentID
        {
            get => AttachHandler.AttachParentID;
            set => AttachHandler.SetAttachParentID(value);
        }

        public bool IsLoading
        {
            get => m_isLoading;
            set
            {
                m_isLoading = value;
                // Turning the indicator's GameObject on runs LoadingIndicator.OnEnable, which
                // hides the percentage text until a progress value is set.
                LoadingIndicator.gameObject.SetActive(value);
            }
        }

        public float LoadingProgress
        {
            get => m_loadingProgress;
            set
            {
                m_loadingProgress = value;
                LoadingIndicator.SetLoadingProgress(value);
            }
        }

        public bool IsLoadingContentFinished
        {
            get => m_isLoadingContentFinished;
            set
            {
                // Only a change from false to true runs the stored callback. It runs before the
                // flag is stored, so the callback still reads false. The callback is not cleared,
                // so going true, false, true runs it twice.
                if (m_isLoadingContentFinished == value)
                {
                    return;
                }

                if (value)
                {
                    m_onContentLoaded?.Invoke();
                }

                m_isLoadingContentFinished = value;
            }
        }

        /// <summary>
        /// Holds the callback from InitializeHoloWindow. It is assigned with = rather than +=, so
        /// each call replaces any earlier one.
        /// </summary>
        private event Action m_onContentLoaded;

        public string ProvideID()
        {
            // Id is already a string, so a null Id makes this throw; call it only after
            // SetupHoloWindow.
            return Id.ToString();
        }

        /// <summary>
        /// Zenject fills these. The animated path of InitializeTransform reads
        /// m_runtimeVariableSettings, so injection must come before placement.
        /// </summary>
        [Inject]
        void Construct(RuntimeVariableSettings runtimeVariableSettings, ISelectHoverService selectHoverService)
        {
            m_runtimeVariableSettings = runtimeVariableSettings;
            m_selectHoverService = selectHoverService;
        }

        void Awake()
        {
            Selectable = GetComponent<Selectable>();
            LockHandler = GetComponent<LockSelectableHandler>();
            VisibilityHandler = GetComponent<WindowVisibilityHandler>();
            AttachHandler = GetComponent<AttachSelectableHandler>();

            // Is3D is read only here, so a value given later through SetupHoloWindow does not
            // change the indicator.
            LoadingIndicator.FaceCamera(Is3D);
        }

        void OnEnable()
        {
            // The close button toggles visibility rather than calling Close. The listener is
            // removed in OnDisable, so re-enabling does not add it twice.
            CloseButton.onClick.AddListener(Toggle);

            // Replays the first Animation found under ContentParent each time the window is
            // enabled.
            var anim = ContentParent
                .GetComponentInChildren<Animation>();

            if (anim != null)
            {
                anim.Play();
            }
        }

        void OnDisable()
        {
            CloseButton.onClick.RemoveListener(Toggle);

            m_useInstantMove = true;
        }

        /// <summary>
        /// The callback runs now if content has already finished loading; otherwise it waits for
        /// IsLoadingContentFinished. While the attach handler is still setting up the parent, the
        /// window is hidden instantly and its visibility locked. Placement then runs with the
        /// arguments captured here when OnAttachInitialized fires.
        /// </summary>
        public void InitializeHoloWindow(bool isVisible,
            Vector3 localPosition, Quaternion localRotation, Vector3 localScale, Action onContentLoaded = null, bool applyBCscaling = false)
        {
            if (IsLoadingContentFinished)
            {
                onContentLoaded?.Invoke();
            }
            else
            {
                m_onContentLoaded = onContentLoaded;
            }

            if (AttachHandler.IsBusyInitializingAttach)
            {
                VisibilityHandler.TransitionToVisibility_Instant(false);
                VisibilityHandler.LockVisibility = true;

                AttachHandler.OnAttachInitialized += (Selectable selectable) =>
                {
                    VisibilityHandler.LockVisibility = false;
                    InitializeTransform(isVisible, localPosition, localRotation, localScale, applyBCscaling);
                };
            }
            else
            {
                InitializeTransform(isVisible, localPosition, localRotation, localScale, applyBCscaling);
            }
        }

        private void InitializeTransform(bool isVisible,
            Vector3 localPosition, Quaternion localRotation, Vector3 localScale, bool applyBCscaling)
        {
            // Only x is kept as the scale for all axes, e.g. (2, 3, 4) becomes (2, 2, 2).
            if (localScale.y != localScale.x)
            {
                localScale.y = localScale.x;
            }

            if (localScale.z != localScale.x)
            {
                localScale.z = localScale.x;
            }

            gameObject.SetActive(true);


            // The transform is used as a scratch calculator here: it is moved and rotated, the
            // result is read back into localPosition and localRotation, and the old pose is
            // restored. The visible change therefore happens only in the placement below.
            if (applyBCscaling && AttachHandler.IsAttached && AttachHandler.AttachParent is ViewModelSelectable
                && AttachHandler.AttachParent.transform.localScale.x != 1)
            {

                transform.GetLocalPositionAndRotation(out Vector3 tempLocalPosition, out Quaternion tempLocalRotation);

                // Example: parent scale 2 gives correction 0.5. A target at (4,0,0) with the
                // parent at (2,0,0) becomes (2,0,0) − (1,0,0) = (1,0,0), and scale 2 becomes 1,
                // before the −90 degree turn.
                float scaleCorrection = 1 / AttachHandler.AttachParent.transform.localScale.x;
                localScale = localScale * scaleCorrection;
                transform.SetLocalPositionAndRotation(localPosition * scaleCorrection  - (AttachHandler.AttachParent.transform.localPosition * scaleCorrection), localRotation);
                float xAxisCorrection = -90;
                // Rotates about the parent's world position and right axis, so the window needs a
                // parent transform here.
                transform.RotateAround(transform.parent.position, transform.parent.right, xAxisCorrection);

                localPosition = transform.localPosition;
                localRotation = transform.localRotation;
                transform.localPosition = tempLocalPosition;
                transform.localRotation = tempLocalRotation;


            }


            // The same bound of 10,000,000 units applies to every axis of position and scale.
            float maximum = 10000000f;
            float maximumScale = 10000000f;

            var outOfRangePosition = Mathf.Abs(localPosition.x) > maximum ||
                Mathf.Abs(localPosition.y) > maximum ||
                Mathf.Abs(localPosition.z) > maximum;

            var outOfRangeScale = Mathf.Abs(localScale.x) > maximumScale ||
                Mathf.Abs(localScale.y) > maximumScale ||
                Mathf.Abs(localScale.z) > maximumScale;

            // The transform is set directly and RevertBCFix is applied only when both position and
            // scale exceed the bound. RevertBCFix reads AttachHandler.AttachParent, so this branch
            // needs an attached parent. In every other case, the values go to MoveLocalTransform.
            if (outOfRangePosition && outOfRangeScale)
            {
                transform.SetLocalPositionAndRotation(localPosition, localRotation);
                transform.localScale = localScale;

                RevertBCFix();
            }
            else
            {
                transform.MoveLocalTransform(localPosition, localRotation, localScale, null, m_useInstantMove,
                    m_runtimeVariableSettings.AnimationLength, m_runtimeVariableSettings.AnimationEase);
            }


            IsVisible = isVisible;
            m_useInstantMove = false;

            OnTransformInitialized?.Invoke();
        }

        /// <summary>
        /// Change the title of the window
        /// </summary>
        public void SetTitle(string text)
        {
            // Title is optional; with no label assigned, the call does nothing.
            if (Title != null)
            {
                Title.SetText(text);
            }
        }

        /// <summary>
        /// Close the window
        /// </summary>
        public void Close()
        {
            // A networked window is removed for all clients through the sync service and is not
            // destroyed here directly. A local-only window is destroyed at once.
            var localTransform = GetComponent<PhotonLocalTransform>();

            if (localTransform != null)
            {
                PhotonRoom.room.PhotonSyncService.RemoveForAll(localTransform);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Toggles whether the window is visible 
        /// </summary>
        public void Toggle()
        {
            // Flips the current IsVisible. Both overloads go through RequestVisibility rather than
            // setting IsVisible directly.
            Toggle(!IsVisible);
        }

        public void Toggle(bool state)
        {
            VisibilityHandler.RequestVisibility(state);
        }

        public void SetLoadingProgress(float progress)
        {
            LoadingProgress = progress;
        }

        public void SetupHoloWindow(string id, bool is3d, ROOM_AREA roomArea)
        {
            // An empty or null id throws before any field changes.
            if (String.IsNullOrEmpty(id))
            {
                throw new InvalidOperationException("Empty Guid for Window not allowed");
            }

            Id = id;
            Is3D = is3d;
            RoomArea = roomArea;
        }

        void OnDestroy()
        {
            // Without an Id no event is raised, which also keeps the HoloWindowEvent constructor
            // from throwing.
            if (String.IsNullOrEmpty(Id))
            {
                return;
            }

            OnDestroyed(new HoloWindowEvent(Id));
        }

        /// <summary>
        /// Subclasses can override this to change how Destroyed is raised.
        /// </summary>
        protected virtual void OnDestroyed(HoloWindowEvent e)
        {
            Destroyed?.Invoke(this, e);
        }

        /// <summary>
        /// The Button attribute lets this run from the inspector. It reverses InitializeTransform's
        /// conversion: it turns +90 degrees about the parent's right axis, multiplies local
        /// position by the parent's x scale and adds the parent's local position.
        /// </summary>
        [Button]
        void RevertBCFix()
        {
            transform.GetLocalPositionAndRotation(out var localPosition, out var localRotation);
            float rotationCorrection = 90f;
            transform.RotateAround(transform.parent.position, transform.parent.right, rotationCorrection);

            // Calculate scale & transform
            float scale = AttachHandler.AttachParent.transform.localScale.x;
            var tempPos = (transform.localPosition * scale) +
                ((AttachHandler.AttachParent).transform.localPosition);
            // Dividing by 1/scale multiplies, e.g. parent scale 2 turns a local scale of 0.5 into
            // 1.
            var tempScale = transform.localScale / (1 / scale);
            var tempRotation = transform.localRotation;


            // The first call is overwritten at once by the second; only tempPos and tempRotation
            // remain.
            transform.SetLocalPositionAndRotation(localPosition, localRotation);
            transform.SetLocalPositionAndRotation(tempPos, tempRotation);
            transform.localScale = tempScale;

        }
    }

    /// <summary>
    /// Carries the Id of a destroyed window; the constructor throws ArgumentNullException for both
    /// null and empty ids.
    /// </summary>
    public class HoloWindowEvent
    {
        public string Id { get; }

        public HoloWindowEvent(string contentId)
        {
            if (String.IsNullOrEmpty(contentId))
            {
                throw new ArgumentNullException(nameof(contentId));
            }

            Id = contentId;
        }
    }
}
