/*
 * Fills one row of the party invitations list from a shared invitation record: the host name, the
 * theme name followed by " Party", the theme thumbnail, and the accept and decline buttons.
 * SetData stores the record and refreshes every part. The host name comes from the social network
 * when the player is logged in and verified and the host has a Facebook id. Otherwise it comes
 * from the owner name stored in the invitation. Accept and decline clicks are raised through
 * OnClickedPendingEvent with true or false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
public class PartyInvitationCellView : GameView, IIdentifiable<string>, IGenericListData<PartyInvitationSharedData>
{
	[Inject]
    public EventFeatureConfigModel eventFeatureConfigModel { get; set; }
	
    [Inject]
    public ServerTimeService serverTime { get; set; }

    [Inject]
    public RelationSharedModel relationSharedModel { get; set; }
    
    [Inject]
    public ISocialNetworkService socialNetwork { get; set; }
    
	public GameObject acceptDeclineButtons;
    public Text partyThemeName;
	public Image partyIcon;
    public Text hostNameText;
    public FacebookNameView hostView;
	private PartyInvitationSharedData _data;

	public event Action<PartyInvitationCellView, bool> OnClickedPendingEvent = (PartyInvitationCellView p, bool b) => { };
    public event Action<PartyInvitationCellView> OnClickedReadyEvent = (PartyInvitationCellView p) => { };

    protected override void AddListeners()
    {
        base.AddListeners();
        hostView.UserNameReadyEvent += HandleUserNameReadyEvent;
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        hostView.UserNameReadyEvent -= HandleUserNameReadyEvent;
    }

    /// <summary>
    /// Appends the possessive once the name view has written the fetched name, which matches the
    /// text that the fallback branch of SetHostName produces.
    /// </summary>
    private void HandleUserNameReadyEvent(string obj)
    {
        hostView.uiName.text += "'s";
    }

    public void SetData(PartyInvitationSharedData data)
    {
        _data = data;
        RefreshViews();
    }

    private void RefreshViews()
    {
        SetHostName();
        SetThemeName();
        SetPartyIcon();
        ShowAcceptDeclineView();
    }

    private void ShowAcceptDeclineView()
    {
        acceptDeclineButtons.SetActive(true);    
    }
    
    private void SetHostName()
    {
        var relation = relationSharedModel.GetRelation(_data.ownerId);
        // hostNameText shows a placeholder while hostView fetches the name. The stored-name branch
        // adds "'s" itself.
        if (socialNetwork.IsLoggedInAndVerified && relation != null && !string.IsNullOrEmpty(relation.facebookId))
        {
            hostNameText.text = "loading...";
            hostView.RequestUserName(relation.facebookId, relation.name);
        }
        else
        {
            hostNameText.text = _data.ownerName + "'s";
        }
    }
	
    private void SetThemeName()
    {
		var eventConfig = eventFeatureConfigModel.GetConfig(_data.theme, true);
        partyThemeName.text = eventConfig.name + " Party";
    }
	
	private void SetPartyIcon()
	{
		var eventConfig = eventFeatureConfigModel.GetConfig(_data.theme, true);
        var resourcePath = EventFeatureData.GetThumbPath(eventConfig.id, eventConfig.type);
		if (resourcePath == null)
		{
			// A missing path or sprite is logged under the ThemeItemView tag and leaves the
			// previous icon in place.
			Logger.LogError ("ThemeItemView", "SetIcon for item with id " + GetId () + " path is null");
			return;
		}
		var sprite = GameApplication.Instance.AssetManager.GetResource<Sprite>(resourcePath);
		if (sprite == null)
		{
            Logger.LogError("ThemeItemView", "SetIcon for item with id " + GetId() + " cannot find sprite " + resourcePath);
			return;
		}
		partyIcon.sprite = sprite;
	}
    
    /// <summary>
    /// The id comes from the stored record, so SetData must have run first.
    /// </summary>
    public string GetId()
    {
        return _data.GetId();
    }

    public bool Identify(string other)
    {
        return GetId() == other;
    }
    
	public void OnClickAccept()
	{
		OnClickedPendingEvent (this, true);
	}
	
	public void OnClickDecline()
	{
		OnClickedPendingEvent (this, false);
	}
}
}
