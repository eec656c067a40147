using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar;
using Photon.Pun;
using Talneto.BaselineZ.Platform.Unity.Networking.Body;
using Talneto.BaselineZ.Platform.Unity.Networking.Laser;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// A player of the shared room, made by Photon on every device from its owner's PlayerModel. The
    /// player service places it and gives it its avatar; from then on the owner sends its pose in the
    /// shared space and its laser, and the other devices follow them.
    /// </summary>
    public class PhotonUser : MonoBehaviourPun, IPunInstantiateMagicCallback, IPunObservable
    {
        public Transform AvatarContainer;
        [SerializeField] private LaserControl m_laser;
        [SerializeField] private LineRenderer m_laserLine;

        private IPlayerService m_playerService;
        private IProjectService m_projectService;
        private PlayerModel m_playerModel;
        private bool m_networking;

        [Inject]
        private void Construct(IPlayerService playerService, IProjectService projectService)
        {
            m_playerService = playerService;
            m_projectService = projectService;
        }

        public void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            m_playerModel = JsonUtility.FromJson<PlayerModel>((string)photonView.InstantiationData[0]);
            m_playerModel.ActorNumber = info.Sender.ActorNumber;
            m_playerModel.IsMine = photonView.IsMine;
            var avatar = m_playerModel.AvatarModel;
            m_laser.InitializeLaser(photonView.IsMine, avatar?.ClothingColor?.ToColor() ?? Color.white);
            m_playerService.InitNetworkPlayer(this, avatar?.Name ?? info.Sender.NickName, m_playerModel, photonView.IsMine);
        }

        /// <summary>
        /// An avatar is either the user's own or another's, so the other control goes.
        /// </summary>
        public void MakeAvatarVisibleAndStartNetworking(AvatarReferences avatar)
        {
            var remoteControl = avatar.GetComponent<RemoteAvatarControl>();
            if (photonView.IsMine)
            {
                Destroy(remoteControl);
            }
            else
            {
                Destroy(avatar.GetComponent<OwnAvatarControl>());
                remoteControl.Initialize();
            }

            AvatarContainer.gameObject.SetActive(true);
            m_networking = true;
        }

        /// <summary>
        /// The pose is kept relative to the shared space, which each device places in its own room.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            var space = m_projectService.Space3D;
            if (!m_networking || space == null)
            {
                return;
            }

            if (stream.IsWriting)
            {
                stream.SendNext(space.transform.InverseTransformPoint(transform.position));
                stream.SendNext(Quaternion.Inverse(space.transform.rotation) * transform.rotation);
                stream.SendNext(m_laserLine.enabled);
                stream.SendNext(m_laserLine.GetPosition(1));
            }
            else
            {
                transform.localPosition = (Vector3)stream.ReceiveNext();
                transform.localRotation = (Quaternion)stream.ReceiveNext();
                m_laserLine.enabled = (bool)stream.ReceiveNext();
                m_laserLine.SetPosition(1, (Vector3)stream.ReceiveNext());
            }
        }

        private void OnDestroy()
        {
            if (m_playerModel != null)
            {
                m_playerService.RemoveNetworkedPlayer(m_playerModel);
            }
        }
    }
}
