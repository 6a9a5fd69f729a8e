/*
 * A contact row that renders one relation: its level, a name that may be fetched from Facebook, a
 * photo taken from resources, from Facebook or a default, and buttons and status text picked by
 * the relation status. SetData stores the data first because the status handling reads its id and
 * isDisplayed flag. Button clicks raise one of four id-carrying events that the owning list
 * forwards. EnableEditMode swaps the visit and remove buttons on friend rows. The visit tutorial
 * flag and the visit service can hide buttons whatever the status.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class PhoneMyGirlsItemView : GameView, IIdentifiable<string>, IGenericListData<RelationSharedData>
    {
        #region Properties
        /// <summary>
        /// All four events start as no-op delegates, so the click handlers raise them without null
        /// checks.
        /// </summary>
        public event Action<string> VisitEvent = s => {  };
        public event Action<string> RemoveEvent = s => { };
        public event Action<string, bool> InviteReplyEvent = (s, b) => { };
        public event Action<string> InviteEvent = s => { };
        #endregion

        #region Injected Properties

        [Inject]
        public ISocialNetworkService socialNetwork { get; set; }
        
        [Inject]
        public SocialStateModel socialStateModel { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        #endregion

        #region Members
        public Text levelTxt; 
        public Text nameTxt; 
        public Text statusTxt; 
        public Text visitTxt; 
        public GameObject rankPlaceHolder;
        public GameObject removeBtn;
        public GameObject visitBtn;
        public GameObject requestBtns;
        public GameObject inviteBtn;
        public GameObject randomGirlName;
        public GameObject randomGirlImage;
        public RewardBoxView approveFriendRewardBox;
        public LayoutElement baseLayout;
        public LayoutElement requestLayout;
        public FacebookProfilePicView profilePicView;
        public FacebookNameView nameView;
        public Color visitBonusColor;
        public TutorialHand tutorialHand;
        
        private RelationSharedData _data;
        private RelationStatus _status;
        #endregion

        #region Private Methods

        private void SetRankIcon(RelationSharedData data)
        {
            string rankResourcePath = "Ranks/Rank" + data.rank;
            GameObject rankPref = GameApplication.Instance.AssetManager.GetResource<GameObject>(rankResourcePath);
            if (rankPref == null)
            {
                Logger.LogError("PhoneMyGirlsItemView", "SetData cannot find " + rankResourcePath);
                return;
            }
            GameObject rank = Instantiate(rankPref);
            rank.transform.SetParent(rankPlaceHolder.transform, false);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// _data is set before SetStatus because UpdateViewsByStatus and ShowVisitButton read
        /// _data.id and _data.isDisplayed. SetName and SetPhoto read the passed data directly.
        /// </summary>
        public void SetData(RelationSharedData data)
        {
            _data = data;
            SetLevelText(data);
            SetStatus(data.status);
            SetName(data);
            SetPhoto(data);
        }

        /// <summary>
        /// Hides every action button but leaves texts, layouts and the photo untouched. A later
        /// SetStatus shows buttons again.
        /// </summary>
        public void Disable()
        {
            removeBtn.SetActive(false);
            visitBtn.SetActive(false);
            requestBtns.SetActive(false);
            inviteBtn.SetActiveSafe(false);
        }
        
        /// <summary>
        /// Shows the hand when it is not active in the hierarchy and hides it otherwise. The delay
        /// applies only to showing, and nothing happens without a tutorialHand.
        /// </summary>
        public void ToggleTutorialHand(float delay = 0f)
        {
            if (tutorialHand != null)
            {
                if(!tutorialHand.hand.activeInHierarchy)
                    tutorialHand.Show(delay);
                else
                    tutorialHand.Hide();
            }
        }
        #endregion

        #region private helpers

        private void SetLevelText(RelationSharedData data)
        {
            levelTxt.text = "Level " + data.level;
        }

        private void SetName(RelationSharedData data)
        {
            // A Facebook name lookup needs both an id and a verified login. The stored name is
            // passed to RequestUserName, and the text shows a placeholder in the meantime.
            if (!string.IsNullOrEmpty(data.facebookId) && socialNetwork.IsLoggedInAndVerified)
            {
                nameTxt.text = "loading...";
                nameView.RequestUserName(data.facebookId, data.name);
            }
            else
            {
                nameTxt.text = data.name;
            }
        }

        private void SetPhoto(RelationSharedData data)
        {
            // Picks one of three sources in priority order. First comes a resource sprite at
            // PhotoPath for any status. Next comes a Facebook picture, but only for FBFriend rows
            // with an id and a verified login. Otherwise the default photo is used.
            if(!data.PhotoPath.IsNullOrEmpty())
            {
                Sprite sprite = Resources.Load<Sprite>(data.PhotoPath);
                
                profilePicView.gameObject.SetActive(true);
                profilePicView.uiPhoto.gameObject.SetActive(true);
                profilePicView.uiPhoto.sprite = sprite;
            }
            else if (data.status == RelationStatus.FBFriend && !string.IsNullOrEmpty(data.facebookId) && socialNetwork.IsLoggedInAndVerified)
            {
                profilePicView.RequestProfilePic(data.facebookId);
            }
            else
            {
                profilePicView.SetDefaultPhoto();
            }
   
        }

        /// <summary>
        /// Public so callers can change the status without new data; _data must already be set by
        /// SetData.
        /// </summary>
        public void SetStatus(RelationStatus status)
        {
            _status = status;
            UpdateViewsByStatus();
        }

        private void UpdateViewsByStatus()
        {
            // Resets every control to one baseline before the switch, so only the current status's
            // controls stay visible whatever the row showed before.
            removeBtn.SetActive(false);
            visitBtn.SetActive(false);
            requestBtns.SetActive(false);
            inviteBtn.SetActiveSafe(false);
            requestLayout.enabled = false;
            baseLayout.enabled = true;
            nameTxt.gameObject.SetActive(true);
            levelTxt.gameObject.SetActive(true);
            randomGirlName.SetActive(false);
            randomGirlImage.SetActive(false);

            HideStatusText();

            // While the visit tutorial is active, rows other than the "Jade" id keep only the
            // baseline: name and level, no buttons and no status text.
            if (tutorialStateModel.IsVisitutorialActive && _data.id != "Jade")
            { 
                
            }
            else
            {
                switch (_status)
                {
                    case RelationStatus.Friend:
                        ShowVisitButton();
                        // Friend rows show "Approved!" only until the relation is marked
                        // displayed.
                        if(!_data.isDisplayed)
                        {
                            ShowStatusText("Approved!");
                        }
                        break;
                    case RelationStatus.FBFriend:
                        ShowVisitButton();
                        break;
                    case RelationStatus.Invite:
                        ShowStatusText("Waiting for approval");
                        removeBtn.SetActive(true);
                        break;
                    // Pending invites swap to the request layout and show the accept and decline
                    // buttons, with the reward box inside hidden.
                    case RelationStatus.PendingInvite:
                        ShowStatusText("New friend request!");
                        baseLayout.enabled = false;
                        requestLayout.enabled = true;
                        requestBtns.SetActive(true);
                        approveFriendRewardBox.gameObject.SetActive(false);
                        break;
                    case RelationStatus.RecentInteracted:
                        inviteBtn.SetActiveSafe(true);
                        break;
                    // The Random row hides the real name and level in favour of the fixed
                    // random-girl visuals.
                    case RelationStatus.Random:
                        ShowVisitButton();
                        nameTxt.gameObject.SetActive(false);
                        levelTxt.gameObject.SetActive(false);
                        randomGirlName.SetActive(true);
                        randomGirlImage.SetActive(true);
                        break;
                }
            }
        }

        [Inject]
        public VisitService visitService { get; set; }
        
        /// <summary>
        /// When the service refuses a visit, only the "Jade" row still gets the button. The text
        /// turns visitBonusColor when ShouldCreateNewVisit is false and stays white when it is
        /// true.
        /// </summary>
        private void ShowVisitButton()
        {
            if (!visitService.CanVisit())
            {
                if (_data.id != "Jade")
                {
                    return; 
                }
            }
            
            visitBtn.SetActive(true);

            var visitWIthPaybackPossiblY = visitSharedModel.ShouldCreateNewVisit(_data.id);
            
            visitTxt.color = !visitWIthPaybackPossiblY ? visitBonusColor : Color.white;
        }

        [Inject]
        public VisitSharedModel visitSharedModel { get; set; }
        
        private void ShowStatusText(string text)
        {
            statusTxt.gameObject.SetActive(true);
            statusTxt.text = text;
        }

        private void HideStatusText()
        {
            statusTxt.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only changes the status to Friend. Whether "Approved!" appears then depends on the
        /// isDisplayed flag already in _data.
        /// </summary>
        public void AcceptInvite()
        {
            SetStatus(RelationStatus.Friend);
        }

        /// <summary>
        /// Only Friend and FBFriend rows react. In edit mode a Friend row trades its visit button
        /// for a remove button, and an FBFriend row just hides its visit button.
        /// </summary>
        public void EnableEditMode(bool isInEditMode)
        {
            switch (_status)
            {
                case RelationStatus.Friend:
                    removeBtn.SetActive(isInEditMode);
                    visitBtn.SetActive(!isInEditMode);
                    break;
                case RelationStatus.FBFriend:
                    visitBtn.SetActive(!isInEditMode);
                    break;
            }
        }

        #endregion

        #region  Event Handlers
        public void OnVisitClick()
        {
            VisitEvent(_data.id);
        }

        public void OnRemoveClick()
        {
            RemoveEvent(_data.id);
        }

        public void OnAcceptClick()
        {
            InviteReplyEvent(_data.id, true);
        }

        public void OnDeclineClick()
        {
            InviteReplyEvent(_data.id, false);
        }
        
        public void OnInviteClick()
        {
            InviteEvent(_data.id);
        }
        #endregion
        
        #region IGenericListData

        /// <summary>
        /// Identity is the relation id, the same value passed to every click event.
        /// </summary>
        public string GetId()
        {
            return _data.id;
        }

        public bool Identify(string other)
        {
            return other == _data.id;
        }
        #endregion
    }
}
