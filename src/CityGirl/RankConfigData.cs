/*
 * Defines one rank from the "rank_config" table by name, follower count and the text shown on
 * reaching it; Clone copies every field.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class RankConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		public int index;
		public string name;
		/// <summary>
		/// Follower count tied to this rank, printed by ToLogString.
		/// </summary>
		public int followers;
		/// <summary>
		/// Text printed by ToLogString alongside the rank.
		/// </summary>
		public string rankUpText;

		public RankConfigData()
		{
		}

		public string GetTableName ()
		{
			return "rank_config";
		}

		public string GetId ()
		{
			return id;
		}

		public bool IsLocal ()
		{
			return isLocal;
		}

		public string ToLogString()
		{
			return "{ Rank: [" + index + "] \"" + name+"\" (id=" + id + ") followers=" + followers + " rankUpText=\"" + rankUpText + "\" }";
		}

		public IConfigData Clone()
		{
			RankConfigData newRankConfigData = new RankConfigData();
			newRankConfigData.id = id;
			newRankConfigData.isLocal = isLocal;
			newRankConfigData.index = index;
			newRankConfigData.name = name;
            newRankConfigData.rankUpText = rankUpText;
			newRankConfigData.followers = followers;
			return newRankConfigData;
		}
	}
}
