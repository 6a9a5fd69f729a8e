/*
 * List view that builds StyleMeterTweetView items from StyleMeterTweetData.
 */
namespace TabTale.CityGirl
{
    public class StyleMeterTweetListView : GenericViewList<StyleMeterTweetView, StyleMeterTweetData>
    {
    }
}
