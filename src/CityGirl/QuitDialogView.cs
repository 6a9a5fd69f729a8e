/*
 * Shows a quit confirmation whose title and message are looked up by key in the text config. While
 * its listeners are active it registers with the back-button service, so a back press acts as
 * cancel and destroys the dialog; the quit button exits the application.
 */
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class QuitDialogView : GameView , IBackButtonListener
	{

		public Text uiTitle;
		public Text uiMessage;

		[Inject]
		public TextConfigModel textConfigModel { get; set; }

		[Inject]
		public IBackButtonService backButtonService{ get; set; }

		protected override void Start()
		{
			base.Start();
			var uiTitleText = textConfigModel.GetText("QuitDialogTitle", "Quit?");
			var uiMessageText = textConfigModel.GetText("QuitDialogMessage", "Are you sure you want to quit?");
			uiTitle.text = uiTitleText ;
			uiMessage.text = uiMessageText ;
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			SubscribeToBackButtonEvent();
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			UnSubscribeFromBackButtonEvent();
		}
		public void SubscribeToBackButtonEvent()
		{
			backButtonService.AddListener(this);
		}
		
		public void UnSubscribeFromBackButtonEvent()
		{
			backButtonService.RemoveListener(this);
		}
		
		public bool HandleBackButtonPress()
		{
			OnCancelPressed();
			// Returning true tells the back-button service this dialog handled the press.
			return true;
		}

		void Close()
		{
            // Destroying the whole game object removes the dialog, not only this component.
            Destroy(this.gameObject);	
		}

		public void OnQuitPressed()
		{
            ApplicationUtils.Quit();
		}

		public void OnCancelPressed () 
		{
			Close ();
		}
	}
}
