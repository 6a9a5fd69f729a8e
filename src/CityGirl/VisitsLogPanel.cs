/*
 * Shows the player's pending visits as a stack. One real VisitSelfiePanel sits in front holding
 * the current visit, and pooled mock panels stand behind it as previews. Init fills a queue from
 * the model and puts the first entry in front. Each time the player advances or visits back, the
 * front entry is marked displayed and animated out. The mocks then slide forward: the foremost
 * mock is replaced by a fresh real panel holding the next queued visit, and the others move up one
 * holder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class VisitsLogPanel : BaseModalView
	{
		public static string pathToResource = "Visit/VisitLogPanel";
		public Transform currentMessageHolder;
		public Transform[] nextMessagesHolders;
		public const string pathToMockMessage = "Visit/MockSelfiePanel";
		public List<GameObject> nextMessages;

		private VisitSelfiePanel _currentSelfiePanel;
		private Queue<VisitSharedData> _pendingMessagesQueue;
		
		public GameObject pendingVisitsCounterView;
		public Text pendingMessagesText;

		private VisitSharedData _currentMessageData;

		[Inject] public ObjectPool objectPool { get; set; }

		[Inject] public VisitSharedModel visitSharedModel { get; set; }

		[Inject] public VisitService visitService { get; set; }

		protected override void Start()
		{
			base.Start();
			Init();
		}

		private void Init() 
		{
			// The shared selfie texture is cleared here and again when the modal finishes closing.
			visitSharedModel.selfieTexture = null;
			_pendingMessagesQueue = new Queue<VisitSharedData>(visitSharedModel.GetPendingVisits());
			objectPool.AddToPool(VisitSelfiePanel.pathToResource, 1);
			CreateSelfieMesssage(currentMessageHolder);
			DequeAndUpdateFrontMessage();
			
			if (_pendingMessagesQueue.Count > 0) 
			{				
				// One holder is left unused. For example, with 4 holders and 5 visits still
				// queued, 3 mocks are created.
				int numberOfViewToDisplay = Math.Min(nextMessagesHolders.Length-1, _pendingMessagesQueue.Count);
				objectPool.AddToPool(pathToMockMessage, numberOfViewToDisplay);
				for (int i = 0; i < numberOfViewToDisplay; i++) 
				{
					CreateMockMessage(nextMessagesHolders[i]);
				}
			}
		}
		
		private void DequeAndUpdateFrontMessage() 
		{		
			// This relies on SetParent having stored the panel just created in
			// currentMessageHolder.
			_currentMessageData = _pendingMessagesQueue.Dequeue();
			AddCurrentMessageListeners();
			_currentSelfiePanel.SetData(_currentMessageData, true);
		}
		
		private void AddCurrentMessageListeners() 
		{
			if (_currentSelfiePanel != null) 
			{
				_currentSelfiePanel.NextEvent += MoveToNextMessage;
				_currentSelfiePanel.VisitBackEvent += RemoveCurrentMessage;
				_currentSelfiePanel.DoneEvent += CloseModalView;
				_currentSelfiePanel.PhotoLoadCompleteEvent += DownloadNextSelfie;
			}
		}
		
		private void RemoveCurrentMessageListeners() 
		{
			if (_currentSelfiePanel != null) 
			{
				_currentSelfiePanel.NextEvent -= MoveToNextMessage;
				_currentSelfiePanel.VisitBackEvent -= RemoveCurrentMessage;
				_currentSelfiePanel.DoneEvent -= CloseModalView;
				_currentSelfiePanel.PhotoLoadCompleteEvent -= DownloadNextSelfie;
			}
		}
		
		private void DownloadNextSelfie() 
		{
		}

		private void CreateSelfieMesssage(Transform parent) 
		{
			CreateMessage(parent, VisitSelfiePanel.pathToResource);
		}
		
		private void CreateMockMessage(Transform parent) 
		{
			GameObject go = CreateMessage(parent, pathToMockMessage);
			nextMessages.Add(go);
			// The mask index is the list count after the add, so the first mock gets mask 1, the
			// second gets mask 2, and so on.
			SetMask(go, nextMessages.Count);
		}
		
		private GameObject CreateMessage(Transform parent, string prefabPath) 
		{
			GameObject go = objectPool.Allocate(prefabPath);
			SetParent(parent, go);
			return go;
		}

		private void SetParent(Transform parent, GameObject go) 
		{
			go.transform.SetParent(parent, false);
			if (parent == currentMessageHolder) {
				// Parenting to the front holder is also how _currentSelfiePanel gets replaced.
				go.transform.SetAsFirstSibling();
				_currentSelfiePanel = go.GetComponent<VisitSelfiePanel>();
			}
		}

		private void MoveToNextMessage() 
		{
			RemoveCurrentMessage();
			// With no mocks left behind the front panel, there is nothing to advance to, so the
			// modal closes.
			if (nextMessages.Count == 0)
			{
				CloseModalView();
				return;
			}
			StartCoroutine(MoveNextMessagesForward());
		}
		
		/// <summary>
		/// After a 0.15 s pause, all mocks tween forward. After a further 0.2 s, each mock is
		/// settled, one per frame.
		/// </summary>
		private IEnumerator MoveNextMessagesForward() 
		{
			yield return new WaitForSeconds(0.15f);
			for (int i = 0; i < nextMessages.Count; i++) 
			{
				GameObject go = nextMessages[i];
				MoveMessageForward(go, i);
			}
			yield return new WaitForSeconds(0.2f);
			// The count is captured first so that the list stays unchanged until the destroyed
			// front mock is removed at the end.
			int count = nextMessages.Count;
			for (int i = 0; i < count; i++) 
			{
				GameObject go = nextMessages[i];
				OnMoveMessageComplete(go, i);
				yield return new WaitForEndOfFrame();
			}
			nextMessages.RemoveAt(0);
		}

		private void RemoveCurrentMessage() 
		{
			// The model is updated before the listeners are detached and the exit animation
			// starts.
			visitSharedModel.MarkAsDisplayed(_currentMessageData.id);
			RemoveCurrentMessageListeners();
			_currentSelfiePanel.GetComponent<Animator>().SetTrigger("Exit");
		}
		
		private void MoveMessageForward(GameObject go, int currentIndex)
		{
			LeanTween.scale(go, Vector3.one * 1.05f, 0.15f);
			LeanTween.moveLocal(go, new Vector3(-43f, 0f, -20f), 0.15f);
			// Indexes 0 and 1 both get mask 1, and index 2 gets mask 2.
			SetMask(go, Math.Max(currentIndex, 1));
		}
		
		private void OnMoveMessageComplete(GameObject go, int index) 
		{
			if (index == 0) {
				Destroy(go);
				// The destroyed mock is replaced by a real panel, which then receives the next
				// queued visit.
				CreateSelfieMesssage(currentMessageHolder);
				DequeAndUpdateFrontMessage();
				RefreshPendingMessagesCountView();
			}
			else {
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				// Each remaining mock moves to the holder one slot closer to the front, so the
				// mock at index 2 goes into holder 1.
				int holderIndex = index - 1;
				SetParent(nextMessagesHolders[holderIndex], go);
			}
		}
		
		private void SetMask(GameObject go, int maskIndex) 
		{
			Animator selfieMaskAnimator = go.GetComponentInImmediateChildren<Animator>();
			// The trigger name is the index written as text, so index 2 fires trigger "2".
			selfieMaskAnimator.SetTrigger(string.Empty+maskIndex);
		}

		protected override void OnModalOpenComplete()
		{
			base.OnModalOpenComplete();
			RefreshPendingMessagesCountView();
		}
		
		private void RefreshPendingMessagesCountView()
		{
			int pendingMessagesCount = _pendingMessagesQueue.Count;
			pendingMessagesText.text = pendingMessagesCount.ToString();
			// The counter shows how many visits are still queued behind the front one and hides
			// itself at zero.
			pendingVisitsCounterView.gameObject.SetActive(pendingMessagesCount > 0);
		}
		
		protected override void OnModalCloseComplete()
		{
			base.OnModalCloseComplete();
			visitSharedModel.selfieTexture = null;
		}
	}
}
