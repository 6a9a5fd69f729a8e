/*
 * Defines a closed set of named attachment slots as static singletons. Each slot is registered by
 * name in a static lookup, so Get can map a string back to its instance. No Equals override is
 * shown, so two points match only when they are the same instance. Callers should use the static
 * fields or Get rather than compare names.
 */
using System.Collections.Generic;
using TabTale;

namespace TabTale.CityGirl.AvatarSystem
{
    public sealed class AttachmentPoint
    {
        private string _name;

        private static readonly AttachmentPoint s_Null;
        private static DefaultingDictionary<string, AttachmentPoint> s_nameToPoint;

        public static readonly AttachmentPoint Shoes;
        public static readonly AttachmentPoint Bottom;
        public static readonly AttachmentPoint Top;
        public static readonly AttachmentPoint LeftWrist;
        public static readonly AttachmentPoint Neck;
        public static readonly AttachmentPoint Ears;
        public static readonly AttachmentPoint Head;
        public static readonly AttachmentPoint Eyewear;
        public static readonly AttachmentPoint Hair;
        public static readonly AttachmentPoint Purse;

        public static readonly IEnumerable<AttachmentPoint> EmptyList = new List<AttachmentPoint>();

        /// <summary>
        /// The error point and the lookup must be created before the first Add, because Add writes
        /// into s_nameToPoint. s_Null itself is never added, so it never shows up in Points.
        /// </summary>
        static AttachmentPoint()
        {
            s_Null = new AttachmentPoint { _name = "<Error>" };
            s_nameToPoint = new DefaultingDictionary<string, AttachmentPoint>(s_Null);

            Shoes = Add(new AttachmentPoint { _name = "Shoes" });
            Bottom = Add(new AttachmentPoint { _name = "Bottom" });
            Top = Add(new AttachmentPoint { _name = "Top" });
            LeftWrist = Add(new AttachmentPoint { _name = "LeftWrist" });
            Neck = Add(new AttachmentPoint { _name = "Neck" });
            Ears = Add(new AttachmentPoint { _name = "Ears" });
            Head = Add(new AttachmentPoint { _name = "Head" });
            Eyewear = Add(new AttachmentPoint { _name = "Eyewear" });
            Hair = Add(new AttachmentPoint { _name = "Hair" });
            Purse = Add(new AttachmentPoint { _name = "Purse" });
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        private static AttachmentPoint Add(AttachmentPoint point)
        {
            // Registration is keyed by Name, so a later point with the same name would replace the
            // earlier one. The ten names registered here are all distinct.
            s_nameToPoint[point.Name] = point;
            return point;
        }
        
        /// <summary>
        /// The lookup goes through the dictionary that was given s_Null as its default value. For
        /// example, Get("Neck") returns the Neck instance.
        /// </summary>
        public static AttachmentPoint Get(string name)
        {
            return s_nameToPoint[name];
        }

        /// <summary>
        /// This is the dictionary's value collection, holding the ten points registered in the
        /// static constructor. The error point is not among them.
        /// </summary>
        public static System.Collections.Generic.ICollection<AttachmentPoint> Points
        {
            get { return s_nameToPoint.Values; }
        }
    }
}
