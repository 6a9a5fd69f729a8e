// Stand-in for the party scene's assets (see Prefabs.cs): a blank prefab for each party theme and catering of the game
// data, and a blank music clip for each theme, under the paths CachePartyAction loads.
using TabTale.CityGirl;
using UnityEngine;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildPartyScene()
        {
            foreach (var feature in GameData("event_feature_config"))
            {
                string id = (string)feature["id"], type = (string)feature["type"];
                if (type == EventFeature.Theme || type == EventFeature.Catering)
                    Prefab(EventFeatureData.GetAssetPath(id, type));
                if (type == EventFeature.Theme)
                    Resources.Register(EventFeatureData.GetMusicPath(id), new AudioClip { name = id });
            }
        }
    }
}
