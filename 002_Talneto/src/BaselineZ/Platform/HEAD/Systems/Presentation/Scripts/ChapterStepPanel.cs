/*
 * Step panel that, each time its step is validated, asks the image service for a texture belonging
 * to the presentation's selected room state. It shows the texture as a fading-in sprite, or hides
 * the image area when there is none. It extends the Awake and ValidateStep of StepPanelBase and
 * reads the inherited presentation service.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class ChapterStepPanel : StepPanelBase
    {
        public RectTransform ImageArea;
        public Image ChapterImage;
        
        private IPresentationImageService m_imageService;
        private Sprite m_sprite;

        protected override void Awake()
        {
            base.Awake();
            
            m_imageService = ServiceContainer.Instance.GetService<IPresentationImageService>();
        }

        protected override void ValidateStep()
        {
            base.ValidateStep();
            SetImage();
        }

        private void SetImage()
        {
            Texture2D texture = m_imageService.GetStepImage(m_presentationService.SelectedRoomState);

            // The texture's implicit bool check treats a null or destroyed texture as missing,
            // which takes the branch that hides the image area.
            if (texture)
            {
                ImageArea.gameObject.SetActive(true);
                // The sprite spans the whole texture with a centred pivot. A new sprite is created
                // each time the step is validated, and the one made before is destroyed.
                Destroy(m_sprite);
                m_sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 16, 0, SpriteMeshType.FullRect);
                ChapterImage.sprite = m_sprite;
                ChapterImage.preserveAspect = true;
                // From(0) snaps the alpha to zero first, so every new image fades in over half a
                // second.
                ChapterImage.DOFade(1, 0.5f).From(0);
            }
            else
            {
                ImageArea.gameObject.SetActive(false);
            }
        }
    }
}
