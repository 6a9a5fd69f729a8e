// Stand-in for the visit area's prefab assets (see Prefabs.cs): blank placeholders holding the views and the fields
// their code reads.
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildLoadingDialog()
        {
            Prefab(BlockingLoadingDialogView.PATH, typeof(BlockingLoadingDialogView));
        }

        private static void BuildBorrowExpiredModal()
        {
            var p = Prefab(BorrowExpiredModal.PATH, typeof(BorrowExpiredModal));
            var view = p.GetComponent<BorrowExpiredModal>();
            view.uiTitle = Child<Text>(p, "Title");
            view.uiMessage = Child<Text>(p, "Message");
            view.extendButton = Child<Button>(p, "Extend");
            view.extendButtonText = Child<Text>(p, "ExtendText");
            view.okButton = Child<Button>(p, "Ok");
            view.extendCostView = Child<CostBoxView>(p, "ExtendCost");
            view.extendCostView.amountTxt = Child<Text>(view.extendCostView.gameObject, "Amount");
            view.extendCostView.image = Child<Image>(view.extendCostView.gameObject, "Icon");
            var holder = new GameObject("Thumbnail");
            holder.transform.SetParent(p.transform);
            view.thumbnailHolder = holder.transform;
        }

        private static void BuildVisitMessage()
        {
            var p = Prefab(VisitMessage.pathToResource, typeof(VisitMessage));
            p.GetComponent<VisitMessage>().visitSelfiePanel = SelfiePanel(Child<VisitSelfiePanel>(p, "SelfiePanel"));
        }

        private static void BuildVisitsLog()
        {
            var p = Prefab(VisitsLogPanel.pathToResource, typeof(VisitsLogPanel));
            var view = p.GetComponent<VisitsLogPanel>();
            view.currentMessageHolder = Child<Image>(p, "Current").transform;
            view.nextMessagesHolders = new[] { Child<Image>(p, "Next1").transform, Child<Image>(p, "Next2").transform };
            view.nextMessages = new System.Collections.Generic.List<GameObject>();
            view.pendingVisitsCounterView = Child<Image>(p, "Counter").gameObject;
            view.pendingMessagesText = Child<Text>(view.pendingVisitsCounterView, "Count");
            SelfiePanel(Prefab(VisitSelfiePanel.pathToResource, typeof(VisitSelfiePanel), typeof(Animator)).GetComponent<VisitSelfiePanel>());
        }

        /// <summary>The selfie panel's fields; the message list and reward boxes stay without item prefabs.</summary>
        private static VisitSelfiePanel SelfiePanel(VisitSelfiePanel view)
        {
            var p = view.gameObject;
            view.profilePic = Child<FacebookProfilePicView>(p, "ProfilePic");
            view.profilePic.uiPhoto = Child<Image>(view.profilePic.gameObject, "Photo");
            view.profilePic.defaultPhoto = new GameObject("DefaultPhoto");
            view.profilePic.defaultPhoto.transform.SetParent(view.profilePic.transform);
            view.uiGuestName = Child<Text>(p, "GuestName");
            view.uiVisitTitle = Child<Text>(p, "VisitTitle");
            view.uiPersonalMessage = Child<Text>(p, "PersonalMessage");
            view.loadingSelfieImage = Child<Image>(p, "LoadingSelfie").gameObject;
            view.personalMessageHolder = Child<Image>(p, "PersonalMessageHolder").gameObject;
            view.shareBottom = Child<Image>(p, "ShareBottom").gameObject;
            view.messageBottom = Child<Image>(p, "MessageBottom").gameObject;
            view.visitBackButton = Child<Button>(p, "VisitBack");
            view.nextButton = Child<Button>(p, "Next");
            view.doneButton = Child<Button>(p, "Done");
            view.selfieVisit = Child<Image>(p, "Selfie");
            view.rewardBoxList = Child<RewardBoxesListView>(p, "Rewards");
            view.personalMessagesView = Child<VisitPersonalMessagesView>(p, "PersonalMessages");
            view.personalMessagesView.answersList = Child<AnswersListView>(view.personalMessagesView.gameObject, "Answers");
            var message = new GameObject("Message", typeof(AnswerTextView));
            message.GetComponent<AnswerTextView>().bodyTxt = Child<Text>(message, "Body");
            view.personalMessagesView.answersList.prefabData.itemPrefab = message;
            view.rewardBoxList.prefabData.itemPrefab = RewardBoxItem();
            return view;
        }
    }
}
