/*
 * Categories of scene, from technical to testing.
 */
namespace TabTale.SceneManager
{
    public enum SceneType
    {
        Technical,
        Menu,
        Gameplay,
        Advertising,
        Testing
    }
}
