/*
 * Signals that fire at most once per arming: Shoot dispatches only while armed, then stays silent
 * until IsArmed is set back to true. The generic version passes its one argument through to
 * Dispatch.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class ArmedSignal : Signal
{
		#region Vars
		bool _isArmed = true;
		#endregion
			
		#region Properties
		public bool IsArmed
		{ get { return _isArmed; } set { _isArmed = value; } }
		#endregion
		#region API
		public void Shoot()
		{
		if (!_isArmed) return;
		// Disarmed before dispatching, so a listener that calls Shoot again during the dispatch is
		// ignored.
		_isArmed = false;
		Dispatch();
		}
		#endregion
}

public class ArmedSignal<T> : Signal<T>
{
	#region Vars
	bool _isArmed = true;
	#endregion
	
	#region Properties
	public bool IsArmed
	{ get { return _isArmed; } set { _isArmed = value; } }
	#endregion
	#region API
	public void Shoot(T t)
	{
	if (!_isArmed) return;
	_isArmed = false;
	Dispatch(t);
	}
	#endregion
}
