/// <summary>
/// On Start, asks VisitService to download the next pending selfie, but only when the shared model
/// reports at least one pending visit.
/// </summary>
public class PendingVisitsHandler : TabTale.CityGirl.GameView
{
    [Inject]
    public TabTale.CityGirl.VisitService visitService { get; set; }
    [Inject]
    public TabTale.CityGirl.VisitSharedModel visitSharedModel { get; set; }
    protected override void Start()
    {
        base.Start();
        if (visitSharedModel.GetPendingVisitsCount() > 0)
        {
            visitService.DownloadNextPendingSelfie();
        }
    }
}
