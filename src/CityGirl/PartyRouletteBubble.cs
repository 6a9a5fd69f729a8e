/*
 * Speech-bubble roulette widget. Init sets the answer icon, shuffles the decoy icons, and records
 * the title and whether the answer is correct. Show displays the closed bubble. OnOpenClick
 * switches to the open state and fires a direction-specific animator trigger. After a fixed 3.1
 * second delay it reveals the success or failure outcome and raises the spin-complete event.
 * OnCloseComplete clears the active flag, hides both states and raises the close event. The dir
 * field picks one of two closed graphics; because the component runs in edit mode, Update also
 * swaps the graphic when dir changes.
 */
using System;
using TabTale;
using Random = UnityEngine.Random;

using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl {
    [ExecuteInEditMode]
    public class PartyRouletteBubble : MonoBehaviour {
        public enum Dir { Right, Left };

        public GameObject           closedRight;
        public GameObject           closedLeft;
        public GameObject           opened;
        public Image                answerImage;
        public System.Collections.Generic.List<Image> otherImages;
        public Text                 titleTxt;
        public GameObject           outcomeContainer;
        public GameObject           outcomeSuccess;
        public GameObject           outcomeFailure;

        public Dir                  dir;

        /// <summary>
        /// Last direction applied by UpdateDir, compared against dir each frame. It starts at the
        /// enum default, Right.
        /// </summary>
        private Dir                 _prevdir;

        public bool       IsActive { get { return _isActive; } }
        public bool       IsCorrect { get { return _isCorrect; } }

        private GameObject          _closed;

        private bool                _isCorrect = false;

        private Animator            _animator;
        private bool                _isActive = false;

        public event Action<PartyRouletteBubble>      OnRouletteSpinCompleteEvent = (PartyRouletteBubble t) => {};
        public event Action<PartyRouletteBubble>      OnRouletteCloseEvent        = (PartyRouletteBubble t) => {};

        /// <summary>
        /// Awake and Start both resolve _closed from dir, so the closed graphic is chosen before
        /// Show or UpdateDir uses it.
        /// </summary>
        private void Awake() {
            if (dir == Dir.Right) {
                _closed = closedRight;
            } else {
                _closed = closedLeft;
            }

            _animator = GetComponent<Animator>();
        }

        private void Start() {
            if (dir == Dir.Right) {
                _closed = closedRight;
            } else {
                _closed = closedLeft;
            }
        }

        public void Init(string path, string title, bool isCorrect) {
            SetAnswerIcon(path);

            RandomizeOtherIcons();

            titleTxt.text = title;

            _isCorrect = isCorrect;

            outcomeContainer.SetActive(false);
        }

        private void SetAnswerIcon(string path) {
            var sp = GameApplication.Instance.AssetManager.GetResource <Sprite>(path);

            if (sp == null) {
                Logger.LogError("PartyRouletteBubble", "SetAnswer sprite for icon is null at: " + path);
            } else {
                answerImage.sprite = sp;
            }
        }

        public void RandomizeOtherIcons() {
            foreach (var img in otherImages) {
                var oldSprite = img.sprite;

                // Each image swaps its sprite with a randomly picked image from the same list,
                // possibly itself. The set of sprites is kept and only their placement changes.
                var otherImage = otherImages[Random.Range(0, otherImages.Count)];
                img.sprite = otherImage.sprite;
                otherImage.sprite = oldSprite;
            }
        }

        /// <summary>
        /// Shows the bubble in closed (with no answer or outcome) state.
        /// To start show and spin the wheel, call OnOpenClick
        /// </summary>
        public void Show() {
            // Repeated calls while active do nothing; only OnCloseComplete clears the flag again.
            if (IsActive) {
                return;
            }
            _isActive = true;

            gameObject.SetActive(true);

            outcomeContainer.SetActive(false);
            opened.SetActive(false);
            _closed.SetActive(true);
        }

        public void OnOpenClick() {
            _closed.SetActive(false);
            opened.SetActive(true);

            if (dir == Dir.Right) {
                _animator.SetTrigger("OpenR");
            } else {
                _animator.SetTrigger("OpenL");
            }

            StartSpin();
        }

        private void StartSpin() {
            // The callback is tied to this game object and fires 3.1 seconds after the open click,
            // independent of the animator's state.
            LeanTween.delayedCall(gameObject, 3.1F, OnRouletteSpinComplete);
        }

        private void OnRouletteSpinComplete() {
            outcomeContainer.SetActive(true);
            
            // Exactly one of the two outcome objects is shown, chosen by the isCorrect value
            // passed to Init.
            outcomeSuccess.SetActive ( _isCorrect);
            outcomeFailure.SetActive (!_isCorrect);
            
            OnRouletteSpinCompleteEvent(this);
        }

        private void OnOpenComplete() {
        }

        private void OnCloseComplete() {
            _isActive = false;

            opened.SetActive(false);
            _closed.SetActive(false);

            OnRouletteCloseEvent(this);
        }
        
        void Update() {
            if (dir != _prevdir) {
                UpdateDir();
            }
        }
        
        void UpdateDir() {
            // Hides the old closed graphic and shows the newly chosen one, even when the bubble is
            // not active. For example, changing dir from Right to Left hides closedRight and shows
            // closedLeft.
            if (dir == _prevdir) {
                return;
            }

            _prevdir = dir;
            _closed.SetActive(false);

            if (dir == Dir.Right) {
                _closed = closedRight;
            } else {
                _closed = closedLeft;
            }

            _closed.SetActive(true);
        }
    }
}
