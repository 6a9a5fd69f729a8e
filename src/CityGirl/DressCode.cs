/*
 * String constants naming the dress-code types FreeStyle, Streetwear, SmartCasual and Cocktail.
 */
namespace TabTale.CityGirl
{
    public class DressCode // Data Manager type
    {
         //types:
        public const string FreeStyle = "FreeStyle";
        public const string Streetwear = "Streetwear";
        public const string SmartCasual = "SmartCasual";
        public const string Cocktail = "Cocktail";
    }    
}
