/*
 * Speaks text sent through the input service with a TTS speaker. Text is split into sentences and
 * queued while the speaker is busy. Update flushes the queue once speaking ends, and a cancel
 * request clears the queue and stops speech.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using Meta.WitAi.TTS.Utilities;
using Zenject;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Talneto.BaselineZPlatform.Systems.InputSystem.SpeechToText
{
	public class TextToSpeechVoiceSDK : MonoBehaviour
	{
		[SerializeField]
		private TTSSpeaker m_ttsSpeaker;

		private Queue<string> m_textQueue = new();
		private IInputService m_inputService;

		//--------------------------------------------

		[Inject]
		private void Construct(IInputService inputService)
		{
			m_inputService = inputService;
		}

		private void Awake()
		{
			m_inputService.TextToSpeechRequested += OnTextToSpeechRequested;
			m_inputService.TextToSpeechCancelRequested += OnTextToSpeechCancelRequested;
		}

		private void OnDestroy()
		{
			m_textQueue.Clear();
			m_inputService.TextToSpeechRequested -= OnTextToSpeechRequested;
			m_inputService.TextToSpeechCancelRequested -= OnTextToSpeechCancelRequested;
		}

		private void Update()
		{
			if (m_textQueue.Count > 0 && !m_ttsSpeaker.IsSpeaking)
			{
				// Everything queued is handed over as one batch and the queue is emptied, so text
				// that arrived during speech plays after the current batch.
				m_ttsSpeaker.SpeakQueuedTask(m_textQueue.ToArray());
				m_textQueue.Clear();
			}
		}

		//--------------------------------------------

		private void OnTextToSpeechRequested(string text)
		{
			// Splits on '.', '?' and '!' and drops the marks, so "Hi. Ready" becomes "Hi" and "
			// Ready".
			var queue = text.Split(new char[] { '.', '?', '!'});
			foreach (var item in queue)
			{
				m_textQueue.Enqueue(item);
			}

			// While speaking, text waits in the queue and is sent once the speaker is idle (Update).
			if (!m_ttsSpeaker.IsSpeaking)
			{
				// Just start speaking here
				m_ttsSpeaker.SpeakQueuedTask(m_textQueue.ToArray());
				m_textQueue.Clear();
			}
		}

		private void OnTextToSpeechCancelRequested()
		{
			m_textQueue.Clear();
			m_ttsSpeaker.Stop();
		}

		//--------------------------------------------

		[Button]
		private void TestVoice()
		{
			// Sends a fixed sample sentence through the normal request path.
			OnTextToSpeechRequested("Please listen to my voice, and check if this voice is sufficient. Otherwise, select another voice and try again.");
		}

		/// <summary>
		/// Inspector button that runs the cancel path by hand.
		/// </summary>
		[Button]
		private void TextVoiceCancel()
		{
			OnTextToSpeechCancelRequested();
		}
	}
}
