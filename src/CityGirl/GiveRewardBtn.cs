using System;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A gift to tap: the first tap gives its reward (a reward id, created as pending rewards, or a
	/// list of reward items) flying from the gift, and tells OnGiveRewardEvent listeners.
	/// </summary>
	public class GiveRewardBtn : GameView
	{
		[Inject]
		public CreateRewardRequestSignal createRewardRequestSignal { get; set; }

		[Inject]
		public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }

		[Inject]
		public SfxChannel sfxChannel { get; set; }

		[Inject]
		public GlobalSounds globalSounds { get; set; }

		public event Action<GiveRewardBtn> OnGiveRewardEvent = delegate { };

		private string _rewardId;
		private IList<RewardItemData> _rewards;
		private bool _given;

		public void Init(string rewardId)
		{
			_rewardId = rewardId;
			_rewards = null;
			_given = false;
		}

		public void Init(IList<RewardItemData> rewards)
		{
			_rewards = rewards;
			_rewardId = null;
			_given = false;
		}

		/// <summary>
		/// Called by the gift's button; later taps do nothing.
		/// </summary>
		public void OnClick()
		{
			if (_given)
				return;
			_given = true;
			if (_rewards != null)
				givePickupRewardsSignal.Dispatch(new PickupRewardData(_rewards, transform.position));
			else if (!string.IsNullOrEmpty(_rewardId))
				createRewardRequestSignal.Dispatch(_rewardId, transform.position, false);
			sfxChannel.Play(globalSounds.rewardSound);
			OnGiveRewardEvent(this);
		}
	}
}
