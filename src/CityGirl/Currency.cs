/*
 * Holds the currency names as string constants. DailyBonusConfigModel uses Diamonds as its default
 * fallback reward type.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class Currency
	{	
		public const string Cash = "Cash";
		public const string Diamonds = "Diamonds";
		public const string Energy = "Energy";
		public const string EducationPoints = "EducationPoints";	
		public const string FitnessPoints = "FitnessPoints";
		public const string SocialPoints = "SocialPoints";
	}
}
