/*
 * Names the four careers as string constants.
 */
namespace TabTale.CityGirl
{
	public class CareerType
	{
		public const string Film = "Film";
		public const string Music = "Music";
		public const string Media = "Media";
		public const string Fashion = "Fashion";
	}
}
