/*
 * A row in the project list that holds a ProjectModel, shows a local icon for local demo projects,
 * swaps in a project image with a colour fade, and fades a loading icon in and out. Callers set
 * the model with SetModel before SetLocalIcon, which reads Model.
 */
using System;
using Talneto.BaselineZ.Platform.Core;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Runtime.Session;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Networking.Synchronizing;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.UI
{
    public class UIProjectListElement : MonoBehaviour
    {
        [NonSerialized]
        public ProjectModel Model;

        public TextMeshProUGUI txtProjectTitle;
        public TextMeshProUGUI txtProjectLastOpenTime;
        public Button btnOpenProject;
        public GameObject LocalIcon;
        public Image ProjectImage;

        public Image LoadingIcon;
        private Sprite m_sprite;
        private bool m_unique;

        public void SetLocalIcon(){           
            LocalIcon.SetActive(Model.ProjectType == ProjectType.LocalDemo);
        }

        public void SetImage(Sprite sprite, bool unique = false){
            // Unity's overloaded == makes a destroyed component equal null, so calls on a
            // destroyed row do nothing.
            if ( this == null ){
                return;
            }
            if ( ProjectImage == null ){
                return;
            }
            m_unique = unique;
            m_sprite = sprite;    
            // Darkens to black over 0.3 s, swaps the sprite when that ends, then brightens to
            // white over 0.8 s after a 0.3 s delay.
            ProjectImage.DOColor(Color.black, .3f).OnComplete(() => {
                ProjectImage.sprite = m_sprite;
            });
            ProjectImage.DOColor(Color.white, .8f).SetDelay(.3f);            
        }

        public void SetModel(ProjectModel project){
            Model = project;
        }

        public void SetLoading(bool isLoading){
            if ( LoadingIcon == null ){
                return;
            }   
            if ( isLoading ){
                LoadingIcon.gameObject.SetActive(true);
            }
            // DOKill drops an unfinished fade without running its OnComplete, so an earlier
            // fade-out cannot deactivate the icon after it is shown again.
            LoadingIcon.DOKill();
            LoadingIcon.DOFade(isLoading ? 1 : 0, 1).OnComplete(() => {
                if ( !isLoading ){
                    LoadingIcon.gameObject.SetActive(false);
                }
            });
        }
    }
}
