/*
 * Chooses which controller GameObject to enable when the scene starts. It tries, in order, the
 * Tutorial controller if a tutorial is active in this scene, then the controller matching the
 * current scene's open task type, then Default. Lookups compare ControllerIds names as strings, so
 * a task type must spell an enum name exactly to match. Start only enables its pick, while
 * SetActiveController enables the named controller and disables all the others.
 */
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.injector.api;
using System.Reflection.Emit;
using Object = UnityEngine.Object;

namespace TabTale.CityGirl{
	[Serializable]
	public class ControllerById{

		public enum ControllerIds { Default, Tutorial, Meetup, Job }

		public ControllerIds id;
		public GameObject controllerGo;
	}

	public class SceneControllerSwitch : GameView {

		public List<ControllerById> controllersMap;

		#region Injection
		[Inject]
		public TutorialStateModel tutorialStateModel{
			get;
			set;
		}
		
		[Inject]
		public MissionStateModel missionStateModel{
			get;
			set;
		}
		
		[Inject]
		public TabTale.SceneManager.ISceneManager sceneManager{
			get;
			set;
		}
		#endregion

		protected override void Start (){
			base.Start ();
			GameObject gameObjectToEnable = null;
			if( tutorialStateModel.IsTutorialActiveInCurrentScene ) {
				gameObjectToEnable = FindController(ControllerById.ControllerIds.Tutorial.ToString());
			}
			if( gameObjectToEnable == null ) {
				gameObjectToEnable = FindController ( missionStateModel.GetOpenTaskType ( sceneManager.CurrentScene ) );
			}
			if ( gameObjectToEnable == null ) {
				gameObjectToEnable = FindController(ControllerById.ControllerIds.Default.ToString());
			}

			// If even Default is missing from the map, no controller is enabled.
			if ( gameObjectToEnable != null )
				gameObjectToEnable.SetActive ( true );
		}

		GameObject FindController ( string id ){
			var controller = controllersMap.FirstOrDefault ( item => item.id.ToString() == id );

			if ( controller != null )
				return controller.controllerGo;

			return null;
		}

		public void SetActiveController (ControllerById.ControllerIds id){
			var controllerGo = FindController ( id.ToString() );
			// An id missing from the map leaves every controller as it was.
			if ( controllerGo == null )
				return;

			foreach ( var controller in controllersMap ) {
				// Each mapped controller is set active only if it is the one found, so exactly
				// that one stays on.
				controller.controllerGo.SetActive ( controller.controllerGo == controllerGo );	
			}
		}
	}
}
