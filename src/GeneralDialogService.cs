/*
 * Shows general dialogs by wrapping the data and the configured prefab in a modal handle. The
 * handle is queued with the modality manager resolved at service initialization, so InitService
 * must run before Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace TabTale
{
	public class GeneralDialogService : MonoService, IGeneralDialogService
	{
		public GameObject prefab;
	    IGeneralDialog _instance;
        IModalityManager _modalityManager;
	    
	    
		protected override IEnumerator InitService(IServiceResolver resolver)
		{
		    _modalityManager = resolver.Get<IModalityManager>();		    
            
		    return base.InitService(resolver);
		}

	    
		public IModalHandle Show(GeneralDialogData data, bool isOverriding = true
			, bool isCloseOnOutSideTap = false
		    , float delayClose = -1
		) 
		{
			IModalHandle handle = new AppModalHandle<GeneralDialogData>(prefab, data);
			handle.IsCloseOnOutSideTap = isCloseOnOutSideTap;
		    // The default of -1, or any value up to zero, sets no delayed close.
		    if (delayClose > 0)
                handle.DelayClose(delayClose);

            return _modalityManager.Add(handle, isOverriding);
		}		
	}
}
