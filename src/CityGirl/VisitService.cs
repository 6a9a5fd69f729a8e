/*
 * Fetches and parses other players' avatar data for visits, and uploads visit selfies, visit
 * details and grades. Every request goes through a ConnectionHandler created in Init. Avatar
 * requests run as tasks, and ParseGetAvatarData is their shared parser. A random visit, sent with
 * an empty player id, stores its result in RandomVisitData. A named visit stores its result in
 * _visitDataList under the player id. When a task completes, its entry is copied into VisitData,
 * dispatched on AvatarDataReceivedSignal and passed to the optional handler. Uploads and downloads
 * run as coroutines, and promises report the outcome where a method returns one.
 */
using LitJson;
using RSG;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class VisitService
    {

        [Inject]
        public DAL dal { get; set; }


        [Inject]
        public ModelSyncService modelSync { get; set; }

        [Inject]
        public AvatarDataReceivedSignal dataReceived { get; set; }


        /// <summary>
        /// When set, CanVisit returns true whatever the tutorial state.
        /// </summary>
        public bool DebugEnableVisit;

        /// <summary>
        /// Created in Init; every server request in this class goes through it.
        /// </summary>
        private ConnectionHandler _connectionHandler;

        protected int _loggerModule;

        /// <summary>
        /// Holds parsed data for named visits only between parsing and task completion;
        /// RequestAvatarData reads the entry and then removes it.
        /// </summary>
        private DefaultingDictionary<string, VisitData> _visitDataList = new DefaultingDictionary<string, VisitData>();

        [Inject]
        public OutfitItemConfigModel outfitItemConfigModel { get; set; }

        [Inject]
        public MakeupItemConfigModel makeupItemConfigModel { get; set; }

        [Inject]
        public VisitSharedModel visitSharedModel { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public LookupStateModel lookupStateModel { get; set; }

        [Inject]
        public VisitParameterConfigModel visitParameterConfigModel { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        /// <summary>
        /// Visiting is allowed once the visit tutorial has started, or at any time while
        /// DebugEnableVisit is set.
        /// </summary>
        public bool CanVisit()
        {
            if (DebugEnableVisit)
                return true;

            return tutorialStateModel.DidVisitTutorialStarted();
        }

        /// <summary>
        /// True only when the shared model has no pending visits.
        /// </summary>
        public bool ShouldGetFakeAvatarVisit => visitSharedModel.GetPendingVisitsCount() == 0;


        /// <summary>
        /// The avatar data delivered most recently by either request; GetRandomPlayerParams sends
        /// its player id as the last visited id.
        /// </summary>
        public VisitData VisitData { get; private set; }

        /// <summary>
        /// Written by the parser only for random visits, and copied into VisitData when the random
        /// request completes.
        /// </summary>
        public VisitData RandomVisitData { get; private set; }

        [PostConstruct]
        public void Init()
        {
            _connectionHandler = new ConnectionHandler();
            _connectionHandler.Init(dal, GameApplication.Instance.CoroutineFactory);
            _loggerModule = Logger.RegisterModule(this.GetType().Name);
        }

        /// <summary>
        /// Stores the downloaded image as the selfie texture only when the request reports no
        /// error; otherwise selfieTexture keeps the null that DownloadSelfie set.
        /// </summary>
        IEnumerator LoadPictureCoro(string url)
        {
             var www = new WWW(url);
            yield return www;
            if (www.error.IsNullOrEmpty())
            {
                visitSharedModel.selfieTexture = www.texture;
            }
                
            
        }

        /// <summary>
        /// Builds the request parameters, runs the random-avatar request as a task, and on
        /// completion publishes RandomVisitData through VisitData, the signal, the returned promise
        /// and the optional handler. A failed parse does not replace RandomVisitData, so a
        /// completion after a failure passes on whatever it held before. The promise is never
        /// rejected here.
        /// </summary>
        public IPromise<AvatarData> RequestRandomAvatarData(Action<AvatarData> handler = null)
        {
            var randomData = GetRandomPlayerParams();
            Promise<AvatarData> getAvatarPromise = new Promise<AvatarData>();

            GameApplication.Instance.TaskFactory
                .FromEnumerableAction(() => GetRandomAvatarData(randomData), "RequestAvatarData")
                .Start(result =>
                {
                    VisitData = RandomVisitData;
                    dataReceived.Dispatch(VisitData);
                    getAvatarPromise.Resolve(VisitData);
                    handler?.Invoke(VisitData);
                }, -1);

            return getAvatarPromise;

        }

        IEnumerator GetRandomAvatarData(RandomPlayerRequestParams randomData)
        {
            // The empty player id marks the response as random, so the parser reads the id from
            // the response instead.
            return _connectionHandler.SendRequest(ConnectionHandler.RequestType.GetRandomAvatar, (r, d) =>
            {
                ParseGetAvatarData(string.Empty, r, d);
            }, string.Empty, randomData);
        }

        /// <summary>
        /// On completion the parsed entry for playerId becomes VisitData, is announced and handed
        /// to the handler, and is then removed from _visitDataList.
        /// </summary>
        public void RequestAvatarData(string playerId, Action<AvatarData> handler = null)
        {
            GameApplication.Instance.TaskFactory
                .FromEnumerableAction(() => GetAvatarData(playerId), "RequestAvatarData")
                .Start(result =>
                {
                    VisitData = _visitDataList[playerId];
                    dataReceived.Dispatch(VisitData);

                    if (handler != null)
                        handler(VisitData);

                    _visitDataList.Remove(playerId);
                }, -1);
        }

        IEnumerator GetAvatarData(string playerId)
        {
            // playerId is passed both to the parser, as the storage key, and to the request
            // itself.
            return _connectionHandler.SendRequest(ConnectionHandler.RequestType.GetAvatar, (r, d) =>
            {
                ParseGetAvatarData(playerId, r, d);
            }, playerId, null);
        }

        /// <summary>
        /// Checks the result, then requires outfit, makeup, inventory and playerState sections that
        /// parse into usable data. Any missing or failing section logs an error and returns before
        /// anything is stored, so no partial response is kept. inventoryState and ratingData are
        /// optional.
        /// </summary>
        void ParseGetAvatarData(string playerId, ConnectionHandler.RequestResult result, string response)
        {
            if (result != ConnectionHandler.RequestResult.Ok)
            {
                // Errors are reported as GetAvatar even when they come from a random request.
                modelSync.HandleErrorResponse(ConnectionHandler.RequestType.GetAvatar, result, response);
                return;
            }

            JsonData responseJsonOnject = JsonMapper.ToObject(response);

            var isRandomVisit = false;

            // For a random visit the player id comes from the response's "id" field.
            if (playerId.IsNullOrEmpty())
            {
                var id = responseJsonOnject["id"];

                playerId = (string)id;
                isRandomVisit = true;
            }


            var visitData = new VisitData() { PlayerId = playerId };

            if (responseJsonOnject.Keys.Contains(OutfitStateData.StateName))
            {
                var result1 = ParseOutfitFromJson(visitData, responseJsonOnject);
                if (result1 == false)
                {
                    Logger.LogError($"Get avatar data for player: {playerId} failed, can't parse outfit");
                    return;
                }
            }
            else
            {
                Logger.LogError($"Get avatar data for player: {playerId} failed, response doesn't contain outfit data");
                return;
            }

            if (responseJsonOnject.Keys.Contains(MakeupStateData.StateName))
            {
                var result1 = ParseMakeupFromJson(visitData, responseJsonOnject);
                if (result1 == false)
                {
                    Logger.LogError($"Get avatar data for player: {playerId} failed, can't parse makeup");
                    return;
                }
            }
            else
            {
                Logger.LogError($"Get avatar data for player: {playerId} failed, response doesn't contain makeup data");
                return;
            }

            if (responseJsonOnject.Keys.Contains(InventoryStateData.StateName))
            {
                // The inventory must be present and hold at least one item.
                var inventoryJson = responseJsonOnject[InventoryStateData.StateName];
                visitData.Inventory = JsonMapper.ToObject<InventoryStateData>(inventoryJson.ToJson());
                if (visitData.Inventory.items.IsNullOrEmpty())
                {
                    Logger.LogError($"Get avatar data for player: {playerId} failed, empty inventory");
                    return;
                }
            }
            else
            {
                Logger.LogError($"Get avatar data for player: {playerId} failed, response doesn't contain inventory data");
                return;
            }


            // parsing inventory state
            if (responseJsonOnject.Keys.Contains("inventoryState"))
            {
                // When present, inventoryState replaces the inventory read above and its items get
                // outfit configs; if it holds no items, the method returns without storing the
                // visit.
                var inventoryJson = responseJsonOnject["inventoryState"];
                visitData.Inventory = JsonMapper.ToObject<InventoryStateData>(inventoryJson.ToJson());
                if (visitData.Inventory.items.IsNullOrEmpty())
                {
                    return;
                }
                foreach (var item in visitData.Inventory.items)
                {
                    item.SetConfig(outfitItemConfigModel.GetConfig(item.id, false));
                }

            }

            if (responseJsonOnject.Keys.Contains("ratingData"))
            {
                var ratingDataJson = responseJsonOnject["ratingData"];
                visitData.Rating = JsonMapper.ToObject<RatingData>(ratingDataJson.ToJson());
                if (visitData.Rating.visitCount == 0)
                {
                    // A player with no visits yet gets an average grade of A.
                    visitData.Rating.visitAverage = VisitGrades.A;
                }
            }

            if (responseJsonOnject.Keys.Contains("playerState"))
            {
                var playerState = responseJsonOnject["playerState"];
                visitData.playerState = JsonMapper.ToObject<PlayerStateData>(playerState.ToJson());
            }
            else
            {
                Logger.LogError($"Get avatar data for player: {playerId} failed, response doesn't contain playerState data");
                return;
            }

            // Stored only after every required section has parsed.
            if (isRandomVisit)
                RandomVisitData = visitData;
            else
                _visitDataList[playerId] = visitData;
        }


        /// <summary>
        /// Deserialises the outfit and attaches configs to the worn, default and visit items. If
        /// fewer than two worn items remain, the list is replaced first by the visit items and
        /// then, if still short, by the default items. For example, one worn item and three visit
        /// items yields those three. Fails when the worn list starts empty, or when fewer than two
        /// remain after both fallbacks.
        /// </summary>
        bool ParseOutfitFromJson(VisitData visitData, JsonData responseJsonOnject)
        {
            var outfitJson = responseJsonOnject[OutfitStateData.StateName];
            visitData.Outfit = JsonMapper.ToObject<OutfitStateData>(outfitJson.ToJson());
            if (visitData.Outfit.items.IsNullOrEmpty())
            {
                return false;
            }
            foreach (var item in visitData.Outfit.items)
            {
                item.SetConfig(outfitItemConfigModel.GetConfig(item.id, false));
            }
            foreach (var item in visitData.Outfit.defaultItems)
            {
                item.SetConfig(outfitItemConfigModel.GetConfig(item.id, false));
            }

            if (visitData.Outfit.visitItems != null)
            {
                foreach (var item in visitData.Outfit.visitItems)
                {
                    item.SetConfig(outfitItemConfigModel.GetConfig(item.id, false));
                }
            }

            if (visitData.Outfit.items.Count < 2 && !visitData.Outfit.visitItems.IsNullOrEmpty())
            {
                visitData.Outfit.items.Clear();
                visitData.Outfit.items.AddRange(visitData.Outfit.visitItems);
            }

            if (visitData.Outfit.items.Count < 2 && !visitData.Outfit.defaultItems.IsNullOrEmpty())
            {
                visitData.Outfit.items.Clear();
                visitData.Outfit.items.AddRange(visitData.Outfit.defaultItems);
            }

            if (visitData.Outfit.items.Count < 2)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Deserialises the makeup; for each item it fetches a config with the second argument
        /// true, copies in the item's own colour and attaches it. Fails only when there are no
        /// items.
        /// </summary>
        bool ParseMakeupFromJson(VisitData visitData, JsonData responseJsonOnject)
        {
            var customizationJson = responseJsonOnject[MakeupStateData.StateName];
            visitData.Customization = JsonMapper.ToObject<MakeupStateData>(customizationJson.ToJson());
            if (visitData.Customization.items.IsNullOrEmpty())
            {
                return false;
            }

            foreach (var item in visitData.Customization.items)
            {
                var configData = makeupItemConfigModel.GetConfig(item.id, true);
                configData.itemProperty.color = item.color;
                item.SetConfig(configData);
            }

            return true;
        }

        /// <summary>
        /// Request body for UploadFile, serialised to JSON by JsonMapper.
        /// </summary>
        [Serializable]
        public class UploadImageData
        {
            public string base64;
            public string fileType;
            public string fileName;
        }

        /// <summary>
        /// Encodes the texture as PNG, sends it as base64 in JSON named visitSelfies/ plus the
        /// shared id, and resolves the promise with the returned fileUrl. The promise is rejected
        /// on a failed request, on a response without fileUrl, or on an exception while parsing.
        /// </summary>
        public IPromise<string> UploadImage(string sharedId, Texture2D texture)
        {
            var promise = new Promise<string>();
            var data = new UploadImageData();
            var raw = texture.Encode(CaptureEncodingFormat.Png, CaptureEncodingQuality.Normal);
            data.base64 = Convert.ToBase64String(raw);
            data.fileType = "image/jpeg";
            data.fileName = "visitSelfies/" + sharedId;


            Logger.LogWarning("UPloading image to: " + data.fileName);

            var uploadData = JsonMapper.ToJson(data);

            GameApplication.Instance.CoroutineFactory.StartCoroutine(() =>
                    _connectionHandler.SendRequest(ConnectionHandler.RequestType.UploadFile, (r, s) =>
                    {
                        if (r == ConnectionHandler.RequestResult.Ok)
                        {
                            try
                            {
                                var jobj = JsonMapper.ToObject(s);
                                Logger.LogWarning("UPloading image done, result: " + jobj);
                                if (jobj.Keys.Contains("fileUrl"))
                                {
                                    var imageUrl = (string)jobj["fileUrl"];

                                    // The promise resolves at once; one second later the URL is
                                    // recorded on the shared visit, and one second after that a
                                    // sync is forced.
                                    LeanTween.delayedCall(1, () =>
                                    {
                                        visitSharedModel.SetImageUrl(sharedId, imageUrl);
                                        LeanTween.delayedCall(1, () => modelSyncService.ForceImmediateSync());
                                    });
                                    promise.Resolve(imageUrl);
                                }
                                else
                                {
                                    promise.Reject(new Exception("error in upload image response, result= " + s));
                                }
                            }
                            catch(Exception ex)
                            {
                                promise.Reject(new Exception("Exception in parsing uploadfile response: "+ ex.Message));
                            }
                        }
                        else
                        {
                            promise.Reject(new Exception("error in upload image requset, code= " + r));
                        }
                    }, uploadData, null));
            return promise;
        }


        /// <summary>
        /// Used by UploadImage to force a sync after the image URL is recorded.
        /// </summary>
        [Inject]
        public ModelSyncService modelSyncService { get; set; }


        /// <summary>
        /// Serialises the shared visit and sends it. On success the server's copy is added to the
        /// shared model unless an item with that id is already there, the promise resolves true and
        /// a sync is forced. A failed request resolves false, so the promise is never rejected
        /// here.
        /// </summary>
        public IPromise<bool> UploadVisitDetails(VisitSharedData sharedData)
        {
            var uploadData = JsonMapper.ToJson(sharedData);

            Promise<bool> promise = new Promise<bool>();

            GameApplication.Instance.CoroutineFactory.StartCoroutine(() =>
             _connectionHandler.SendRequest(ConnectionHandler.RequestType.UploadVisitDetails, (r, s) =>
             {
                 if (r == ConnectionHandler.RequestResult.Ok)
                 {
                     var visitShared = JsonMapper.ToObject<VisitSharedData>(s);

                     if (visitSharedModel.GetSharedItem(visitShared.id) == null)
                     {
                         visitSharedModel.AddItem(visitShared, true);
                     }
                     else
                     {
                         Logger.LogError("Shouldn't load viist details twice");
                     }

                     promise.Resolve(true);
                     modelSync.ForceImmediateSync();

                     Debug.Log(visitShared.ToString());

                 }
                 else
                 {
                     promise.Resolve(false);
                 }
             }, uploadData, null));

            return promise;
        }

        public void SendGradeToServer(string hostId, float selectedRating)
        {
            // The response callback is empty, so a failed grade upload goes unreported.
            GameApplication.Instance.CoroutineFactory.StartCoroutine(() =>
            _connectionHandler.SendRequest(ConnectionHandler.RequestType.GradePlayer,
            (r, s) => { }, null, new GradePlayerParams(hostId, selectedRating)));

        }

        /// <summary>
        /// Only the first pending visit's selfie is fetched; with none pending, nothing happens.
        /// </summary>
        public void DownloadNextPendingSelfie()
        {
            var pendingItems = visitSharedModel.GetPendingVisits();
            if (!pendingItems.IsNullOrEmpty())
            {
                DownloadSelfie(pendingItems[0].selfieURL);
            }

        }

        public void DownloadSelfie(string url)
        {
            // Cleared first, so readers see no texture until the new download succeeds.
            visitSharedModel.selfieTexture = null;
            
            GameApplication.Instance.CoroutineFactory.StartCoroutine(() => LoadPictureCoro(url));
           
        }


        /// <summary>
        /// Reads the minimum level (default 3) and the minimum client version from visit config. It
        /// also sends the last visited player id, or an empty string before any visit, with a level
        /// offset of 3.
        /// </summary>
        public RandomPlayerRequestParams GetRandomPlayerParams()
        {
            var minLevel = visitParameterConfigModel.GetInt("VisitRandomMinLevel", 3);
            var minClientVersion = visitParameterConfigModel.GetString("VisitRandomMinClientVersion", "2.300");
            var lastVisitId = VisitData != null ? VisitData.PlayerId : string.Empty;
            var data = new RandomPlayerRequestParams(lookupStateModel.GetState(), minLevel, 3, lastVisitId, minClientVersion);

            return data;
        }
    }

    /// <summary>
    /// Carries the avatar data to listeners each time an avatar request completes.
    /// </summary>
    public class AvatarDataReceivedSignal : strange.extensions.signal.impl.Signal<AvatarData> { }

    /// <summary>
    /// Body of the GradePlayer request.
    /// </summary>
    public class GradePlayerParams
    {
        public string playerId;
        public float grade;

        public GradePlayerParams(string playerId, float grade)
        {
            this.playerId = playerId;
            this.grade = grade;
        }
    }

    public class RandomPlayerRequestParams
    {
        public int minLevel;
        public int maxLevel;
        public string minClientVersion;
        public int defaultOutfitItemsCount;
        public int hostOutfitItemsCount;
        public string lastRandomPlayerId;

        public RandomPlayerRequestParams(LookupStateData lookupState, int minLevel, int levelOffset, string lastVisitId, string minClientVersion)
        {
            // The range starts at the player's level minus the offset, raised to at least
            // minLevel, and spans the offset above that, capped at 25. Level 10 with offset 3 and
            // minLevel 3 gives 7 to 10; level 2 gives 3 to 6.
            this.minLevel = Math.Max(lookupState.level - levelOffset, minLevel);
            this.maxLevel = Math.Min(25, this.minLevel + levelOffset );
            this.lastRandomPlayerId = lastVisitId;
            this.minClientVersion = minClientVersion;
            // The default outfit item count is fixed at 3, while the host count comes from the
            // lookup state.
            this.defaultOutfitItemsCount = 3;
            this.hostOutfitItemsCount = lookupState.outfitItemsCount;
        }
    }
}
