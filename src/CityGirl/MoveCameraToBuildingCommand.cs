/*
 * Pans the camera horizontally to the map structure with the injected building id, unless a
 * tutorial is active in the current scene.
 */
using strange.extensions.command.impl;
using System.Linq;

namespace TabTale.CityGirl
{
    public class MoveCameraToBuildingCommand : Command
    {
        [Inject]
        public string buildingId { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        public override void Execute()
        {
            if (!tutorialStateModel.IsTutorialActiveInCurrentScene)
            {
                MoveCameraToTaskBuilding();
            }
        }

        void MoveCameraToTaskBuilding()
        {
            // The first structure with a matching id is used; if no structure or no
            // MoveCameraToPoint is found, nothing happens.
            var buildingView = UnityEngine.Object
                .FindObjectsOfType<MapStructureView>().FirstOrDefault(x => x.id == buildingId);

            if (buildingView != null)
            {
                var moveCamera = UnityEngine.Object.FindObjectOfType<MoveCameraToPoint>();

                if (moveCamera != null)
                    moveCamera.MoveCameraX(buildingView.transform.position, true);
            }
        }
    }
}
