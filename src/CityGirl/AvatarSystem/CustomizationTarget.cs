using System.Collections.Generic;

namespace TabTale.CityGirl.AvatarSystem
{
	/// <summary>
	/// Makeup slot: the attachment points its item occupies (none for colour-only targets) and the
	/// shader colour properties it tints. Instances exist only as the static fields built below. An
	/// unknown id resolves to NullTarget, which has neither points nor properties.
	/// </summary>
	public sealed class CustomizationTarget : AvatarTarget
	{
		public static readonly CustomizationTarget EyeShade;
		public static readonly CustomizationTarget Hair;
		public static readonly CustomizationTarget Lips;
		public static readonly CustomizationTarget Nails;
		public static readonly CustomizationTarget Skin;
		public static readonly CustomizationTarget NullTarget;

		private static DefaultingDictionary<string, CustomizationTarget> s_idToTarget;

		private IList<AttachmentPoint> _attachmentPoints;
		private IList<string> _colorProperties;

		static CustomizationTarget()
		{
			NullTarget = new CustomizationTarget("<Error>", new AttachmentPoint[0], new string[0]);
			s_idToTarget = new DefaultingDictionary<string, CustomizationTarget>(NullTarget);

			EyeShade = Add(new CustomizationTarget("EyeShade", new AttachmentPoint[0], new[] { "_EyeShadeColor" }));
			Hair = Add(new CustomizationTarget("Hair", new[] { AttachmentPoint.Hair }, new[] { "_HairColor" }));
			Lips = Add(new CustomizationTarget("Lips", new AttachmentPoint[0], new[] { "_LipsColor" }));
			Nails = Add(new CustomizationTarget("Nails", new AttachmentPoint[0], new[] { "_NailsColor" }));
			Skin = Add(new CustomizationTarget("Skin", new AttachmentPoint[0], new[] { "_SkinColor" }));
		}

		/// <summary>
		/// Calling this forces the static constructor to run, so every target is registered before
		/// any lookup.
		/// </summary>
		public static void Init()
		{
		}

		private CustomizationTarget(string id, IList<AttachmentPoint> attachmentPoints, IList<string> colorProperties) : base(id)
		{
			_attachmentPoints = attachmentPoints;
			_colorProperties = colorProperties;
		}

		public IList<AttachmentPoint> AttachmentPoints { get { return _attachmentPoints; } }

		public IEnumerable<string> ColorProperties { get { return _colorProperties; } }

		public static IEnumerable<CustomizationTarget> Targets { get { return s_idToTarget.Values; } }

		/// <summary>
		/// Returns NullTarget, not null, for an unknown id.
		/// </summary>
		public static CustomizationTarget IdToTarget(string id)
		{
			return id == null ? NullTarget : s_idToTarget[id];
		}

		private static CustomizationTarget Add(CustomizationTarget target)
		{
			s_idToTarget[target.Id] = target;
			return target;
		}
	}

	/// <summary>
	/// One makeup choice as the doll applies it: the item prefab to bind (for targets with
	/// attachment points) and the colour to tint with.
	/// </summary>
	public class Customization
	{
		public UnityEngine.Color color;
		public string itemResource;
	}
}
