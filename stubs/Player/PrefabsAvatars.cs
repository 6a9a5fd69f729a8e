// Stand-in for the avatar engine's prefab assets (see Prefabs.cs): a blank avatar holding the avatar components and
// the doll's fields their code reads (a body mesh on one bone; no art or animation), and blank item prefabs for the outfit the
// visit test's host wears. AvatarEngine takes the avatar as a serialized field (Program.cs hands it over). The local player's
// avatar (localPlayerPrefab) is left out: with it, every outfit change waits for item prefabs that aren't shipped.
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace Player
{
    public static partial class Prefabs
    {
        /// <summary>The other players' avatar (AvatarEngine.playerPrefab).</summary>
        public static GameObject PlayerAvatar { get; private set; }

        /// <summary>The local player's avatar (AvatarEngine.localPlayerPrefab).</summary>
        public static GameObject LocalPlayerAvatar { get; private set; }

        private static void BuildAvatars()
        {
            PlayerAvatar = Avatar(typeof(PlayerAvatar));
            LocalPlayerAvatar = Avatar(typeof(LocalPlayerAvatar));
            // A blank item for each outfit and makeup item asset the game data names.
            string config = System.IO.Path.Combine(Resources.RootPath, "..", "GameData", "config");
            foreach (var table in new[] { "outfit_item_config.json", "makeup_item_config.json" })
            {
                string file = System.IO.Path.Combine(config, table);
                if (!System.IO.File.Exists(file)) continue;
                foreach (var item in System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(file)).AsArray())
                    Prefab((string)item["itemProperty"]["asset"], typeof(DressupItem));
            }
        }

        private static GameObject Avatar(System.Type avatar)
        {
            var p = new GameObject(avatar.Name, typeof(Animator), typeof(AvatarDoll), avatar, typeof(PlayerAnimationController));
            var doll = p.GetComponent<AvatarDoll>();
            doll.locationMarkers = new AvatarDoll.LocationMarker[0];
            // The body: a mesh on a one-bone skeleton, which the doll snapshots to hang items on.
            var body = Child<SkinnedMeshRenderer>(p, "Body");
            body.rootBone = new GameObject("Root").transform;
            body.rootBone.SetParent(body.transform);
            doll.bodyRoot = body.transform;
            return p;
        }
    }
}
