/*
 * Avatar display contract that caches prefabs through coroutine factories and shows and hides
 * player avatars. It also requests, hides and releases dress-up item bindings for a doll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale.SceneManager;

namespace TabTale.CityGirl.AvatarSystem {
	public interface IAvatarEngine {

		event Action<PlayerAvatar> PlayerAvatarShown;

		/// <summary>
		/// Returns a coroutine factory rather than a running coroutine, so the caller decides when
		/// caching runs.
		/// </summary>
		Func<IEnumerator> GetPrefabsCacher (IEnumerable<string> prefabPaths);

		Func<IEnumerator> GetPrefabsCacher (AvatarData avatarData);

        PlayerAvatar CacheLocalPlayerAvatar();

        LocalPlayerAvatar ShowLocalAvatar(AvatarShowParameters showParams);

        IRequest<AvatarData, PlayerAvatar> ShowAvatar (AvatarData avatarData, AvatarShowParameters showParams);

		PlayerAvatar ShowAvatar (PlayerAvatar avatar, AvatarShowParameters showParams);

		void HideAvatar (PlayerAvatar playerAvatar);

		IRequest<BindingKey, IDressupItemBinding> RequestBinding (AvatarDoll avatarDoll, string resourceName);

		/// <summary>
		/// Batch variant of RequestBinding, with results keyed by BindingKey.
		/// </summary>
		IBatchRequest<BindingKey, IDressupItemBinding> RequestBindings (AvatarDoll avatarDoll, IEnumerable<string> resourceNames);

		void HideBinding (IDressupItemBinding binding);

		void ReleaseBinding(IDressupItemBinding binding);

		LocalPlayerAvatar LocalPlayerAvatar { get; }

		AvatarWalkParameters WalkParameters { get; }
	
	}
}
