// Stand-in for the avatar engine's prefab assets (see Prefabs.cs): a blank avatar holding the avatar components and
// the doll's fields their code reads (a body mesh on one bone; no art or animation), for other players and for the local
// player, and a blank item prefab and thumbnail for each outfit and makeup item of the game data. AvatarEngine takes
// the avatars as serialized fields (Program.cs hands them over).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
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
            // The animated model passes its clips' events on (the selfie's); there are no clips, so a test sends them.
            LocalPlayerAvatar.AddComponent<AnimationEventHandler>();
            // A blank item and a blank thumbnail (a UI image) for each outfit and makeup item asset the game data names.
            foreach (var item in GameData("outfit_item_config").Concat(GameData("makeup_item_config")))
            {
                string asset = (string)item["itemProperty"]["asset"];
                Prefab(asset, typeof(DressupItem));
                Prefab(TabTale.CityGirl.ItemPropertyData.GetAssetThumb(asset), typeof(RectTransform), typeof(UnityEngine.UI.Image));
            }
        }

        /// <summary>The rows of a game data table (src/GameData/config, beside the resources), or none.</summary>
        private static IEnumerable<JsonNode> GameData(string table)
        {
            string file = Path.Combine(Resources.RootPath, "..", "GameData", "config", table + ".json");
            return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsArray() : Enumerable.Empty<JsonNode>();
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
