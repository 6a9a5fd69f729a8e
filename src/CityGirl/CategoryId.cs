namespace TabTale.CityGirl
{
	/// <summary>
	/// Category ids the code names directly; each matches a category_config id through ToString().
	/// </summary>
	public enum CategoryId
	{
		Body,
		Hair
	}
}
