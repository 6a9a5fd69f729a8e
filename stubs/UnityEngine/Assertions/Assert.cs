// Stand-in for Unity's UnityEngine.Assertions (checks that throw AssertionException when they fail).
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message) : base(message) { }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            IsTrue(condition, null);
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition) throw new AssertionException("Assertion failure. Value was False" + (message != null ? ": " + message : ""));
        }
    }
}
