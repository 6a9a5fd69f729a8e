/*
 * String keys for the two outfit pack types that OutfitPackConfigData checks.
 */
namespace TabTale.CityGirl
{
	public class OutfitPack
	{
		public const string TopAndBottom = "TopAndBottom";
		public const string Dress = "Dress";
		
		public OutfitPack ()
		{
		}
	}
}
