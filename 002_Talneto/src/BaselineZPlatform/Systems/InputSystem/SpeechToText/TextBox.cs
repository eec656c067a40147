/*
 * One chat bubble with a source label and a content text, plus a loader shown until content is
 * set.
 */
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.InputSystem.SpeechToText
{
	public class TextBox : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text m_sourceText;

		[SerializeField]
		private TMP_Text m_content;

		[SerializeField]
		private GameObject m_loader;

		public string ContentText => m_content.text;

		//----------------

		public void SetSource(string source)
		{
			m_sourceText.text = source;
		}

		public void SetContent(string content)
		{
			// Setting content hides the loader, so a box created before its text arrives shows the
			// loader until then.
			m_loader.SetActive(false);
			m_content.text = content;
		}
	}
}
