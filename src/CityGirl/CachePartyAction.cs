/*
 * Prepares a party before it is shown. A coroutine waits for the party service, then instantiates
 * the theme and catering prefabs and loads the music. It starts avatars for every other guest who
 * accepted or attended, runs the base avatar caching, and then caches the local player's own
 * avatar assets. The objects and the clip are exposed through read-only properties, and GetAvater
 * finds loaded guest avatars by player id, so both only hold results once Load has run to its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
    public class CachePartyAction : CityGirl.AvatarSystem.CacheAvatarAction, TabTale.SceneManager.ISceneLoadAction
    {
        private GameObject _thameGo;
        private GameObject _cateringGo;
        private AudioClip _music;
        /// <summary>
        /// Holds one loader per other guest's avatar; Load waits on its IsDone and GetAvater
        /// searches its loaders.
        /// </summary>
        private ResourcesLoader<AvatarData, AvatarSystem.PlayerAvatar> _avatarAssetsLoader =
            new ResourcesLoader<AvatarData, TabTale.CityGirl.AvatarSystem.PlayerAvatar>();

        [Inject]
        public PartyService partyService { get; set; }

        public GameObject ThameGo { get { return _thameGo; } }
        public GameObject CateringGo { get { return _cateringGo; } }
        public AudioClip Music { get { return _music; } }

        protected override IEnumerator Load()
        {

            // Polls once per frame until the party service finishes loading, because PartyData is
            // read right after.
            while (partyService.IsLoadingParty)
            {
                yield return null;
            }

            // With no one attending, the coroutine ends here and ThameGo, CateringGo and Music
            // stay null.
            if (partyService.PartyData.NoOneCame())
            {
                Logger.LogError("CachePartyAction", "NoOneCame to this party!!!!");
                yield break;
            }

            string themePath = EventFeatureData.GetAssetPath(partyService.PartyData.theme, "Theme");
            string musicPath = EventFeatureData.GetMusicPath(partyService.PartyData.theme);
            string cateringPath = EventFeatureData.GetAssetPath(partyService.PartyData.catering, "Catering");

            // Theme and catering share one multi-resource loader keyed by path, while the music
            // uses a single-asset loader; the loop below waits for both.
            var partyAssetsLoader = new ResourcesLoader<GameObject>();
            var partyMusicLoader = new ResourceLoader<AudioClip>();
            partyAssetsLoader.Add(themePath);
            partyAssetsLoader.Add(cateringPath);
            partyMusicLoader.Load(musicPath);

            while (!partyAssetsLoader.IsDone || !partyMusicLoader.IsDone)
            {
                yield return null;
            }

            // A missing prefab is logged and its property stays null, while loading continues with
            // the other assets.
            var thamePrefab = partyAssetsLoader.Get(themePath);
            if (thamePrefab == null)
            {
                Logger.LogError("CachePartyAction", "Load cannot find resource " + themePath);
            }
            else
            {
                _thameGo = GameObject.Instantiate(thamePrefab);
            }

            var cateringPrefab = partyAssetsLoader.Get(cateringPath);
            if (cateringPrefab == null)
            {
                Logger.LogError("CachePartyAction", "Load cannot find resource " + cateringPath);
            }
            else
            {
                _cateringGo = GameObject.Instantiate(cateringPrefab);
            }

            _music = partyMusicLoader.Asset;
            AvatarData localPlayerData = null;
            // Guests who have not accepted or attended are skipped. The player's own entry only
            // records avatar data, and every other guest's avatar is shown under this transform in
            // the MainIdle pose and tracked by the loader.
            foreach (var guest in partyService.PartyData.guests)
            {
                if (!guest.IsAcceptedOrAttended())
                {
                    continue;
                }

                if (guest.guestId != partyService.GetPlayerID())
                {
                    AvatarData avatarData = new AvatarData();
                    avatarData.SetData(guest.guestId, guest.makeupItems, guest.outfitItems);
                    _avatarAssetsLoader.Add(this.avatarEngine.ShowAvatar(avatarData, AvatarSystem.AvatarShowParameters.Create(transform, AvatarSystem.AvatarPose.MainIdle, null, 0)));
                }
                else
                {
                    localPlayerData = new AvatarData();
                    localPlayerData.SetData(guest.guestId, guest.makeupItems, guest.outfitItems);
                }
            }

            while (!_avatarAssetsLoader.IsDone)
            {
                yield return null;
            }
            // save for local player only when npc avatars are loaded

            var baseEnumerator = base.Load();
            // The base enumerator is stepped by hand and each Current is re-yielded, so the base
            // caching runs inside this coroutine's frames.
            while (baseEnumerator.MoveNext())
            {
                yield return baseEnumerator.Current;
            }

            if (localPlayerData != null)
            {
                // GetPrefabsCacher returns a callable that produces an enumerator; it is invoked
                // at once and drained the same way as the base step.
                var localAvatarItemsCacher = avatarEngine.GetPrefabsCacher(localPlayerData.GetAssetPaths())();
                while (localAvatarItemsCacher.MoveNext())
                {
                    yield return localAvatarItemsCacher.Current;
                }
            }

            // Yields ten more frames before the load counts as finished.
            for (int i = 0; i < 10; i++)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Returns the asset of the first loader whose data has the given PlayerId, or null if none
        /// matches; the local player never has a loader here.
        /// </summary>
        public CityGirl.AvatarSystem.PlayerAvatar GetAvater(string id)
        {
            foreach (var loader in _avatarAssetsLoader.Loaders)
            {
                if (loader.Data.PlayerId == id)
                {
                    return loader.Asset;
                }
            }

            return null;
        }

    }
}
