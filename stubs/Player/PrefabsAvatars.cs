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

        private static void BuildAvatars()
        {
            var p = new GameObject("PlayerAvatar", typeof(Animator), typeof(AvatarDoll), typeof(PlayerAvatar), typeof(PlayerAnimationController));
            var doll = p.GetComponent<AvatarDoll>();
            doll.locationMarkers = new AvatarDoll.LocationMarker[0];
            // The body: a mesh on a one-bone skeleton, which the doll snapshots to hang items on.
            var body = Child<SkinnedMeshRenderer>(p, "Body");
            body.rootBone = new GameObject("Root").transform;
            body.rootBone.SetParent(body.transform);
            doll.bodyRoot = body.transform;
            PlayerAvatar = p;
            foreach (var item in new[] { "Feet/AnkleBoots/AnkleBoots", "Skirt/DenimSkirt/DenimSkirt", "Torso/CropTop/CropTop" })
                Prefab("OutfitItems/" + item, typeof(DressupItem));
        }
    }
}
