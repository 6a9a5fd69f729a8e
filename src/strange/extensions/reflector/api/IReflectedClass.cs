using System;
using System.Reflection;
using System.Collections.Generic;

namespace strange.extensions.reflector.api
{
	/// <summary>
	/// A composite of the delegates that enable a class to be injected.
	/// </summary>
	public interface IReflectedClass
	{
		/// <summary>
		/// The no-argument constructor. Useful if a class has no constructor or only a no-argument constructor. Null
		/// if no-argument constructor doesn't exist.
		/// </summary>
		ConstructorInfo Constructor {set;get;}
		
		/// <summary>
		/// Any and all constructor arguments. 
		/// </summary>
		Type[] ConstructorParameters {set;get;}
		
		/// <summary>
		/// Post-construction methods to be called after all instantiation is complete and everything is injected.
		/// </summary>
		MethodInfo[] PostConstructors {set;get;}
		
		/// <summary>
		/// Properties that can be injected into.
		/// </summary>
		KeyValuePair<Type, PropertyInfo>[] Setters {set;get;}
	
        /// <summary>
        /// Each entry pairs by index with Setters and gives the injection name for that setter.
        /// </summary>
        object[] SetterNames { get; set; }
		/// <summary>
		/// If TRUE the reflection process will look for a static 'ClassReflector(ReflectionBinder)' method in the client class
		/// If FALSE the reflection process will rely on GetConstructors()
		/// </summary>
		bool PreGenerated {set;get;}

		/**
		 * Lower-case variants of ReflectedClass fields for use in environments that require it
		 */
		ConstructorInfo constructor {set;get;}
		Type[] constructorParameters {set;get;}
		MethodInfo[] postConstructors {set;get;}
		KeyValuePair<Type, PropertyInfo>[] setters {set;get;}
		object[] setterNames { get; set; }
		bool preGenerated {set;get;}
	}
}
