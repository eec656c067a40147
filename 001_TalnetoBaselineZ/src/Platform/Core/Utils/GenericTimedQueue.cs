/*
 * Throttles a handler per key. The first item for a key is handled at once, and later items for
 * that key within Interval seconds of the last call merge into one deferred call made by Update. A
 * key with nothing pending once its interval passes is dropped, so the next item for it is handled
 * immediately again. With UpdateSelf, a timer only raises a flag, and Update runs from the Unity
 * update hook on the main thread, where Time.time is read.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Core.Utils {
	public class GenericTimedQueue<T> {
		Dictionary<string, QueueItem> mQueueItems = new Dictionary<string, QueueItem>();
		
		private List<string> mTimedOutItems = new List<string>();

		public float Interval;

		public Action<T> InvokeHandler;

		public Func<T, string> GetKeyFunc;

		public GenericTimedQueue(Action<T> invokeHandler, Func<T, string> getKeyFunc, bool UpdateSelf = false) {
			InvokeHandler = invokeHandler;
			GetKeyFunc    = getKeyFunc;
			threadHelper  = ServiceContainer.Instance.GetService<IUnityThreadHelperService>();
			
			if(UpdateSelf)
			{

				var queueUpdateTimer = new Timer(mQueueUpdateInterval);
				queueUpdateTimer.Elapsed += (x, y) => { m_shouldUpdate = true; };
				queueUpdateTimer.Start();
				threadHelper.OnUpdate    += QueueUpdate;
				threadHelper.OnQuit += () =>
				{
					queueUpdateTimer.Dispose();
				};
			}
		}

		void QueueUpdate()
		{
			if (m_shouldUpdate)
			{
				threadHelper.EnsureMainThread(Update);
				m_shouldUpdate = false;
			}
		}

		private bool m_shouldUpdate = false;

		private double mQueueUpdateInterval = 0.1f;

		IUnityThreadHelperService threadHelper;

		public void AddItem(T item, bool replace = true) {
			if (item is null) {
				Debug.Log("Cannot add null or empty item!");
				return;
			}
			var key = GetKeyFunc(item);
			if (string.IsNullOrEmpty(key)) {
				Debug.Log("Cannot add null or empty key!");
				return;
			}

			// When replace is false the stored item stays, and the call only marks the key as
			// pending.
			if (mQueueItems.ContainsKey(key)) {
				mQueueItems[key].DoInvoke = true;
				if (replace) {
					mQueueItems[key].Args = item;
				}
			} else {
				mQueueItems.Add(key, new QueueItem {
					Args           = item,
					DoInvoke       = false,
					LastInvokeTime = Time.time
				});
				InvokeHandler(item);
			}
		}

		/// <summary>
		/// With Interval 1: an item at time 0 is handled at once, and another at 0.3 waits. Update
		/// at 1.0 handles it and restamps the time, and Update at 2.0 with nothing pending removes
		/// the key.
		/// </summary>
		public void Update() {
			foreach (var key in mQueueItems.Keys) {
				var queueItem = mQueueItems[key];
				if (queueItem.LastInvokeTime + Interval <= Time.time) {
					if (queueItem.DoInvoke) {
						queueItem.LastInvokeTime = Time.time;
						queueItem.DoInvoke       = false;
						try {
							InvokeHandler(queueItem.Args);
						} catch (Exception e) {
							Debug.LogError(e);
						}
					} else {
						mTimedOutItems.Add(key);
					}
				}
			}

			// Removal waits until the loop ends because the dictionary cannot change while its
			// keys are being enumerated.
			foreach (var item in mTimedOutItems) {
				mQueueItems.Remove(item);
			}

			mTimedOutItems.Clear();
		}

		private class QueueItem {
			public T    Args;
			public float LastInvokeTime;
			public bool DoInvoke;
		}

		public void Clear() {
			mQueueItems.Clear();
			mTimedOutItems.Clear();
		}
	}
}
