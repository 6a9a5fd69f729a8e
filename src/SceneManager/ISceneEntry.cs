/*
 * Scene entry contract exposing whether entry has finished.
 */
namespace TabTale.SceneManager
{   
    public interface ISceneEntry 
    {
        bool Done { get; }
    }
}
