/*
 * Treats a cost as valid only when it exists and has a non-empty type.
 */
namespace TabTale.CityGirl
{
	public static class CostDataExtensions
	{
		public static bool IsValid(this CostData _this)
		{
			return _this != null && !_this.type.IsNullOrEmpty();
		}
	}
}
