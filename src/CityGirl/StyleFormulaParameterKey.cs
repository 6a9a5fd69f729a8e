/*
 * Holds the string keys used to look up style-formula parameters, grouped as day factors, overuse
 * factors, group multipliers, hot-zone height, reward and party dress-code values. The fields are
 * static but neither readonly nor const, so any code can reassign them at run time. Look-ups
 * depend on the string values, not on the field names.
 */
namespace TabTale.CityGirl
{
    public class StyleFormulaParameterKey
    {
        public static string	YesterdayFactor = "StyleFormulaParameter_YesterdayFactor";
		public static string 	NewFactorDay1 = "StyleFormulaParameter_NewFactorDay1";
		public static string 	NewFactorDay2 = "StyleFormulaParameter_NewFactorDay2";

		
		public static string 	OveruseFactor_AgeModifier = "StyleFormulaParameter_OveruseFactor_AgeModifier";
		public static string 	OveruseFactor_PreviousUseModifer = "StyleFormulaParameter_OveruseFactor_PreviousUseModifer";
		public static string 	OveruseFactor_LowerCap = "StyleFormulaParameter_OveruseFactor_LowerCap";

		public static string 	OutfitGroupMultiplier = "StyleFormulaParameter_OutfitGroupMultiplier";
		public static string 	AccessoriesGroupMultiplier = "StyleFormulaParameter_AccessoriesGroupMultiplier";
		public static string 	MakeupGroupMultiplier = "StyleFormulaParameter_MakeupGroupMultiplier";

	    public static string HotZoneHeight = "StyleFormulaParameter_HotZoneHeight";

		/// <summary>
		/// The field name and its string value spell the reward word differently; look-ups use the
		/// value.
		/// </summary>
		public static string DaimondsReward = "StyleFormulaParameter_DiamondsReward";

		/// <summary>
		/// These three party dress-code keys have no StyleFormulaParameter_ prefix, unlike the keys
		/// above.
		/// </summary>
		public static string PartyStyleDressCodeBonus = "PartyStyleDressCodeBonus";
		public static string PartyStyleDressCodePenalty = "PartyStyleDressCodePenalty";
		public static string PartyStyleOverAllDressCodeBonus = "PartyStyleOverAllDressCodeBonus";
    
    }
}
