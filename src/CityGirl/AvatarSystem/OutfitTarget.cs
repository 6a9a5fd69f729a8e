/*
 * Defines a fixed set of named outfit slots, each mapped to the attachment points it occupies,
 * plus a registry that finds them by id. The static constructor builds each slot once and
 * registers it through Add. Body takes both Bottom and Top, so it shares points with Legs and
 * Torso. The registry is created with an "<Error>" target as its default; that target has no
 * attachment points and is never added, so it is absent from Targets. Overlap queries compare
 * attachment point arrays, letting callers find which slots clash with a given one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Action = System.Action;

namespace TabTale.CityGirl.AvatarSystem
{
    public sealed class OutfitTarget : AvatarTarget
    {
        public static readonly OutfitTarget Feet;
        public static readonly OutfitTarget Legs;
        public static readonly OutfitTarget Torso;
        public static readonly OutfitTarget Body;
        public static readonly OutfitTarget Necklace;
        public static readonly OutfitTarget Earings;
        public static readonly OutfitTarget Hat;
        public static readonly OutfitTarget Bracelet;
        public static readonly OutfitTarget Purse;
        public static readonly OutfitTarget Eyewear;

        private AttachmentPoint[] _attachmentPoints;
        private static DefaultingDictionary<string, OutfitTarget> s_idToTarget;
		/// <summary>
		/// Shared empty sequence handed out by EmptyList, exposed only as IEnumerable.
		/// </summary>
		static private IEnumerable<OutfitTarget> s_emptyList = new List<OutfitTarget>();
		static private OutfitTarget s_NullTarget;

        static OutfitTarget()
        {
			s_NullTarget = new OutfitTarget("<Error>");
			s_NullTarget._attachmentPoints = new AttachmentPoint[0];
			s_idToTarget = new DefaultingDictionary<string, OutfitTarget>(s_NullTarget);
			OutfitTarget foot = new OutfitTarget("Feet");
            foot._attachmentPoints = new[] { AttachmentPoint.Shoes };
            Feet = Add(foot);
			
			OutfitTarget leg = new OutfitTarget("Legs");
            leg._attachmentPoints = new[] { AttachmentPoint.Bottom };
            Legs = Add(leg);
			
			OutfitTarget torso = new OutfitTarget("Torso");
            torso._attachmentPoints = new[] { AttachmentPoint.Top };
            Torso = Add(torso);
			
			OutfitTarget body = new OutfitTarget("Body");
            body._attachmentPoints = new[] { AttachmentPoint.Bottom, AttachmentPoint.Top };
            Body = Add(body);
			
			OutfitTarget necklace = new OutfitTarget("Necklace");
            necklace._attachmentPoints = new[] { AttachmentPoint.Neck };
            Necklace = Add(necklace);
			
			OutfitTarget earings = new OutfitTarget("Earings");
            earings._attachmentPoints = new[] { AttachmentPoint.Ears };
            Earings = Add(earings);
			
			OutfitTarget hat = new OutfitTarget("Hat");
            hat._attachmentPoints = new[] { AttachmentPoint.Head };
            Hat = Add(hat);
			
			OutfitTarget purse = new OutfitTarget("Purse");
            purse._attachmentPoints = new[] { AttachmentPoint.Purse };
            Purse = Add(purse);
			
			OutfitTarget bracelet = new OutfitTarget("Bracelet");
            bracelet._attachmentPoints = new[] { AttachmentPoint.LeftWrist };
            Bracelet = Add(bracelet);
			
			OutfitTarget eyewear = new OutfitTarget("Eyewear");
            eyewear._attachmentPoints = new[] { AttachmentPoint.Eyewear };
            Eyewear = Add(eyewear);
        }

		/// <summary>
		/// Has no body, but calling it still forces the static constructor to run first, so the
		/// slots exist before other code looks them up by id.
		/// </summary>
		public static void Init()
		{
			//ensure static init
		}

        private OutfitTarget(string id) : base(id)
        {
        }

        public AttachmentPoint[] AttachmentPoints { get { return _attachmentPoints; } }
        public static IEnumerable<OutfitTarget> Targets { get { return s_idToTarget.Values; } }

        /// <summary>
        /// Lazily yields the points of this slot that the other slot also uses, in this slot's
        /// order. For example, Body against Legs yields only Bottom.
        /// </summary>
        public IEnumerable<AttachmentPoint> GetOverlappingPoints(OutfitTarget other)
        {
            foreach (var point in _attachmentPoints)
            {
                if (other._attachmentPoints.Contains(point))
                    yield return point;
            }
        }

        public IEnumerable<OutfitTarget> GetOverlappingTargets()
        {
            foreach (var other in s_idToTarget.Values)
            {
                if (GetOverlappingPoints(other).FirstOrDefault() != null)
                    yield return other;
            }
        }
		static public IEnumerable<OutfitTarget> EmptyList
		{
			get
			{
				return s_emptyList;
			}
		}

		/// <summary>
		/// Filters all registered slots, in the registry's enumeration order. Top yields Torso and
		/// Body; Bottom yields Legs and Body.
		/// </summary>
		static public IEnumerable<OutfitTarget> GetTargets(AttachmentPoint point)
		{
			return s_idToTarget.Values.Where(t => t.AttachmentPoints.Contains(point));
		}

		/// <summary>
		/// Lookups go through the indexer of a DefaultingDictionary that was constructed with the
		/// "&lt;Error&gt;" target as its default.
		/// </summary>
		static public OutfitTarget IdToTarget(string id)
		{
			return s_idToTarget[id];
		}

		/// <summary>
		/// Assigning through the indexer means a second slot with the same id replaces the first
		/// instead of throwing.
		/// </summary>
		private static OutfitTarget Add(OutfitTarget outfitTarget)
		{
			s_idToTarget[outfitTarget.Id] = outfitTarget;
			return outfitTarget;
		}
	}
}
