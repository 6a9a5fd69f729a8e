/*
 * Phone menu panel whose open override performs no work at all.
 */
namespace TabTale.CityGirl
{
    public class PhoneMainMenuView : PhonePanelView
    {
        #region Private Methods
        protected override void OnOpenPanel()
        {
        }
        #endregion
    }
}
