/*
 * Fills a conversation bubble's header and body. On registration the title gets the visited
 * player's shared name and the body gets the RatingQuestion text. Callers can later replace the
 * body or fire the Animator's Expand trigger, and OnExpandComplete relays completion through
 * ExpandCompleteAction.
 */
namespace TabTale.CityGirl {
    using UnityEngine;
    using UnityEngine.UI;

    public class ConversationTitleView : GameView {
        public Text title;
        public Text body;
        public ContentSizeFitter sizeFitter;
        RectTransform rect;

        #region DI
        [Inject]
        public VisitService visitService { get; set; }

        [Inject]
        public RelationSharedModel relationModel { get; set; }

        [Inject]
        public TextConfigModel textsModel { get; set; }
        #endregion DI

        /// <summary>
        /// Starts with an empty delegate so OnExpandComplete can raise it when nothing has
        /// subscribed.
        /// </summary>
        public event System.Action ExpandCompleteAction = delegate () { };

        protected override void OnRegister() {
            base.OnRegister();
            InitViews();
        }

        void InitViews() {
            SetName();
            string text = textsModel.GetText("RatingQuestion", string.Empty);

            SetMessageBody(text);
        }

        void SetName() {
            // Without visit data the title keeps whatever text it already has.
            if (visitService.VisitData != null) {
                string id = visitService.VisitData.PlayerId;
                title.text = relationModel.GetSharedItem(id).name;
            }
        }

        public void SetMessageBody(string text) {
            body.text = text;
        }

        public void ExpandBubble() {
            GetComponent<Animator>().SetTrigger("Expand");
        }

        public void OnExpandComplete() {
            ExpandCompleteAction();
        }
    }
}
