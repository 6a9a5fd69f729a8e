// Stand-in for the sign-in area's prefab assets (see Prefabs.cs): blank placeholders holding the views and the
// fields their code reads.
using TabTale.CityGirl;

namespace Player
{
    public static partial class Prefabs
    {
        /// <summary>The blocker shown while a Facebook login or connect waits for its answer.</summary>
        private static void BuildSignInLoadingDialog()
        {
            Prefab(BlockingLoadingDialogView.PATH, typeof(BlockingLoadingDialogView));
        }
    }
}
