/*
 * Opens the closet around the local player's avatar. It reuses or creates an inventory panel, a
 * rotate controller aimed at the avatar holder, and a mask, then shows either the normal closet or
 * the party-outfit flow. Execute retains the command so it lives on while panels animate, delayed
 * calls fire and signals arrive. It is released when the party outfit is saved or bought, or at
 * once when setup fails. RemoveListeners undoes the setup, destroys only the objects this command
 * created and shows the HUD again. From the Map scene it switches to Home instead.
 */
using System.Collections.Generic;
using TabTale;
using TabTale.CityGirl;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class OpenClosetCommand : RetainableCommand
{
    /// <summary>
    /// True only when this command allocated the panel from the pool, so RemoveListeners destroys
    /// it; a panel already in the scene is reused and left alone.
    /// </summary>
    private bool _inventoryIsNew;
    /// <summary>
    /// Same rule as _inventoryIsNew, applied to the avatar rotate controller.
    /// </summary>
    private bool _rotatorIsNew;
    private GameObject inventoryPanelInstance = null;
    private GameObject avatarRotateInstance = null;
    private GameObject maskInstance = null;
    private GameObject closePanelButton = null;
    /// <summary>
    /// The panel's popup controller; its toggle-complete event is subscribed during setup and
    /// unsubscribed in RemoveListeners.
    /// </summary>
    private InnerPopUpOpenClose inventoryOpenClose = null;
    private AvatarConversationView conversation;
    private GameObject saveForPartyButton = null;
    private InventoryButtons bottomButtons = null;
    /// <summary>
    /// The suggested party pack chosen in SetPartyMode; null means there is no suggestion, and the
    /// closet opens straight into party mode.
    /// </summary>
    private OutfitPackConfigData _outfitPackConfigData = null;
    /// <summary>
    /// The object holding the MaskHolder; its mask is switched on for party mode and off in
    /// RemoveListeners.
    /// </summary>
    private GameObject maskHolderGO = null;

    private Transform _uIParent = null;
    private Transform _avatarHolderTransform = null;

    string _inventoryPanelPath = "InventoryPanel/InventoryPanel";
    string _avatarRotatorPath = "Shops/AvatarRotateController";
    string _maskPath = "MaskCanvas";
    string tag = string.Empty;

    /// <summary>
    /// Set only after InstantiateObjects finishes, so RemoveListeners unsubscribes from
    /// inventoryOpenClose only when setup reached the subscription.
    /// </summary>
    private bool _initialized = false;

    [Inject]
    public ObjectPool objectPool { get; set; }

    [Inject]
    public TabTale.SceneManager.ISceneManager sceneManager { get; set; }

    [Inject]
    public PartyCreateService partyService { get; set; }

    [Inject]
    public OutfitStateModel outfitStateModel { get; set; }

    [Inject]
    public IGeneralDialogService generalDialog { get; set; }

    [Inject]
    public TextConfigModel textConfigModel { get; set; }

    [Inject]
    public PlayerStateModel playerStateModel { get; set; }

    [Inject]
    public SelectOutfitForPartySignal selectOutfitForPartySignal { get; set; }

    [Inject]
    public OutfitPackConfigModel suggestedOutfitModel { get; set; }

    [Inject]
    public SaveCurrentOutfitForPartySignal saveCurrentOutfitForPartySignal { get; set; }

    [Inject]
    public ShowSuggestedOutfitSignal showSuggestedOutfitSignal { get; set; }

    [Inject]
    public SuggestedOutfitCompleteSignal suggestedOutfitCompleteSignal { get; set; }

    [Inject]
    public PartyOutfitSavedMsgCompleteSignal partyOutfitSavedMsgCompleteSignal { get; set; }

    [Inject]
    public FinishPartyOutfitSignal finishPartyOutfitSignal { get; set; }

    [Inject]
    public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal { get; set; }


    public override void Execute()
    {
        Debug.Log("Party is " + partyService.IsWaitingForOutfit + " wizard is " + partyService.IsPartyWizardActive);
        // In the Map scene the command only switches to Home and returns without retaining, so
        // nothing is built or torn down on this run.
        if (sceneManager.CurrentScene == "Map")
        {
            sceneManager.SwitchScene("Home");
            return;
        }
        // Retained before setup so the command outlives Execute; a failed setup releases it at
        // once.
        Retain();
        if (!InstantiateObjects())
            Release();
    }

    /// <summary>
    /// Builds or reuses the closet objects. It returns false at the first missing prerequisite,
    /// either an avatar holder with LocalAvatarZone or OverlayUIRoot when a new panel is needed,
    /// and leaves the later fields null.
    /// </summary>
    bool InstantiateObjects()
    {
        GameObject[] avatarHolders = GameObject.FindGameObjectsWithTag("AvatarHolder");
        GameObject holderObject = null;
        if (avatarHolders.Length == 0)
        {
            Debug.LogWarning("AdjustCamera : Could not find AvatarHolder");
            return false;
        }
        // Several objects may carry the AvatarHolder tag; the first one with a LocalAvatarZone is
        // used.
        for (int i = 0; i < avatarHolders.Length; i++)
        {
            if (avatarHolders[i].GetComponent<LocalAvatarZone>() != null)
            {
                holderObject = avatarHolders[i];
                break;
            }
        }
        if (holderObject == null)
        {
            Debug.LogWarning("AdjustCamera : Could not find AvatarHolder of the " + "Player");
            return false;
        }

        InventoryPanelView existingInventory = (InventoryPanelView)Object.FindObjectOfType(typeof(InventoryPanelView));

        // A panel already in the scene is reused as it is and not reparented.
        if (existingInventory != null)
            inventoryPanelInstance = existingInventory.gameObject;
        else
        {
            var overlayUIRoot = GameObject.FindWithTag("OverlayUIRoot");
            if (overlayUIRoot == null)
            {
                Debug.LogWarning("Could not find OverlayUIRoot");
                return false;
            }
            _uIParent = overlayUIRoot.transform;

            // The prefab path is added to the pool with a size of 1 only if it is not already
            // there; RemoveListeners removes it from the pool again.
            if (!objectPool.IsInPool(_inventoryPanelPath))
                objectPool.AddToPool(_inventoryPanelPath, 1);

            _inventoryIsNew = true;

            inventoryPanelInstance = objectPool.Allocate(_inventoryPanelPath);
            inventoryPanelInstance.transform.SetParent(_uIParent, false);

        }

        // Must run before RefreshViews, because the party path uses maskHolderGO without a null
        // check.
        SetupMask();

        var inventoryLocalZone = inventoryPanelInstance.GetComponent<LocalInventoryIdentityView>();
        inventoryLocalZone.UseAvatars = false;
        inventoryOpenClose = inventoryPanelInstance.GetComponent<InnerPopUpOpenClose>();
        inventoryOpenClose.hideHudElements = false;
        // Lets OnInventoryOpenClose react when the panel finishes opening or closing.
        inventoryOpenClose.OnToggleAnimCompleteEvent += OnInventoryOpenClose;
        closePanelButton = inventoryPanelInstance.GetComponent<InventoryPanelView>().closePanelButton;
        saveForPartyButton = inventoryPanelInstance.GetComponent<InventoryPanelView>().saveForPartyButton;
        bottomButtons = inventoryPanelInstance.GetComponent<InventoryPanelView>().bottomButtons;

        AvatarRotateController existingRotator = (AvatarRotateController)Object.FindObjectOfType(typeof(AvatarRotateController));
        if (existingRotator)
        {
            avatarRotateInstance = existingRotator.gameObject;
        }
        else
        {
            if (!objectPool.IsInPool(_avatarRotatorPath))
                objectPool.AddToPool(_avatarRotatorPath, 1);
            avatarRotateInstance = objectPool.Allocate(_avatarRotatorPath);
            _rotatorIsNew = true;


            // A newly allocated rotator is parented under the EventSystem when one exists;
            // otherwise it is not reparented.
            EventSystem es = (EventSystem)Object.FindObjectOfType(typeof(EventSystem));
            if (es != null)
                avatarRotateInstance.transform.SetParent(es.transform, false);
        }


        _avatarHolderTransform = holderObject.transform;
        // Touch rotation acts on the chosen holder's transform.
        avatarRotateInstance.GetComponent<TouchToRotate>().objectToRotate = _avatarHolderTransform;

        // Picks the normal or party layout only after every component reference above is set.
        RefreshViews();

        _initialized = true;
        return true;
    }

    /// <summary>
    /// Also the listener for selectOutfitForPartySignal, so the layout is picked again each time
    /// that signal fires, based on whether the party service waits for an outfit.
    /// </summary>
    public void RefreshViews()
    {
        Debug.Log("OpenClosetCommand Refreshviews!!");
        if (partyService.IsWaitingForOutfit)
            SetPartyMode();
        else
            SetClosetNormalMode();
    }

    /// <summary>
    /// Starts the party path. It disables the undress control, shows the mask and picks a suggested
    /// pack for the party's dress code and the player's level and rank. With a pack, the suggestion
    /// appears after one second; without one, the closet opens in party mode directly.
    /// </summary>
    void SetPartyMode()
    {
        if (inventoryPanelInstance != null)
        {
            inventoryPanelInstance.GetComponent<LocalInventoryIdentityView>().uiButtonUndressAll.interactable = false;
            inventoryPanelInstance.GetComponent<LocalInventoryIdentityView>().DisableUndressButton = true;
        }
        maskHolderGO.GetComponent<MaskHolder>().mask.SetActive(true);

        PlayerStateData state = playerStateModel.GetState();

        _outfitPackConfigData = suggestedOutfitModel.SelectPack("Party", partyService.PartyData.dressCode,
                                                               state.level, state.rank);

        partyService.suggestedOutfitData = _outfitPackConfigData;

        if (_outfitPackConfigData != null)
            LeanTween.delayedCall(1, ShowSuggestedOutfit);
        else
            OpenClosetWithPartyMode();
    }

    /// <summary>
    /// Closes the inventory only when the outfit counts as dressed for outside. Otherwise it shows
    /// an OK dialog with the PartyOutfitTitle and PartyOutfitText texts, which fall back to empty
    /// strings.
    /// </summary>
    public void OnCreatePartyButtonClicked()
    {
        if (outfitStateModel.IsDressedForOutside())
            inventoryOpenClose.ClosePanel();
        else
            ShowNotDressedForPartyDialog();
    }

    private void ShowNotDressedForPartyDialog()
    {
        var dialogData = new GeneralDialogData();
        dialogData.title = textConfigModel.GetText("PartyOutfitTitle", string.Empty);
        dialogData.message = textConfigModel.GetText("PartyOutfitText", string.Empty);
        dialogData.buttons.Add(new BasicDialogButtonData("OK"));

        generalDialog.Show(dialogData);
    }

    void ShowSuggestedOutfit()
    {
        showSuggestedOutfitSignal.Dispatch(_outfitPackConfigData, true);
    }

    /// <summary>
    /// Listener for suggestedOutfitCompleteSignal. Declining the suggestion restores the outfit
    /// with BackToCurrent and goes on into the party closet. Buying it finishes the party outfit
    /// and releases the command.
    /// </summary>
    void HandleCloseSuggestedOutfitEvent(bool didBuy)
    {
        if (didBuy == false)
        {
            outfitStateModel.BackToCurrent();
            OpenClosetWithPartyMode();
        }
        else
            OnClosedOutfitSavedMessage();
    }

    /// <summary>
    /// Enters the party closet. It starts the party service's outfit stage, swaps the bottom
    /// buttons for the save-for-party button, hides the close button and the HUD elements under the
    /// Closet key, and opens the inventory after one second.
    /// </summary>
    void OpenClosetWithPartyMode()
    {
        maskHolderGO.GetComponent<MaskHolder>().mask.SetActive(true);
        partyService.StartOutfitStage();
        SetClosetPartyMode();
        HideClosetActionButton();
        innerPopUpHideHudElementsSignal.Dispatch(true, "Closet");

        LeanTween.delayedCall(1f, OpenInventory);
    }

    void OpenInventory()
    {
        inventoryOpenClose.OpenPanel();
    }

    /// <summary>
    /// When the panel has closed while the party service still waits for an outfit, the current
    /// outfit is saved for the party; opening, or closing outside party mode, does nothing.
    /// </summary>
    void OnInventoryOpenClose(bool open)
    {
        if (open == false && partyService.IsWaitingForOutfit == true)
            SaveClosetOutfitForParty();
    }

    void SetClosetPartyMode()
    {
        bottomButtons.Hide();
        saveForPartyButton.SetActive(true);
    }

    void HideClosetActionButton()
    {
        if (closePanelButton != null)
            closePanelButton.SetActive(false);
    }

    /// <summary>
    /// Reverses the party layout: undress is enabled, the bottom buttons are shown, save-for-party
    /// is hidden and the close button returns. The mask is left as it is.
    /// </summary>
    void SetClosetNormalMode()
    {
        if (inventoryPanelInstance != null)
        {
            inventoryPanelInstance.GetComponent<LocalInventoryIdentityView>().uiButtonUndressAll.interactable = true;
            inventoryPanelInstance.GetComponent<LocalInventoryIdentityView>().DisableUndressButton = false;
        }
        bottomButtons.Show();
        saveForPartyButton.SetActive(false);
        if (closePanelButton != null)
            closePanelButton.SetActive(true);
    }

    /// <summary>
    /// Switches back to the normal layout first, then dispatches the request to save the current
    /// outfit.
    /// </summary>
    void SaveClosetOutfitForParty()
    {
        SetClosetNormalMode();
        saveCurrentOutfitForPartySignal.Dispatch();
    }

    List<string> GetRankImagePath()
    {
        return new List<string>();
    }

    string GetUserName()
    {
        return playerStateModel.GetState().name;
    }

    /// <summary>
    /// Shared end of the party flow, reached from a bought suggestion or from
    /// partyOutfitSavedMsgCompleteSignal: it finishes the party outfit and then releases the
    /// command.
    /// </summary>
    void OnClosedOutfitSavedMessage()
    {
        finishPartyOutfitSignal.Dispatch();
        Release();
    }

    /// <summary>
    /// Subscribes the three signals that drive the retained command; RemoveListeners unsubscribes
    /// the same three.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        selectOutfitForPartySignal.AddListener(RefreshViews);
        suggestedOutfitCompleteSignal.AddListener(HandleCloseSuggestedOutfitEvent);
        partyOutfitSavedMsgCompleteSignal.AddListener(OnClosedOutfitSavedMessage);
    }

    /// <summary>
    /// Teardown: it removes both prefab paths from the pool and destroys only the objects this
    /// command allocated. It hides the mask, unsubscribes the panel event if setup finished, and
    /// shows the HUD elements hidden under Closet again.
    /// </summary>
    protected override void RemoveListeners()
    {
        objectPool.RemoveFromPool(_inventoryPanelPath);
        objectPool.RemoveFromPool(_avatarRotatorPath);
        if (_inventoryIsNew)
            Object.Destroy(inventoryPanelInstance);

        if (_rotatorIsNew)
            Object.Destroy(avatarRotateInstance);
        if (maskHolderGO != null)
            maskHolderGO.GetComponent<MaskHolder>().mask.SetActive(false);
        base.RemoveListeners();
        // Guarded because a failed setup may never have subscribed, and inventoryOpenClose may
        // still be null.
        if (_initialized)
            inventoryOpenClose.OnToggleAnimCompleteEvent -= OnInventoryOpenClose;
        selectOutfitForPartySignal.RemoveListener(RefreshViews);
        suggestedOutfitCompleteSignal.RemoveListener(HandleCloseSuggestedOutfitEvent);
        partyOutfitSavedMsgCompleteSignal.RemoveListener(OnClosedOutfitSavedMessage);
        innerPopUpHideHudElementsSignal.Dispatch(false, "Closet");

    }

    /// <summary>
    /// Reuses a MaskHolder found in the scene; otherwise it loads MaskHolder and MaskCanvas from
    /// Resources and attaches the canvas, hidden, as the mask.
    /// </summary>
    void SetupMask()
    {
        Debug.Log("OpenClosetCommand SetupMask");
        MaskHolder existingMaskHolder = (MaskHolder)Object.FindObjectOfType(typeof(MaskHolder));
        if (existingMaskHolder)
            maskHolderGO = existingMaskHolder.gameObject;
        else
        {
            maskHolderGO = Object.Instantiate(Resources.Load("MaskHolder", typeof(GameObject))) as GameObject;
            GameObject go = Object.Instantiate(Resources.Load("MaskCanvas", typeof(GameObject))) as GameObject;

            // Widens the canvas rect tenfold and doubles its height, so 100 by 50 becomes 1000 by
            // 100.
            go.GetComponent<RectTransform>().SetSize(new Vector2(go.GetComponent<RectTransform>().GetSize().x * 10,
                                                                 go.GetComponent<RectTransform>().GetSize().y * 2));
            // The first Image found on the canvas or its children is made fully transparent.
            go.GetComponentInChildren<Image>().color = Color.clear;
            // Starts inactive; party mode switches it on and RemoveListeners switches it off.
            go.SetActive(false);
            maskHolderGO.GetComponent<MaskHolder>().mask = go;
        }

    }


}
