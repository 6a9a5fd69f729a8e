/*
 * Describes one level-up unlock: its category plus an optional text. LevelUpPanelView sets that
 * text only for Energy, where it holds the new max energy.
 */
namespace TabTale.CityGirl
{
    public class UnlockedItemData
    {
        public enum UnlockedItemType
        {
            Building,
            Shop,
            Makeup,
            Outfit,
            Energy
        }
        
        public UnlockedItemType itemType;
        public string extraParam;
        
        public UnlockedItemData(UnlockedItemType type, string extraParam = null)
        {
            itemType = type;
            this.extraParam = extraParam;
        }
    }
}
