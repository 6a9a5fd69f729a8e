/*
 * Holds per-level tuning for one row of the level config table: XP needed for the next level,
 * energy cap, job timeout, max style, style meter and party factors, a job progress bar value,
 * energy reward, and four reward ids. ToLogString prints most fields, leaving out id and maxStyle.
 * Clone copies every field; all of them are ints, strings or bools, so the copy shares nothing
 * that can be changed.
 */
namespace TabTale.CityGirl
{
	[System.Serializable]
	public class LevelConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		
		public int index;
		public int xpToNext;
		public int maxEnergy;
		public int jobTimeout;
        public int maxStyle;
        /// <summary>
        /// These defaults (100 for both factors, 1 for jobProgressBar and perEnergyJobReward, empty
        /// strings for the reward ids) apply only to a record built in code or to one whose source
        /// leaves the field out.
        /// </summary>
        public int styleMeterFactor = 100; 
		public string levelUpText = string.Empty;
		public int partyFactor = 100;

		public int jobProgressBar = 1;
		public int perEnergyJobReward = 1;

		public string jobStar2RewardId = string.Empty;
		public string jobStar3RewardId = string.Empty;
		public string basePartyRewardId = string.Empty;
		public string basePartyFaceOffRewardId = string.Empty;

		public string GetTableName() { return "level_config"; }
		public string GetId() { return id; }
        public bool IsLocal() { return isLocal; }
		public string ToLogString() { return "{ Level: [" + index + "] xpToNext=" + xpToNext + " maxEnergy=" + maxEnergy + " styleMeterFactor=" + styleMeterFactor + " partyFactor=" + partyFactor + " levelUpText=\"" + levelUpText + "\" jobProgressBar=" + jobProgressBar + " jobTimeout=" + jobTimeout  + " perEnergyJobReward=" + perEnergyJobReward + " jobStar2RewardId=" + jobStar2RewardId + " jobStar3RewardId=" + jobStar3RewardId + " basePartyRewardId=" + basePartyRewardId + " basePartyFaceOffRewardId=" + basePartyFaceOffRewardId + " }"; }


		/// <summary>
		/// Fields are copied in a different order from their declarations. Add any new field here,
		/// or clones will silently fall back to its default.
		/// </summary>
		public IConfigData Clone()
		{
			LevelConfigData newData = new LevelConfigData();
			
			newData.id = this.id;
			newData.isLocal = this.isLocal;
			
			newData.index = this.index;
			newData.xpToNext = this.xpToNext;
			newData.maxEnergy = this.maxEnergy;
            newData.styleMeterFactor = this.styleMeterFactor;
			newData.partyFactor = partyFactor;
			newData.maxStyle = this.maxStyle;
			newData.levelUpText = this.levelUpText;
			newData.jobProgressBar = this.jobProgressBar;
			newData.jobTimeout = this.jobTimeout;
			newData.perEnergyJobReward = this.perEnergyJobReward;
			newData.jobStar2RewardId = this.jobStar2RewardId;
			newData.jobStar3RewardId = this.jobStar3RewardId;
			newData.basePartyRewardId = this.basePartyRewardId;
			newData.basePartyFaceOffRewardId = this.basePartyFaceOffRewardId;
			
			return newData;
		}
	}
}
