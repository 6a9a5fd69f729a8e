namespace TabTale.CityGirl
{
    /// <summary>
    /// The app's own information as a service. GameContext binds it as a singleton; no class of the
    /// game asks it anything yet, so it has no members.
    /// </summary>
    public interface IAppInfo
    {
    }

    public class AppInfoService : IAppInfo
    {
    }
}
