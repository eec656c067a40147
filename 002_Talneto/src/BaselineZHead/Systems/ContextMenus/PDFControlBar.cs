/*
 * Drives a scroll bar and page buttons for a PDF viewer through a PDFControlHandler. The handler's
 * page, block and document-loaded events update the bar; the slider and buttons call back into the
 * handler. Each frame the slider mirrors the page container's scroll position, except while the
 * user holds it. m_userHoldingSlider is the shared flag that switches control between the handler
 * and the user.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Talneto.BaselineZ.Platform.Unity.PDFReader.Scripts;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.UIControl.CanvasUtils;
using Talneto.BaselineZHead.Systems.ContextMenus;
using Talneto.BaselineZ.Systems.ContextMenus;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
  public class PDFControlBar : MonoBehaviour
  {
    [SerializeField] private PDFControlHandler m_pdfControlHandler;
    
    public PDFControlHandler PDFControlHandler
    {
      get => m_pdfControlHandler;
      // The setter subscribes the new handler unconditionally, so it expects a non-null handler.
      set
      {
        if (m_pdfControlHandler == value)
          return;

        if (m_pdfControlHandler != null)
          UnsubscribePDFEvents(m_pdfControlHandler);
        
        m_pdfControlHandler = value;
        
        SubscribePDFEvents(m_pdfControlHandler);
      }
    }

    [Header("UI References")]
    public Slider PDFSlider;
    public ContextMenuButtonUI PageUpButton;
    public ContextMenuButtonUI PageDownButton;
    public TMP_Text PageText;
    public CanvasSliderHelper SliderHelper;

    [SerializeField] private ContextMenuHead_HoloWindow m_contextMenuHolowindow;

    private bool m_userHoldingSlider = false;

    // == Unity Lifecycle Methods ==
    private void Awake()
    {
      // A handler assigned in the inspector is subscribed here rather than in OnEnable, so its
      // events still arrive while the bar is disabled. InitUI depends on this, since it can
      // reactivate the bar.
      if (m_pdfControlHandler != null)
        SubscribePDFEvents(m_pdfControlHandler);
    }

    private void OnDestroy()
    {
      if (m_pdfControlHandler != null)
        UnsubscribePDFEvents(m_pdfControlHandler);
    }
    /// <summary>
    /// UI listeners exist only while the bar is enabled.
    /// </summary>
    private void OnEnable()
    {
      PDFSlider.onValueChanged.AddListener(PDFSlided);
      PageUpButton.OnClick += UpClicked;
      PageDownButton.OnClick += DownClicked;
      SliderHelper.OnPointerSelect += SliderGrabbed;
      SliderHelper.OnPointerDeselect += SliderReleased;
    }

    private void OnDisable()
    {
      PDFSlider.onValueChanged.RemoveListener(PDFSlided);
      PageUpButton.OnClick -= UpClicked;
      PageDownButton.OnClick -= DownClicked;
      SliderHelper.OnPointerSelect -= SliderGrabbed;
      SliderHelper.OnPointerDeselect -= SliderReleased;
    }

    private void SubscribePDFEvents(PDFControlHandler pdfHandler)
    {
      pdfHandler.OnPageChanged += UpdatePage;
      pdfHandler.OnBlockUI += BlockUI;
      pdfHandler.OnDocumentLoaded += InitUI;
    }

    private void UnsubscribePDFEvents(PDFControlHandler pdfHandler)
    {
      pdfHandler.OnPageChanged -= UpdatePage;
      pdfHandler.OnBlockUI -= BlockUI;
      pdfHandler.OnDocumentLoaded -= InitUI;
    }

    public void SetPDFPlayerHandler(PDFControlHandler pdfHandler)
    {
      // OnDocumentLoaded will not fire for a document that is already loaded, so the UI is
      // initialised directly in that case.
      PDFControlHandler = pdfHandler;
      // Refresh the UI
      if (PDFControlHandler.LoadedDocument != null)
        InitUI();
    }

    // == Update Methods ==
    private void Update()
    {
      UpdateSlider();
    }

    private void UpdateSlider()
    {
      // The slider range is the scrollable distance. For example, a 3000-high page container in an
      // 800-high viewer gives a maximum of 2200. SetValueWithoutNotify keeps this sync from
      // calling PDFSlided.
      if (!m_userHoldingSlider && m_contextMenuHolowindow.TargetHoloWindow.IsVisible)
      {
        PDFSlider.maxValue = PDFControlHandler.PageContainerHeight - PDFControlHandler.PDFViewerHeight;
        PDFSlider.SetValueWithoutNotify(PDFControlHandler.PageContainer.anchoredPosition.y);
      }
    }

    // == UI Methods ==
    private void InitUI()
    {
      // The bar is shown only when the document needs scrolling.
      gameObject.SetActive(PDFControlHandler.NeedsScrolling);
      // Set Value for Text
      UpdatePage(PDFControlHandler.CurrentPageIndex);
    }

    private void UpdatePage(int pageIndex)
    {
      // The page index is zero-based, so index 0 is shown as "1".
      PageText.text = (pageIndex + 1).ToString();
    }

    private void BlockUI(bool value)
    {
      // Block requests that arrive while the slider is held are ignored, so the controls stay
      // interactive during the drag.
      if (m_userHoldingSlider)
        return;

      PDFSlider.interactable = !value;
      PageUpButton.enabled = !value;
      PageDownButton.enabled = !value;
    }

    // == Event Handlers ==
    private void PDFSlided(float value)
    {
      // Only value changes made while the user holds the slider are forwarded to the handler.
      if (m_userHoldingSlider)
        PDFControlHandler.OnSliderMoved(value);
    }

    private void UpClicked()
    {
      PDFControlHandler.OnPageChangeClicked(PDFControlHandler.CurrentPageIndex + 1);
    }

    private void DownClicked()
    {
      // Both buttons pass the neighbouring index to the handler as is.
      PDFControlHandler.OnPageChangeClicked(PDFControlHandler.CurrentPageIndex - 1);
    }

    private void SliderGrabbed()
    {
      // Setting this flag stops UpdateSlider from overwriting the drag and lets PDFSlided forward
      // values.
      m_userHoldingSlider = true;
      PDFControlHandler.OnSliderGrabbed(true);
    }

    private void SliderReleased()
    {
      m_userHoldingSlider = false;
      PDFControlHandler.OnSliderGrabbed(false);
    }
  }
}
