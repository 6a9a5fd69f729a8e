/*
 * Modal that scores the player's look and hands out rewards. Opening resets the slider. Once the
 * open animation finishes, SetData writes the name, collects rewards from StyleMeterService into
 * pending rewards, starts an avatar capture and starts the slider animation. When the slider
 * finishes, a too-low score also dispatches styleMeterFailedSignal; then the rewards appear one by
 * one, the collect button is enabled, and tweets are added with sounds. Collecting dispatches the
 * gathered rewards for pickup at this object's position and closes the modal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class StyleMeterView : BaseModalView
    {
        [Inject] public PlayerStateModel playerStateModel { get; set; }
        [Inject] public TutorialStateModel tutorialStateModel { get; set; }
        [Inject] public StyleMeterService styleMeterService { get; set; }
        [Inject] public PendingRewardsStateModel pendingRewardsStateModel { get; set; }
        [Inject] public JobStateModel jobStateModel { get; set; }
        [Inject] public PopPickupRewardsSignal popPickupRewardsSignal { get; set; }
        [Inject] public ToggleUISignal toggleUISignal { get; set; }
        [Inject] public SfxChannel sfxChannel{ get; set; }
        [Inject] public StyleMeterFailedSignal styleMeterFailedSignal { get; set; }

        [HeaderAttribute("Refs")]
        public Image avatarImage;
        public Text userName;
        public Button collectRewardButton;
        public StyleSlider styleSlider;
        public RewardBoxView[] rewards;
        public StyleMeterTweetListView tweetsListView;
        public GameObject feedTitle;
        public AnimationCurve styleMeterCurve;

        [HeaderAttribute("Prefabs")]
        public AudioClip[] tweetSnds;

        [HeaderAttribute("Animation Params")]
        public float delayBetweenRewards = 0.2f;
        public float delayAfterRewards = 0.5f;

        /// <summary>
        /// Holds the rewards actually added by SetRewards. Its count decides the hot slider state
        /// and how many reward views ShowRewardsCoro reveals, and the whole list is handed over on
        /// collect.
        /// </summary>
        private List<RewardItemData> _rewardsData = new List<RewardItemData>();
        /// <summary>
        /// Kept so RemoveListeners can unsubscribe when the capture never answered.
        /// </summary>
        private CaptureAvatarTexture _captureAvatarScriptRef;

        #region GameView lifecycle
        public const string prefabPath = "StyleMeter/StyleMeterPanel";

        /// <summary>
        /// Collect starts disabled and is enabled only after the reward reveal finishes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            DisableCollectButton();
        }

        protected override void AddListeners ()
        {
            base.AddListeners ();
            _appModalView.OpenCompleteEvent += OnOpenAnimationDone;
            _appModalView.OpenEvent += HandleOpenEvent;
        }

        protected override void RemoveListeners ()
        {
            if(_captureAvatarScriptRef != null)
            {
                _captureAvatarScriptRef.CaptureTextureEvent -= HandleCaptureTextureEvent;
            }
            _appModalView.OpenCompleteEvent -= OnOpenAnimationDone;
            _appModalView.OpenEvent -= HandleOpenEvent;
            base.RemoveListeners ();
        }
        #endregion

        /// <summary>
        /// Runs when opening starts, so the slider shows 0 during the open animation until
        /// SetSliderAnimation begins.
        /// </summary>
        void HandleOpenEvent ()
        {
            styleSlider.Reset();
        }

        public void OnOpenAnimationDone()
        {
            SetData();
        }
        /// <summary>
        /// The first reward view takes the job progress reward and every later view the diamonds
        /// reward. A null reward is skipped, so it is neither made pending nor added to
        /// _rewardsData. Rewards become pending here, when shown, before the player presses
        /// collect.
        /// </summary>
        void SetRewards()
        {
            for (int i = 0; i < rewards.Length; i++)
            {
                var rewardView = rewards[i];
                RewardItemData data = null;
                if (i == 0)//jobrewward
                {
                    data = styleMeterService.JobProgressReward;
                }
                else
                {
                    data = styleMeterService.DiamondsReward;
                }
                if (data != null)
                {
                    pendingRewardsStateModel.AddReward(data);
                    _rewardsData.Add(data);
                    rewardView.SetData(data);
                } 
            } 
        }

        /// <summary>
        /// Rewards must be gathered before SetSliderAnimation runs, because it reads
        /// _rewardsData.Count.
        /// </summary>
        private void SetData ()
        {
            SetName ();
            SetRewards();
            SetAvatarImage();
            SetSliderAnimation ();
        }

        /// <summary>
        /// Once the ChooseName tutorial is finished, the stored name is always used. Before that, a
        /// stored name of "Girl" shows "New Girl's Look:" and any other name shows "&lt;name&gt;'s
        /// Look:".
        /// </summary>
        private void SetName ()
        {
            var NameRetFromState = playerStateModel.GetState ().name;
            if (tutorialStateModel.GetState ().finishedTutorials.Contains ("ChooseName")) {
                userName.text = playerStateModel.GetState ().name + "'s Look:";
            } else if (NameRetFromState == "Girl") {
                userName.text = "New Girl's Look:";
            } else {
                userName.text = playerStateModel.GetState ().name + "'s Look:";
            }
        }

        private void SetSliderAnimation()
        {
            float finalScore = styleMeterService.FinalScore;
            styleSlider.sliderAnimationCompleteEvent += HandlesliderAnimationCompleteEvent;
            // Hot only when more than one reward was added, such as both job and diamonds rewards;
            // with a single reward the slider ends without the flame.
            styleSlider.SetSliderAnimation(finalScore, _rewardsData.Count > 1);
        }

        /// <summary>
        /// Unsubscribes first so the handler does not stack across runs. The failed signal does not
        /// stop the rewards from being revealed.
        /// </summary>
        void HandlesliderAnimationCompleteEvent ()
        {
            styleSlider.sliderAnimationCompleteEvent -= HandlesliderAnimationCompleteEvent;
            if( styleMeterService.IsStyleScoreTooLow())
            {
                styleMeterFailedSignal.Dispatch();
            }

            StartCoroutine(ShowRewardsCoro());
        }

        /// <summary>
        /// Activates the first _rewardsData.Count reward views in array order, delayBetweenRewards
        /// apart, then waits delayAfterRewards before allowing collect and starting the tweets.
        /// </summary>
        private IEnumerator ShowRewardsCoro()
        {
            for (int i = 0; i < _rewardsData.Count; i++)
            {
                rewards[i].gameObject.SetActive(true); 
                yield return new WaitForSeconds(delayBetweenRewards);
            } 

            yield return new WaitForSeconds(delayAfterRewards);
            EnableCollectButton();

            StartCoroutine(ShowTweetsCoro());
        }

        /// <summary>
        /// Each tweet plays the clip at its own index, clamped to the last clip once tweets
        /// outnumber clips; with 3 clips the fifth tweet (i = 4) plays clip 2. Tweets are added 0.3
        /// s apart.
        /// </summary>
        IEnumerator ShowTweetsCoro()
        {
            feedTitle.SetActive(true);

            var tweetsListData = styleMeterService.GetTweetsData();
            for (int i = 0; i < tweetsListData.Count; i++) 
            {
                int ti = i >= tweetSnds.Length ? tweetSnds.Length - 1 : i;
                sfxChannel.Play(tweetSnds[ti]);
                tweetsListView.AddItem(tweetsListData[i]);
                yield return new WaitForSeconds(.3f);
            }
        }

        private void EnableCollectButton()
        {
            collectRewardButton.interactable = true;
        }

        private void DisableCollectButton()
        {
            collectRewardButton.interactable = false;
        }

        /// <summary>
        /// The capture size is the avatar image's rect size truncated to whole pixels; with no
        /// CaptureAvatarTexture in the scene, the image is left as is.
        /// </summary>
        private void SetAvatarImage ()
        {
            _captureAvatarScriptRef = FindObjectOfType<CaptureAvatarTexture>();
            if (_captureAvatarScriptRef != null) {
                _captureAvatarScriptRef.CaptureTextureEvent += HandleCaptureTextureEvent;
                _captureAvatarScriptRef.TriggerCapture ((int)avatarImage.rectTransform.GetWidth (), (int)avatarImage.rectTransform.GetHeight ()); 
            } 
        }

        /// <summary>
        /// Handles the event only once: it unsubscribes at once, wraps the whole texture in a
        /// centre-pivot sprite, and sets the tint to white so the texture shows untinted.
        /// </summary>
        private void HandleCaptureTextureEvent (Texture2D texture)
        {
            _captureAvatarScriptRef.CaptureTextureEvent -= HandleCaptureTextureEvent;
            Sprite scaledSprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (.5f, .5f));
            avatarImage.sprite = scaledSprite;
            avatarImage.color = Color.white;
        }

        /// <summary>
        /// Disabling the button first stops a second press from collecting again while the modal
        /// closes.
        /// </summary>
        public void OnCollectButtonPressed ()
        {
            DisableCollectButton ();
            toggleUISignal.Dispatch (true);
            CollectReward ();
        }

        private void CollectReward ()
        {
            // Stops tweens on this object before the pickup is dispatched and the modal closes.
            LeanTween.cancel (gameObject);
            popPickupRewardsSignal.Dispatch (new PickupRewardData (_rewardsData, gameObject.transform.position, true)); 
            CloseModalView ();
        }

        /// <summary>
        /// Stops pending reward and tweet coroutines and tweens so none of them touch the destroyed
        /// view.
        /// </summary>
        protected override void OnDestroy()
        {
            LeanTween.cancel(gameObject);
            StopAllCoroutines();
            base.OnDestroy();
        }

        protected override bool HasCloseButton()
        {
            return false;
        }
    }
}
