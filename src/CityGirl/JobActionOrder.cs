/*
 * Lists the allowed string values for a job's action order.
 */
namespace TabTale.CityGirl
{
	[System.Serializable]
	public class JobActionOrder
	{
		public const string Random = "Random";
		public const string HalfRandom = "HalfRandom";
		public const string Ordered = "Ordered";
	}
}
