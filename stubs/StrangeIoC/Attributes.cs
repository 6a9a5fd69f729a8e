// Stand-in for StrangeIoC's injection attributes, written from their use in src.
// Both live in the global namespace: many src files name them with no strange using.
using System;

/// <summary>Marks a public property the injector fills, keyed by the property's declared type.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class InjectAttribute : Attribute
{
}

/// <summary>Marks a method the injector calls once all of the object's properties are set.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PostConstructAttribute : Attribute
{
}
