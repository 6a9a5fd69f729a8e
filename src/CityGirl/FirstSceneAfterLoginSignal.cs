/*
 * ArmedSignal subclass; the model-sync command arms it just before switching to the opening scene.
 */
namespace TabTale.CityGirl
{
	public class FirstSceneAfterLoginSignal : ArmedSignal
	{}
}
