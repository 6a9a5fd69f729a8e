/*
 * Takes the dialog service's place without showing anything. Show returns null instead of a
 * handle, so callers must allow for that, and initialization completes immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public class NullGeneralDialogService : IGeneralDialogService
	{
	    public NullGeneralDialogService()
	    {
	        
	    }

		public IModalHandle Show(GeneralDialogData data, bool isOverriding = true
			, bool isCloseOnOutSideTap = false
			, float delayClose = -1
			) 
		{
			return null;
		}
	    
		public ITask GetInitializer(IServiceResolver resolver) 
		{
			return resolver.TaskFactory.FromEnumerableAction(Init, "NullGeneralDialogService");
		}

		IEnumerator Init() 
		{
			yield break;
		}
	}
}
