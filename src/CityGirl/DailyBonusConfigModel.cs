/*
 * Exposes daily bonus settings by looking up rows in _configs by a fixed id. Each getter takes the
 * first row with that id, so later duplicates are ignored. When no row matches, the getter returns
 * a hard-coded default. Numeric getters run int.Parse on the stored text, so a row that is present
 * but not numeric throws FormatException instead of falling back. DailyGiftPoolConfigModel reads
 * the fallback reward settings from here.
 */
using System.Linq;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class DailyBonusConfigModel : ConfigModel<DailyBonusConfigData>
    {
        public int GetAnotherGiftPriceForIndex(int index)
        {
            // The key has the index appended: index 2 looks up "anotherGiftPrice2". A missing row
            // prices the gift at 10000.
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "anotherGiftPrice" + index);
            return dailyBonusConfigData == null ? 10000 : int.Parse(dailyBonusConfigData.value);
        }

        public string GetPickFirstBoxHelpText()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "pickFirstBoxHelpText");
            return dailyBonusConfigData == null ? string.Empty : dailyBonusConfigData.value;
        }

        public string GetPickAnotherBoxHelpText()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "pickAnotherBoxHelpText");
            return dailyBonusConfigData == null ? string.Empty : dailyBonusConfigData.value;
        }
        public string GetRewardDayBoxHelpText()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "rewardDayBoxHelpText");
            return dailyBonusConfigData == null ? string.Empty : dailyBonusConfigData.value;
        }

        public string GetComeBackHelpText()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "comeBackHelpText");
            return dailyBonusConfigData == null ? string.Empty : dailyBonusConfigData.value;
        }

        public int GetMinAmountFashionItems()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "minAmountFashionItems");
            // With no rows, the fashion item count range defaults to 1 through 4.
            return dailyBonusConfigData == null ? 1 : int.Parse(dailyBonusConfigData.value);
        }

        public int GetMaxAmountFashionItems()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "maxAmountFashionItems");
            return dailyBonusConfigData == null ? 4 : int.Parse(dailyBonusConfigData.value);
        }

        public string GetDailyBonusTutorialMissionId()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "tutorialMissionId");
            return dailyBonusConfigData == null ? string.Empty : dailyBonusConfigData.value;
        }

        public int GetDailyBonusTutorialMinSession()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id == "tutorialMinSession");
            // With no row, the tutorial minimum session defaults to 2.
            return dailyBonusConfigData == null ? 2 : int.Parse(dailyBonusConfigData.value);
        }

        public string GetDailyBonusFallbackRewardType()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id== "fallBackRewardType");
            // Defaults to Currency.Diamonds with a value of 5 (below). GetSpecialItemsForDay swaps
            // these in for dress items the player already owns.
            return dailyBonusConfigData == null ? Currency.Diamonds : dailyBonusConfigData.value;
        }

        public int GetDailyBonusFallbackRewardValue()
        {
            DailyBonusConfigData dailyBonusConfigData =  _configs.FirstOrDefault(x => x.id== "fallBackRewardValue");
            return dailyBonusConfigData == null ? 5 :  int.Parse(dailyBonusConfigData.value);
        }
    }
}
