/*
 * Adds an IsNumber extension that reports whether a boxed value's runtime type is a numeric
 * primitive or decimal.
 */
using System;

namespace TabTale {
    public static class ObjectExtensions {
        public static bool IsNumber (this object _this) {
            if (object.Equals(_this, null)) {
                return false;
            }

            var type = _this.GetType();
            type = Nullable.GetUnderlyingType(type) ?? type;

            if (type.IsPrimitive) {
                // bool, char, IntPtr and UIntPtr are primitive but not counted as numbers, so only
                // integer and floating types pass here.
                return type != typeof(bool) && type != typeof(char) && type != typeof(IntPtr) && type != typeof(UIntPtr);
            }

            return type == typeof(decimal);
        }
    }
}
