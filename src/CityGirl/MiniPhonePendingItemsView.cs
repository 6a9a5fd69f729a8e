/*
 * Shows a badge with the combined count of pending relation notifications and party invites, and
 * hides it by setting alpha to 0 when the count is zero. RefreshView recomputes the count at
 * registration, at Start and when called from outside. LateUpdate never recounts. It only
 * reapplies the cached count while the parent phone's animator is in its Idle state on layer 0.
 */
using strange.extensions.mediation.impl;
using System;
using UnityEngine;
using strange.extensions.injector.api;
using System.Reflection.Emit;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class MiniPhonePendingItemsView : GameView
	{
		#region Injection
		[Inject]
		public RelationSharedModel relationSharedModel { get; set; }
		[Inject]
		public PartyInvitationSharedModel partyInvitationSharedModel { get; set; }
		#endregion

		private Animator _phoneAnimator;
		public Text pendingItemsCount;
		public CanvasGroup cg;

		private int pendingItems;
		
		protected override void OnRegister (){
			base.OnRegister ();
			RefreshView ();
		}

		protected override void Awake (){
			base.Awake ();
			// Without a MiniPhoneView parent, GetComponent is called on null and throws. The
			// exception is caught, the animator stays null, and LateUpdate then does nothing.
			try{
				_phoneAnimator = GetComponentInParent<MiniPhoneView>().GetComponent<Animator>();
			}catch (Exception) {
				Logger.LogWarning("Could not find miniphone animator.");
			}
		}

		protected override void Start ()
		{
			base.Start ();

			RefreshView ();
		}

		public void RefreshView ()
		{
			pendingItems = GetPendingItemsCount ();
			if (pendingItems > 0) {
				cg.alpha = 1.0f;
				pendingItemsCount.text = pendingItems.ToString ();
			} else {
				cg.alpha = 0.0f;
			}
		}
		
		private void LateUpdate() {
			if (_phoneAnimator != null)
			{		
				// The badge is reapplied only in Idle, so states other than Idle can set the
				// group's alpha without being overridden each frame.
				if ( _phoneAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle") )
				{
					if (pendingItems > 0) {
						cg.alpha = 1.0f;
						pendingItemsCount.text = pendingItems.ToString ();
					} else {
						cg.alpha = 0.0f;
					}
				}

			}
		}
		
		private int GetPendingItemsCount ()
		{
			return relationSharedModel.GetPendingNotificationsCount () + partyInvitationSharedModel.GetPendingInvitesCount ();
		}
	}
}
