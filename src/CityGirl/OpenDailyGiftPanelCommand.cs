/*
 * Queues the daily gift panel as a string-typed modal handle with no data, through the inherited
 * modality manager.
 */
namespace TabTale.CityGirl
{
	public class OpenDailyGiftPanelCommand : OpenDialogCommand
	{
		public override void Execute()
		{	
			AppModalHandle <string> appModalHandle = new AppModalHandle <string>("DailyGift/DailyGift_Panel");
			modalityManager.Add(appModalHandle);
		}
	}
}
