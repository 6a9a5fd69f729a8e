/*
 * A map building button bound to a BuildingStateData. InitFromData sets both the target scene and
 * id to the building's id. Tapping a locked building shows and animates the lock tooltip instead
 * of switching scenes. For an unlocked building it starts the zoom animation toward this structure
 * and switches scenes only when ZoomEndedSignal fires.
 */
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class MapStructureView : SwitchSceneBtn
    {
        public StructureClickSignal onClickEvent = new StructureClickSignal();
        public string id = string.Empty;
        public GameObject lockTooltip;

        /// <summary>
        /// Set by InitFromData and read by TrySwitchScene to check the lock state.
        /// </summary>
        private BuildingStateData _data;

        [Inject] public ZoomEndedSignal zoomEndedSignal { get; set; }

        protected override void Start()
        {
            base.Start();
            if (lockTooltip != null)
            {
                lockTooltip.SetActive(false);
            }
        }

        /// <summary>
        /// Called by MapView for each building state whose id matches this structure's id.
        /// </summary>
        public void InitFromData(BuildingStateData data)
        {
            Debug.Log(@"InitFromData data=" + data.ToLogString());
            goToScene = data.id;
            _data = data;
            id = data.id;
        }

        protected override void TrySwitchScene()
        {
            if (_data.IsLocked())
            {
                if (lockTooltip != null)
                {
                    lockTooltip.SetActive(true);
                    lockTooltip.GetComponentInChildren<Animator>().SetTrigger("Open");
                }
                return;
            }
            base.TrySwitchScene();
        }

        protected override void DoSwitchScene()
        {
            // AddOnce, so OnZoomEnded switches scenes for only one zoom end.
            zoomEndedSignal.AddOnce(OnZoomEnded);
            // The zoom targets this structure's transform.
            FindObjectOfType<AnimatedZoom>().StartZoomAnimation(transform);
        }
        
        private void OnZoomEnded()
        {
            // Runs the base switch that DoSwitchScene deferred until the zoom finished.
            base.DoSwitchScene();
        }

    }
}
