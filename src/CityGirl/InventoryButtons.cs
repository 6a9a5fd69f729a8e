namespace TabTale.CityGirl
{
	public class InventoryButtons : GameView
	{
		/// <summary>
		/// Deactivation stops the whole object, unlike the CanvasGroup fade used elsewhere.
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive(false);
		}
		
		public void Show()
		{
			gameObject.SetActive(true);
		}
	}
}
