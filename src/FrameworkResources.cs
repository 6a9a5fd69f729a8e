/*
 * Loads framework assets from Resources, looking in a platform-specific local folder, a shared
 * local folder, a platform-specific framework folder and the base Framework folder, in that order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
  public static class FrameworkResources
  {
    private static string s_frameworkResourcePath = "Framework";
    private static string s_applicationResourceName = "TabTale_Application";

    /// <summary>
    /// Returns the first hit, so a local or platform-specific asset takes precedence over the
    /// shared one. On Android the paths tried for "Icon" are Android/LocalFramework/Icon,
    /// LocalFramework/Icon, Android/Framework/Icon and Framework/Icon. If none exists, a warning is
    /// logged and null is returned.
    /// </summary>
    public static TResource LoadFrameworkResource<TResource>(string name) where TResource : Object
    {
      string separator = "/";
      string localFrameworkPath = "Local" + FrameworkResources.s_frameworkResourcePath;
      // Application.platform.ToString() gives the enum name, such as Android, which is used as the
      // folder name.
      string platformLocalFrameworkPath = Application.platform.ToString() + separator + localFrameworkPath;
      string platformFrameworkPath = Application.platform.ToString() + separator + FrameworkResources.s_frameworkResourcePath;
      TResource resource = Resources.Load<TResource>(platformLocalFrameworkPath + separator + name);
      if (resource == null)
      {
        resource = Resources.Load<TResource>(localFrameworkPath + separator + name);
        if (resource == null)
        {
          resource = Resources.Load<TResource>(platformFrameworkPath + separator + name);
          if (resource == null)
            resource = Resources.Load<TResource>(FrameworkResources.s_frameworkResourcePath + separator + name);
        }
      }
      if (resource == null)
        Logger.LogWarning(LoggerModules.GameApplication, string.Format("resource {0} not found in framework paths!", name));
      return resource;
    }

    public static Object LoadFrameworkResource(string name)
    {
      return FrameworkResources.LoadFrameworkResource<Object>(name);
    }

    /// <summary>
    /// Loads from all four paths and keeps every hit, most specific first, so callers can layer
    /// overrides on base assets. The list is empty when nothing is found, and no warning is logged.
    /// </summary>
    public static IList<TResource> LoadCascadingFrameworkResource<TResource>(string name) where TResource : Object
    {
      IList<TResource> resources = new List<TResource>();
      // A char separator concatenates to the same paths as the string separator used in
      // LoadFrameworkResource.
      char separator = '/';
      string localFrameworkPath = "Local" + FrameworkResources.s_frameworkResourcePath;
      string platformLocalFrameworkPath = Application.platform.ToString() + separator + localFrameworkPath;
      string platformFrameworkPath = Application.platform.ToString() + separator + FrameworkResources.s_frameworkResourcePath;
      TResource resource = Resources.Load<TResource>(platformLocalFrameworkPath + separator + name);
      if (resource != null)
        resources.Add(resource);
      resource = Resources.Load<TResource>(localFrameworkPath + separator + name);
      if (resource != null)
        resources.Add(resource);
      resource = Resources.Load<TResource>(platformFrameworkPath + separator + name);
      if (resource != null)
        resources.Add(resource);
      resource = Resources.Load<TResource>(FrameworkResources.s_frameworkResourcePath + separator + name);
      if (resource != null)
        resources.Add(resource);
      return resources;
    }

    public static string ApplicationResourceName
    {
      get
      {
        return FrameworkResources.s_applicationResourceName;
      }
    }
  }
}
