/*
 * Holds three string constants, one per rv type name.
 */
namespace TabTale.CityGirl
{
	public class RvType
	{
		public const string Party = "party";
		public const string JobStartBonus = "jobStartBonus";
		public const string JobExtendBonus = "jobExtendBonus";	
	}
}
