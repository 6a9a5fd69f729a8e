using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem {
	// Avatar dress binding interface
	public interface IDressupItemBinding {

		// Ungroups the binding := set its parent to null
		void Detach();
		// Groups the binding := set its parent to the avatar
		void Attach();
		// Resets the binding
		void Refresh();

		// The dress item associated with this binding
		DressupItem Item { get; }

		// The avatar being dressed
		AvatarDoll Avatar { get; }

		// The bones which are associated with this binding
		IEnumerable<Transform> ActiveBones { get; }

		// Registers this binding to it's active bones
		void Show ( );
		// Unregisters this binding from it's active bones
		void Hide ( );

		// Covers this binding with another layer
		void Cover( int count = 1 );

		// Removes one layer from the cover
		void Expose( int count  = 1 );

		// Amount of layers available in this binding
		int CoverCount { get; }

		// Weahter this binding requires hiding a whole visual structure (true) or individual textures (false)
		bool IncludesBones { get; }
	}
}
