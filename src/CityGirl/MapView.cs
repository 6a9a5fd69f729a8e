/*
 * Root view of the map. On register it indexes child MapStructureViews by id and initializes each
 * one from the map model's building states. It repeats that initialization whenever
 * BuildingLockChangedSignal fires. On Start it shows the arrow hint unless a tutorial is active in
 * the scene, and the start of any drag hides the hint.
 */
namespace TabTale.CityGirl
{
	using System.Collections.Generic;
	using System.Linq;
	using TabTale.SceneManager;
	using UnityEngine;

	public class MapView : GameView
	{
		[Inject]
		public MapStateModel mapModel { get; set; }

		[Inject]
		public BuildingLockChangedSignal buildingLockChangedSignal { get; set; }

		[Inject]
		public ISceneManager sceneManager { get; set; }

		[Inject]
		public JobStateModel jobStateModel { get; set; }

		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }

		[Inject]
		public DragChangedSignal dragSignal { get; set; }
		
		public MapArrowHintView mapArrowHint;

		public MapView()
		{
		}

		private Dictionary<string, MapStructureView> _structuresDictionary;

		protected override void OnRegister()
		{
			InitDictionary();
			InitFromModel();
			// The dictionary is built and filled before base.OnRegister runs.
			base.OnRegister();
		}

		protected override void Start()
		{
			base.Start();

			if (!tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				mapArrowHint.Show();
			}
		}

		void InitDictionary()
		{
			// Keys are each structure's id; ToDictionary throws if two child structures share an
			// id.
			_structuresDictionary = GetComponentsInChildren<MapStructureView>().ToDictionary(v => v.id);
		}

		void InitFromModel()
		{
			var maprList = mapModel.GetAllBuildingStates();
			foreach (var mapi in maprList)
			{
				// States with no matching structure are logged and skipped; structures with no
				// state keep their Inspector values.
				if (_structuresDictionary.ContainsKey(mapi.id))
				{
					_structuresDictionary[mapi.id].InitFromData(mapi);
				}
				else
				{
					Logger.LogWarning(@"MapView", "InitFromModel key " + mapi.id + " not found");
				}
			}
		}

		protected override void AddListeners()
		{
			dragSignal.AddListener(OnDrag);
			// Lock changes rerun the whole initialization against the existing dictionary.
			buildingLockChangedSignal.AddListener(InitFromModel);
		}

		protected override void RemoveListeners()
		{
			dragSignal.RemoveListener(OnDrag);
			buildingLockChangedSignal.RemoveListener(InitFromModel);
		}
		
		private void OnDrag(bool dragStarted)
		{
			// Only the start of a drag hides the hint; the end of a drag is ignored.
			if (dragStarted)
			{
				mapArrowHint.Hide();
			}
		}
	}
}
