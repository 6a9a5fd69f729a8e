/*
 * Base HUD view that shows one animated integer and collects flying reward items into it.
 * AddReward registers a reward and subscribes to its completion. On completion the view plays its
 * arrive animation and either dispatches the pending reward id or adds the amount directly. It
 * then raises OnCollectCompleteEvent, plays the sound and releases the reward to the object pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace TabTale.CityGirl
{
	public class HudPropertyView : GameView
	{
		public UIAnimtedInt animValue;
		public GameObject icon;
		public AudioClip collectSnd;

		private List<RewardItemView> rewards = new List<RewardItemView>();
		
		/// <summary>
		/// Initialised with empty handlers so raising the events needs no null check.
		/// </summary>
		public event Action<RewardItemView> OnCollectCompleteEvent = (t => {});
		public event Action OnValueUpdateCompleteEvent = () => {};

		[Inject]
		public CollectPendingRewardSignal collectPendingRewardSignal {get;set;}

		[Inject]
		public SfxChannel sfxChannel {get;set;}

		[Inject]
		public GlobalSounds globalSounds {get;set;}

		[Inject]
		public ObjectPool objectPool {get;set;}

		public int Value
		{
			get{return animValue.Value;}
			set{animValue.Value = value;}
		}

		public bool IsAnimEnabled
		{
			get{return animValue.IsAnimEnabled;}
			set{animValue.IsAnimEnabled = value;}
		}

		protected override void AddListeners ()
		{
			base.AddListeners ();
			animValue.ValueUpdateCompleteEvent += HandleValueUpdateCompleteEvent;
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			animValue.ValueUpdateCompleteEvent -= HandleValueUpdateCompleteEvent;
		}

		void HandleValueUpdateCompleteEvent ()
		{
			OnValueUpdateCompleteEvent();
		}

		public void AddReward(RewardItemView reward, bool suspendValue = true)
		{
			// A hidden view is reactivated to receive the reward unless a subclass overrides
			// ShouldShowOnCollect to return false.
			if( !this.gameObject.activeSelf && ShouldShowOnCollect() )
				gameObject.SetActive(true);
			
			rewards.Add(reward);
			reward.OnCollectCompleteEvent += OnCollectComplete;
		}

		protected virtual bool ShouldShowOnCollect()
		{
			return true;
		}

		void OnCollectComplete (RewardItemView reward)
		{
			DoCollectAnim();
			// -1 means no pending record, so the amount is added to the displayed value here
			// instead of going through the collect signal.
			if(reward.PendingId != -1)
			{
				collectPendingRewardSignal.Dispatch( reward.PendingId );
			}
			else
			{
				animValue.Value += reward.Amount;
			}

			OnCollectCompleteEvent (reward);
			if (collectSnd != null)
			{
				sfxChannel.Play(collectSnd);
			}
			RemoveReward (reward);
		}


		void DoCollectAnim()
		{
			Animator anim = GetComponent<Animator>();
			if (anim)
			{
				string animName = "UnitArrived";
				anim.StopPlayback();
				anim.SetTrigger(animName);
			}
		}

		public void RemoveReward(RewardItemView reward)
		{
			reward.OnCollectCompleteEvent -= OnCollectComplete;
			reward.StopAllAnims();
			rewards.Remove (reward);
			objectPool.Release(reward.gameObject);
		}

		public virtual void RemoveSuspendedValue(int val)
		{
			if (animValue!=null)
				animValue.RemoveSuspendedValue(val);
		}

		protected override void OnDestroy ()
		{
			// Iterates backwards because RemoveReward removes each entry from the list.
			for (int i=rewards.Count-1; i>= 0; i--)
			{
				RemoveReward(rewards[i]);
			}

			base.OnDestroy ();
		}
	}
}
