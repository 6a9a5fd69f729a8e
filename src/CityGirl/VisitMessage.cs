/*
 * A modal that shows one visit through its VisitSelfiePanel and closes when that panel raises
 * either its done or publish event, so both buttons end the modal.
 */
using strange.extensions.context.api;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class VisitMessage : BaseModalView, IModalDataReciver<VisitSharedData>
	{
		public static string pathToResource = "Visit/VisitMessage";
		public VisitSelfiePanel visitSelfiePanel;

		protected override void AddListeners() 
		{
			base.AddListeners();
			visitSelfiePanel.DoneEvent += CloseModalView;
			visitSelfiePanel.PublishEvent += CloseModalView;
		}
		
		protected override void RemoveListeners() 
		{
			base.RemoveListeners();
			// These unsubscribe from the same handlers that AddListeners attached, so a reused
			// panel does not keep closing this modal.
			visitSelfiePanel.DoneEvent -= CloseModalView;
			visitSelfiePanel.PublishEvent -= CloseModalView;
		}
		
		public void SetData(VisitSharedData data) 
		{
			visitSelfiePanel.SetData(data, false);
		}
	}
}
