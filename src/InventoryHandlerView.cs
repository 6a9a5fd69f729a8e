using TabTale.CityGirl;
using UnityEngine;

public class InventoryHandlerView : TabTale.CityGirl.GameView
{
    /// <summary>
    /// This and the next references are replaced in OnRegister by those of the pooled panel
    /// instance.
    /// </summary>
    public UnityEngine.GameObject closePanelButton;
    public TabTale.CityGirl.InnerPopUpOpenClose inventoryOpenClose;
    public TabTale.CityGirl.AvatarConversationView conversation;
    public UnityEngine.GameObject saveForPartyButton;
    public TabTale.CityGirl.InventoryButtons bottomButtons;

    [Inject]
    public TabTale.CityGirl.InnerPopUpHideHudElementsSignal hideHudElementsSignal
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.PartyService partyService
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.OutfitStateModel outfitStateModel
    {
        get; set;
    }

    [Inject]
    public TabTale.IGeneralDialogService generalDialog
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.TextConfigModel textConfigModel
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.PlayerStateModel playerStateModel
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.SelectOutfitForPartySignal selectOutfitForPartySignal
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.OutfitPackConfigModel suggestedOutfitModel
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.SaveCurrentOutfitForPartySignal saveCurrentOutfitForPartySignal
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.ShowSuggestedOutfitSignal showSuggestedOutfitSignal
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.SuggestedOutfitCompleteSignal suggestedOutfitCompleteSignal
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.PartyOutfitSavedMsgCompleteSignal partyOutfitSavedMsgCompleteSignal
    {
        get; set;
    }

    [Inject]
    public TabTale.CityGirl.FinishPartyOutfitSignal finishPartyOutfitSignal
    {
        get; set;
    }

    [Inject]
    public TabTale.ObjectPool objectPool
    {
        get; set;
    }

    /// <summary>
    /// Pack chosen by the last SetPartyMode. ShowSuggestedOutfit reads it after the delay, so a new
    /// selection made before then changes what is shown.
    /// </summary>
    private OutfitPackConfigData _outfitPackConfigData;


    /// <summary>
    /// A missing overlay root returns early and skips all pooling and reference copying below, so
    /// the panel fields keep whatever the inspector assigned.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();

        GameObject uiRootGo = GameObject.FindWithTag("OverlayUIRoot");
        if (uiRootGo == null)
        {
            Debug.LogWarning("Could not find OverlayUIRoot");
            return;
        }
        _uIParent = uiRootGo.transform;

        //set-up the inventory panel
        objectPool.AddToPool(InventoryPanelPrefab, 1);
        inventoryPanelInstance = objectPool.Allocate(InventoryPanelPrefab);
        inventoryPanelInstance.transform.SetParent(_uIParent, false);
        LocalInventoryIdentityView inventoryIdentity = inventoryPanelInstance.GetComponent<LocalInventoryIdentityView>();
        // The panel is configured with avatars off and undressing disabled before anything can
        // open it.
        inventoryIdentity.UseAvatars = false;
        inventoryIdentity.uiButtonUndressAll.interactable = false;        
        inventoryIdentity.DisableUndressButton = true;

        inventoryOpenClose = inventoryPanelInstance.GetComponent<InnerPopUpOpenClose>();
        // Every finished open or close animation reaches OnInventoryOpenClose, which is how a
        // close during party mode triggers the save.
        inventoryOpenClose.OnToggleAnimCompleteEvent += OnInventoryOpenClose;

        InventoryPanelView closetPanelView = inventoryPanelInstance.GetComponent<InventoryPanelView>();

        closePanelButton = closetPanelView.closePanelButton;
        saveForPartyButton = closetPanelView.saveForPartyButton;
        bottomButtons = closetPanelView.bottomButtons;


