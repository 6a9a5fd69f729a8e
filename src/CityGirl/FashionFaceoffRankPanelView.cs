namespace TabTale.CityGirl
{
    /// <summary>
    /// The fashion face-off rank panel ("Party/FashionFaceoff/FashionFaceoffRankPanel") that
    /// OpenFaceoffPanelCommand opens at the end of a party's face-off. Its continue button closes
    /// it; once closed, the party goes on to the ranks (FaceoffPanelClosedSignal).
    /// </summary>
    public class FashionFaceoffRankPanelView : BaseModalView
    {
        [Inject]
        public FaceoffPanelClosedSignal faceoffPanelClosedSignal { get; set; }

        public void OnContinueClick()
        {
            CloseModalView();
        }

        protected override void OnModalCloseComplete()
        {
            base.OnModalCloseComplete();
            faceoffPanelClosedSignal.Dispatch();
        }
    }
}
