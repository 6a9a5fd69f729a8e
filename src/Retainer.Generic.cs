/*
 * Typed front for Retainer that limits retained objects to reference types of one kind.
 */
namespace TabTale {
    public class Retainer<TObject> : Retainer, IRetainer<TObject> where TObject : class {
        public Retainer() { }

        public void Retain(TObject obj) {
            base.Retain(obj);
        }
    }
}
