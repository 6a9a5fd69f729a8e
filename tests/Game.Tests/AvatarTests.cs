/*
 * Tests for the avatar and scene-camera code. Each test builds a small scene of game objects and
 * components by hand, calls the code under test directly or runs engine frames with zero delta,
 * then checks transforms, lookup tables or the item-binding state. The skirt tests share one
 * helper that builds a skeleton and a matching item, so the binding tests differ only in their
 * sequence of attach, cover, expose, hide and show calls.
 */
using TabTale;
using TabTale.CityGirl;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AvatarTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test starts from a reset engine loop.
        /// </summary>
        public AvatarTests()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// With orthographicSize 5 the view is 5 units high on each side of the camera, and 5 *
        /// aspect wide on each side, aspect being the screen's width over its height.
        /// </summary>
        static Camera OrthographicCamera(Vector3 position)
        {
            var camera = new GameObject("camera").AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            camera.transform.position = position;
            return camera;
        }

        static Edges SceneEdges(float halfWidth, float halfHeight)
        {
            // Each field is set in turn because the struct local has no other initialisation; all
            // four must be set before it can be returned.
            Edges edges;
            edges.left = new Vector3(-halfWidth, 0f, 0f);
            edges.right = new Vector3(halfWidth, 0f, 0f);
            edges.top = new Vector3(0f, halfHeight, 0f);
            edges.bottom = new Vector3(0f, -halfHeight, 0f);
            return edges;
        }

        [Fact]
        public void LeaveHomeCamera_PastTheLeftEdge_IsMovedBackInside()
        {
            // The scene camera never shows beyond the scene edges.
            var camera = OrthographicCamera(new Vector3(-9f, 0f, -10f));
            // At aspect 1 this is 5, so a view centred at -9 would reach -14, past the left edge
            // at -10.
            float halfViewWidth = 5f * camera.aspect;

            // The two flags turn on the x and y clamps, as the test below shows: with the second
            // one false, y is left alone.
            var fix = CameraUtils.FixCameraToBoundries(camera, camera.transform, SceneEdges(10f, 10f), true, true);

            Assert.Equal(-10f + halfViewWidth, camera.transform.position.x, 3);
            // The returned vector is the offset the camera moved. At aspect 1 the camera goes from
            // -9 to -5, so fix.x is 4.
            Assert.Equal(-10f + halfViewWidth + 9f, fix.x, 3);
            Assert.Equal(0f, fix.y);
        }

        [Fact]
        public void CameraFix_SceneNarrowerThanView_CentresAndSkipsLockedAxis()
        {
            // The scene is 1 unit wide on each side, narrower than the 5 * aspect half-view, so no
            // position can keep the view inside. The camera is centred at x 0 instead, while y 30
            // is kept because its clamp is off.
            var camera = OrthographicCamera(new Vector3(0.7f, 30f, -10f));

            CameraUtils.FixCameraToBoundries(camera, camera.transform, SceneEdges(1f, 10f), true, false);

            Assert.Equal(0f, camera.transform.position.x, 3);
            Assert.Equal(30f, camera.transform.position.y);
        }

        [Fact]
        public void CustomizationTargets_UnknownIdIsNullTarget_HairBindsLipsOnlyTint()
        {
            // Makeup config targets map to doll slots.
            Assert.Same(CustomizationTarget.NullTarget, CustomizationTarget.IdToTarget("Tattoo"));
            // A null id maps to the same shared NullTarget as an unknown one, not to a null
            // reference.
            Assert.Same(CustomizationTarget.NullTarget, CustomizationTarget.IdToTarget(null));
            Assert.Equal(new[] { AttachmentPoint.Hair }, CustomizationTarget.IdToTarget("Hair").AttachmentPoints);
            // Lips hangs nothing on the doll but has colour properties, so it only tints.
            Assert.Empty(CustomizationTarget.Lips.AttachmentPoints);
            Assert.NotEmpty(CustomizationTarget.Lips.ColorProperties);
        }

        [Fact]
        public void OutfitTargets_HatSitsOnTheHeadApartFromEaringsAndPurse()
        {
            Assert.Equal("Hat", OutfitTarget.Hat.Name);
            Assert.Equal(new[] { AttachmentPoint.Head }, OutfitTarget.Hat.AttachmentPoints);
            // A hat overlaps only itself, so putting it on removes no earrings or purse.
            Assert.Equal(new[] { OutfitTarget.Hat }, OutfitTarget.Hat.GetOverlappingTargets());
            Assert.Contains(OutfitTarget.Purse, OutfitTarget.Targets);
        }

        [Fact]
        public void SceneCamera_Perspective_StandsBackSoTheViewFramesTheGivenSize()
        {
            var camera = new GameObject("camera").AddComponent<Camera>();
            camera.fieldOfView = 40f;
            var sceneCamera = camera.gameObject.AddComponent<SceneCamera>();
            sceneCamera.orthographicSize = 10f;
            sceneCamera.gameStateModel = new GameStateModel();
            sceneCamera.gameStateModel.StartGame();

            // A zero-length frame lets SceneCamera place the camera, after StartGame.
            EngineLoop.Frame(0f);

            float distance = -camera.transform.position.z;
            // The top centre of the viewport at the camera's distance must sit at world y 5. For
            // an unrotated camera at y 0, that needs a distance of 5 / tan 20°, about 13.74.
            Assert.Equal(5f, camera.ViewportToWorldPoint(new Vector3(0.5f, 1f, distance)).y, 3);
        }

        [Fact]
        public void BindingKeys_SameDollAndResource_AreOneCacheKey()
        {
            var doll = new GameObject("doll").AddComponent<AvatarDoll>();
            var other = new GameObject("other").AddComponent<AvatarDoll>();

            // Equal doll and path give equal keys and equal hash codes, so a dictionary treats
            // them as one entry.
            Assert.Equal(new BindingKey(doll, "Outfit/Top1"), new BindingKey(doll, "Outfit/Top1"));
            Assert.Equal(new BindingKey(doll, "Outfit/Top1").GetHashCode(), new BindingKey(doll, "Outfit/Top1").GetHashCode());
            Assert.NotEqual(new BindingKey(doll, "Outfit/Top1"), new BindingKey(other, "Outfit/Top1"));
            Assert.NotEqual(new BindingKey(doll, "Outfit/Top1"), new BindingKey(doll, "Outfit/Top2"));
        }

        /// <summary>
        /// A skeleton root/hips/spine and an item whose root repeats root/hips and adds a skirt under
        /// hips: the skirt is the item's one part, hung on the skeleton's hips.
        /// </summary>
        static IDressupItemBinding SkirtBinding(out Transform hips)
        {
            var skeleton = new GameObject("root").transform;
            hips = new GameObject("hips").transform;
            hips.SetParent(skeleton, false);
            new GameObject("spine").transform.SetParent(hips, false);

            // The item's own "hips" repeats a skeleton bone. The skirt under it has no match in
            // the skeleton, so FindParts makes it the item's part.
            var itemGo = new GameObject("SkirtItem");
            var item = itemGo.AddComponent<DressupItem>();
            var itemHips = new GameObject("hips").transform;
            itemHips.SetParent(itemGo.transform, false);
            new GameObject("skirt").transform.SetParent(itemHips, false);

            var doll = new GameObject("doll").AddComponent<AvatarDoll>();
            // The skirt is later expected to take this layer from the doll.
            doll.gameObject.layer = 8;
            var parts = AttachmentResolver.FindParts(new TreeSnapshot(skeleton), item);
            return DressupItemBinding.Create(doll, item, parts);
        }

        static bool SkirtOn(Transform hips)
        {
            return hips.Find("skirt") != null;
        }

        [Fact]
        public void CloseDressing_ItemPartHangsOnItsBone_OnlyWhileAttachedShownAndUncovered()
        {
            // A worn item shows on the avatar; a covering item (a coat over a top) hides it until
            // every cover is removed.
            Transform hips;
            var binding = SkirtBinding(out hips);
            // Before Attach the binding already knows its bone but hangs nothing on it.
            Assert.Equal(new[] { hips }, binding.ActiveBones);
            Assert.False(SkirtOn(hips));

            binding.Attach();
            Assert.True(SkirtOn(hips));
            Assert.Equal(8, hips.Find("skirt").gameObject.layer);

            // Two covers are added at once. Each check that expects the skirt gone runs after a
            // frame, but the check after the last Expose runs without one, so showing takes effect
            // at once.
            binding.Cover(2);
            EngineLoop.Frame(0f);
            Assert.False(SkirtOn(hips));
            binding.Expose();
            EngineLoop.Frame(0f);
            // One cover is still left, so the skirt stays off.
            Assert.False(SkirtOn(hips));
            binding.Expose();
            Assert.True(SkirtOn(hips));

            binding.Hide();
            EngineLoop.Frame(0f);
            Assert.False(SkirtOn(hips));
            // Show and Detach in the same frame leave the skirt off.
            binding.Show();
            binding.Detach();
            EngineLoop.Frame(0f);
            Assert.False(SkirtOn(hips));
        }

        [Fact]
        public void ItemBinding_ExposeBelowZero_DoesNotLeaveACoverBehind()
        {
            Transform hips;
            var binding = SkirtBinding(out hips);
            binding.Attach();

            // Exposing 3 with no covers must not push the count below zero. Otherwise the later
            // Cover would leave a negative count and the skirt would not show.
            binding.Expose(3);
            binding.Cover();
            binding.Expose();

            Assert.Equal(0, binding.CoverCount);
            Assert.True(SkirtOn(hips));
        }
    }
}
