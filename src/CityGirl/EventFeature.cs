/*
 * String constants for the event feature types that EventFeatureData.IsOfType compares against a
 * feature config's type.
 */
namespace TabTale.CityGirl
{
    public class EventFeature // Data Manager type
    {
         //types:
        public const string EventType = "EventType";
        public const string Location = "Location";
        public const string Theme = "Theme";
        public const string Catering = "Catering";
        public const string DressCode = "DressCode"; 
        public const string ExtraEvent = "ExtraEvent";
    }    
}