        //set-up the avatar rotator
        objectPool.AddToPool(AvatarRotatePrefab, 1);
        avatarRotateInstance = objectPool.Allocate(AvatarRotatePrefab);
        // The rotator is parented under this view rather than the overlay root; its rotation
        // target is set later, in OpenInventory.
        avatarRotateInstance.transform.SetParent(transform, false);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // The flag flips before handleClick reads it: false becomes true and opens the panel, true
        // becomes false and closes it. isOpen tracks only this key, not openings made through
        // other paths.
        if (Input.GetKeyDown(KeyCode.I))
        {
            isOpen = !isOpen;
            handleClick();
        }
    }

    /// <summary>
    /// Stops tweens tied to this object and removes both pooled instances from the pool before the
    /// base teardown.
    /// </summary>
    protected override void OnUnRegister()
    {
        LeanTween.cancel(gameObject);
        objectPool.RemoveFromPool(inventoryPanelInstance);
        objectPool.RemoveFromPool(avatarRotateInstance);

        base.OnUnRegister();
    }

    private void handleClick()
    {
        if (inventoryPanelInstance != null)
        {
            if(isOpen)
            {
                OpenInventory();
            }
            else
            {
                inventoryOpenClose.ClosePanel();
            }
        }

    }

    /// <summary>
    /// The mode is applied here at Start and again each time selectOutfitForPartySignal fires.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        RefreshViews();
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        selectOutfitForPartySignal.AddListener(RefreshViews);

        suggestedOutfitCompleteSignal.AddListener(HandleCloseSuggestedOutfitEvent);
        partyOutfitSavedMsgCompleteSignal.AddListener(OnClosedOutfitSavedMessage);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();

        inventoryOpenClose.OnToggleAnimCompleteEvent -= OnInventoryOpenClose;
        selectOutfitForPartySignal.RemoveListener(RefreshViews);

        suggestedOutfitCompleteSignal.RemoveListener(HandleCloseSuggestedOutfitEvent);
        partyOutfitSavedMsgCompleteSignal.RemoveListener(OnClosedOutfitSavedMessage);
    }

    public void RefreshViews()
    {
        if (partyService.IsWaitingForOutfit)
        {
            SetPartyMode();
        }
        else
        {
            SetClosetNormalMode();
        }
    }

    /// <summary>
    /// The pack is chosen by the Party key, the party's dress code and the player's level and rank.
    /// It is stored on the party service even when null. HUD elements are hidden in both branches.
    /// </summary>
    private void SetPartyMode()
    {
        PlayerStateData stateData = playerStateModel.GetState();

        _outfitPackConfigData = suggestedOutfitModel.SelectPack(
                                   "Party", partyService.PartyData.dressCode,
                                   stateData.level, stateData.rank);

        partyService.suggestedOutfitData = _outfitPackConfigData;

        if(_outfitPackConfigData != null)
        {
            // With a pack, the suggestion is shown after one second, and
            // HandleCloseSuggestedOutfitEvent continues the flow once it closes.
            LeanTween.delayedCall(1f, ShowSuggestedOutfit);
        }
        else
        {
            OpenClosetWithPartyMode();
        }

        hideHudElementsSignal.Dispatch(true, gameObject.tag);
    }

    /// <summary>
    /// When the avatar is dressed, closing the panel leads through OnInventoryOpenClose to saving
    /// the outfit if the party service is waiting for one.
    /// </summary>
    public void OnCreatePartyButtonClicked()
    {
        if(outfitStateModel.IsDressedForOutside())
        {
            inventoryOpenClose.ClosePanel();
        }
        else
        {
            ShowNotDressedForPartyDialog();
        }

    }

    private void ShowNotDressedForPartyDialog()
    {
        TabTale.GeneralDialogData data = new TabTale.GeneralDialogData();
        data.title = textConfigModel.GetText("PartyOutfitTitle");
        data.message = textConfigModel.GetText("PartyOutfitText");
        data.buttons.Add(new TabTale.BasicDialogButtonData("OK"));

        generalDialog.Show(data);
    }

    private void ShowSuggestedOutfit()
    {
        showSuggestedOutfitSignal.Dispatch(_outfitPackConfigData, false);
    }

    private void HandleCloseSuggestedOutfitEvent(bool didBuy)
    {
        //if didn't buy, open the closet
        if (!didBuy)
        {
            OpenClosetWithPartyMode();
        }
        //if buy, we should get selectOutfitForPartySignal event
    }

    /// <summary>
    /// The outfit stage is started and the panel is put into party mode, with its close button
    /// hidden, before the delayed open, so the panel appears already locked.
    /// </summary>
    private void OpenClosetWithPartyMode()
    {
        partyService.StartOutfitStage();
        SetClosetPartyMode();

        //removing the button to close the panel, so user have no way of closing it without choosing an outfit.
        HideClosetActionButton();

        LeanTween.delayedCall(1f, OpenInventory);
    }

    /// <summary>
    /// The avatar holder is looked up only until it has been found. If the tag is missing, the
    /// panel still opens but rotation has no target, and the lookup is retried on the next open.
    /// </summary>
    private void OpenInventory()
    {
        inventoryOpenClose.OpenPanel();

        if (_avatarHolderTransform == null && avatarRotateInstance != null)
        {
            GameObject avatarHolderGo = GameObject.FindWithTag("AvatarHolder");
            if (avatarHolderGo == null)
            {
                Debug.LogWarning("Could not find AvatarHolder");
                return;
            }
            _avatarHolderTransform = avatarHolderGo.transform;

            TabTale.TouchToRotate touchToRotate = avatarRotateInstance.GetComponent<TabTale.TouchToRotate>();
            touchToRotate.objectToRotate = _avatarHolderTransform;
        }
    }

    /// <summary>
    /// open is false at the end of a close animation; only then, and only while an outfit is still
    /// awaited, is the save triggered.
    /// </summary>
    private void OnInventoryOpenClose(bool open)
    {
        if (!open && partyService.IsWaitingForOutfit)
        {
            //if closing the panel and it's party related save the clothes
            SaveClosetOutfitForParty();
        }
    }

    /// <summary>
    /// Party mode swaps the regular bottom buttons for the save-for-party button.
    /// </summary>
    private void SetClosetPartyMode()
    {
        bottomButtons.Hide();
        saveForPartyButton.SetActive(true);
    }

    private void HideClosetActionButton()
    {
        if (closePanelButton != null)
            closePanelButton.SetActive(false);
    }

    /// <summary>
    /// Reverses SetClosetPartyMode and restores the close button that HideClosetActionButton hid.
    /// </summary>
    private void SetClosetNormalMode()
    {
        bottomButtons.Show();
        saveForPartyButton.SetActive(false);

        if (closePanelButton != null)
            closePanelButton.SetActive(true);
    }


    //creates the outfit to change and sends a signal to save the clothes
    private void SaveClosetOutfitForParty()
    {
        // Normal mode is restored first, and then the save signal is dispatched.
        SetClosetNormalMode();
        saveCurrentOutfitForPartySignal.Dispatch();
    }

    private System.Collections.Generic.List<string> GetRankImagePath()
    {
        return new System.Collections.Generic.List<string>();
    }

    private string GetUserName()
    {
        return playerStateModel.GetState().name;
    }

    /// <summary>
    /// Last step of the party flow: once the saved message closes, the finish signal is dispatched.
    /// </summary>
    private void OnClosedOutfitSavedMessage()
    {
        finishPartyOutfitSignal.Dispatch();
    }

    #region members
    private Transform _uIParent;

    public GameObject InventoryPanelPrefab;
    public GameObject AvatarRotatePrefab;

    private Transform _avatarHolderTransform;
    private GameObject inventoryPanelInstance;
    private GameObject avatarRotateInstance;

    private bool isOpen;



    #endregion
}
