/*
 * Config model for BuildingConfigData that adds nothing beyond what ConfigModel provides.
 */
namespace TabTale.CityGirl
{
	public class BuildingConfigModel : ConfigModel<BuildingConfigData>
    {
    }
}
