using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
	/// <summary>
	/// A point on the avatar (a location marker) with a world offset and a screen offset, for
	/// placing UI over it.
	/// </summary>
	public class TranslatedPosition
	{
		public TranslatedPosition(Vector3 position, Vector3 offset, Vector2 screenOffset)
		{
			Position = position;
			Offset = offset;
			ScreenOffset = screenOffset;
		}

		public Vector3 Position { get; set; }

		public Vector3 Offset { get; set; }

		public Vector2 ScreenOffset { get; set; }

		public Vector3 WorldPosition { get { return Position + Offset; } }
	}
}
