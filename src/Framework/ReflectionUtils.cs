using System;
using System.Collections.Generic;
using System.Reflection;

namespace TabTale
{
	/// <summary>
	/// Finds types among the loaded assemblies.
	/// </summary>
	public static class ReflectionUtils
	{
		/// <summary>
		/// The types that derive from baseType (not baseType itself).
		/// </summary>
		public static IEnumerable<Type> FindDerivedTypes(Type baseType)
		{
			foreach (Type type in AllTypes())
			{
				if (type != baseType && baseType.IsAssignableFrom(type))
					yield return type;
			}
		}

		/// <summary>
		/// The types with the given short name that are a baseType.
		/// </summary>
		public static IEnumerable<Type> FindTypes(string name, Type baseType)
		{
			foreach (Type type in AllTypes())
			{
				if (type.Name == name && baseType.IsAssignableFrom(type))
					yield return type;
			}
		}

		private static IEnumerable<Type> AllTypes()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type != null)
						yield return type;
				}
			}
		}
	}
}
