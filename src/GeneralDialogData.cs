/*
 * Describes a general dialog's content: a title, a message, an optional image prefab path, a close
 * button flag, and a list of buttons, one of which handles the back button. Button data dispatches
 * through a virtual method, and the derived class runs a stored action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TabTale;

namespace TabTale
{
	public class GeneralDialogData
	{
		public string title = string.Empty;
		public string message = string.Empty;
		public string imagePrefabPath = string.Empty;

		public bool hasCloseButton = true;

		public List<BasicDialogButtonData> buttons = new List<BasicDialogButtonData>();
	    	    
		public int indexOfBackButtonHandler;
		/// <summary>
		/// This is null when there are no buttons. Otherwise indexOfBackButtonHandler must lie
		/// within the list; its default of 0 picks the first button.
		/// </summary>
		public		 BasicDialogButtonData BackButtonHandlerData
		{
		    get
		    {
		        if (buttons.Count < 1)
		            return null;
		        return buttons[indexOfBackButtonHandler];
		    }
		}
	}

	public class BasicDialogButtonData
	{
		public string caption = "Ok";

		public BasicDialogButtonData()
		{
		}

		public BasicDialogButtonData(string caption)
		{
			this.caption = caption;
		}

		public virtual void Dispatch()
		{
			
		}
	    
	}

	public class DialogButtonData : BasicDialogButtonData
	{
		public Action dispatchAction = () => { };


		public DialogButtonData()
		{
		    
		}

		public DialogButtonData(string caption, Action action) : base(caption)
		{
			this.caption = caption;
			dispatchAction = action;
		}
	    
		public override void Dispatch()
		{
			dispatchAction();
		}
	    
	}
}
