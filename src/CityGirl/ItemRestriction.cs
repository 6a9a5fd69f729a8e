/*
 * Names the restriction kinds an item requirement can take, as fixed strings.
 */
namespace TabTale.CityGirl
{
	[System.Serializable]
	public class ItemRestriction
	{
		public const string Outfit = "Outfit";
		public const string Makeup = "Makeup";
		public const string SpecificOutfit = "Specific Outfit";
	}
}
