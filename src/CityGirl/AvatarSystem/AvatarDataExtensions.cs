/*
 * Extension methods that turn an item's stored target id into CustomizationTarget or OutfitTarget
 * objects, and list the outfit targets an outfit item interferes with.
 */
using System.Linq;

namespace TabTale.CityGirl.AvatarSystem
{
    public static class ItemPropertyDataExtensions
    {
        public static CustomizationTarget GetAvatarTarget(this ItemPropertyData _this)
        {
            return CustomizationTarget.IdToTarget(_this.target);
        }
    }
		 
    public static class OutfitItemDataExtensions
    {
        public static OutfitTarget GetAvatarTarget(this OutfitItemData _this)
        {
            return OutfitTarget.IdToTarget(_this.GetConfig().itemProperty.target);
        }

        public static System.Collections.Generic.IEnumerable<OutfitTarget> GetObscuredTargets(this OutfitItemData _this)
        {
            string targetsString = _this.GetConfig().itemProperty.interfereWithTargets;

            if (targetsString == null || targetsString == string.Empty)
                return OutfitTarget.EmptyList;

            // Keeps each target whose Name occurs anywhere in the string, by substring test rather
            // than by splitting; the filter runs lazily when enumerated.
            return OutfitTarget.Targets.Where(t => targetsString.Contains(t.Name));
        }
    }

}
