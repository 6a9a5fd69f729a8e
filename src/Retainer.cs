/*
 * Keeps strong references to objects in a list so they stay reachable while the retainer lives.
 */
using System.Collections.Generic;

namespace TabTale {
    public class Retainer : IRetainer {
        private ICollection<object> _objects = new List<object>();

        public Retainer() { }

        public void Retain(object obj) {
            // Contains compares with Equals, so an object equal to one already held is skipped.
            if (this._objects.Contains(obj)) {
                return;
            }

            this._objects.Add(obj);
        }
    }
}
