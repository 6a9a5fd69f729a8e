/*
 * Scene-switch button that takes clicks from uGUI (OnClick) or from its collider
 * (OnMouseUpAsButton). Before switching to goToScene it checks the mission model for that scene's
 * active tasks. Single task: it opens that task. Several tasks: it either shows a selection popup
 * whose callback finishes the switch or, with showTaskSelectMenu off, opens the first task. Every
 * switch passes through DoSwitchScene, which raises OnSwitchScene first.
 */
using System;
using System.Collections.Generic;
using TabTale.AssetManagement;
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class SwitchSceneBtn : GameView
	{
		[Inject]
		public ISceneManager sceneManager {get;set;}

		[Inject]
		public IAssetManager assetsManager { get; set; }

		[Inject]
		public MissionStateModel missionStateModel { get; set; }

        [Inject]
        public IModalityManager modalityManager { get; set; }
		
		public string goToScene;
		public bool showTaskSelectMenu = true;
		
		private Animation _breathAnim;
		/// <summary>
		/// Starts with an empty delegate, so it can be invoked without subscribers.
		/// </summary>
		public event Action OnSwitchScene = () => { };

		protected override void Start()
		{
			base.Start();
			_breathAnim = GetComponent<Animation>();
		}
		
		public void OnClick()
		{
			// Clicks are dropped until the scene manager reports the current scene as ready.
			if (!sceneManager.IsCurrentSceneReady)
			{
				return;
			}
			TrySwitchScene();
		}

		public void OnMouseUpAsButton()
		{
			// Collider clicks are ignored while the pointer is over uGUI or a modal is open. Each
			// outcome is written to the debug loading text.
			if (TouchUtils.IsTouchingUGUI())
			{
				DebugLoadingView.SetText("click on " + goToScene + " scene, but IsTouchingGUI", Color.yellow);
				return;
			}
			if (modalityManager.IsOpen)
			{
                DebugLoadingView.SetText("click on " + goToScene + " scene, but modalityManager.Isopen", Color.yellow);
				return;
			}
			DebugLoadingView.SetText("click on " + goToScene + " scene", Color.green);
			OnClick();			
		}

		/// <summary>
		/// Three tasks with showTaskSelectMenu true open the popup and return; the switch waits for
		/// a pick. With it false, the first task opens and the switch follows at once. A single
		/// task is opened and then the scene switches.
		/// </summary>
		protected virtual void TrySwitchScene()
		{
			List<TaskData> activeTasksForSc = missionStateModel.GetActiveTasksForScene(goToScene);
			if (activeTasksForSc.Count > 1)
			{
				if (showTaskSelectMenu)
				{
					ShowTaskSelectionPanel(activeTasksForSc);
					return;
				}
				else
				{
					missionStateModel.OpenTaskInScene(activeTasksForSc[0]);
				}
			}
			if (activeTasksForSc.Count == 1)
			{
				missionStateModel.OpenTaskInScene(activeTasksForSc[0]);
			}
			DoSwitchScene();
		}

		void ShowTaskSelectionPanel(List<TaskData> tasks)
		{
			// The panel is looked up by name, so naming new instances "TaskSelectionPanel" makes
			// later clicks reuse the same one.
			var taskPanel = GameObject.Find("TaskSelectionPanel");
			if (taskPanel == null)
			{
				GameObject taskPanelRes = assetsManager.GetResource<GameObject>("Map/TaskSelectionPanel");
				taskPanel = Instantiate(taskPanelRes, Vector3.zero, Quaternion.identity) as GameObject;
				taskPanel.name = "TaskSelectionPanel";
			}

			var selectPopUp = taskPanel.GetComponent<TaskSelectionView>();
			var btnPos = transform.position;
			btnPos.z = 3.0f; //hack: set z-index in front of the plot
			//position the pop up on port left upper corner of the plot
			selectPopUp.transform.position = btnPos;
			selectPopUp.Show(tasks, OnTaskSelected);
		}

		/// <summary>
		/// Popup callback that completes the switch TrySwitchScene deferred.
		/// </summary>
		void OnTaskSelected(TaskData data)
		{
			missionStateModel.OpenTaskInScene(data);
			DoSwitchScene();
		}

		protected virtual void DoSwitchScene()
		{
			// Subscribers run before the scene manager is asked to switch.
			OnSwitchScene();
			sceneManager.SwitchScene(goToScene);
		}

		public void SetBreathAnimation()
		{
			// Fetches the Animation component here if Start has not run yet.
			if (_breathAnim == null)
			{
				_breathAnim = GetComponent<Animation>();
			}
			_breathAnim.Play();
		}

		public void Show(bool withAnimation = false)
		{
			gameObject.SetActiveSafe(true);
			if (withAnimation)
			{
				SetBreathAnimation();
			}
		}

		public void Hide()
		{
			gameObject.SetActiveSafe(false);
		}
	}
}
