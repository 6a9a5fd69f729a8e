using UnityEngine;
using strange.framework.api;

namespace strange.extensions.mediation.api
{
    /// <summary>
    /// [Required] A View represents something visible in the Unity3D hierarchy.
    /// 
    /// Your view could be a prefab, or a scene object in any MonoBehavior form. 
    /// IViews are each represented by Mediators.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Controls whether or not binding is mandatory for injection.
        /// 
        /// If 'true', this view will not attempt to inject anything unless a binding exists.
        /// If 'false', injection occurs, but no binding is required.
        /// 
        /// The default is 'false' on first instantiation.
        /// 
        /// You can override the default value in a setter or constructor.
        /// </summary>
        bool requiresContext { get; set; }

        /// <summary>
        /// Informs us that this View is ready for injection. It doesn't neceesarily mean that there
        /// is anything to inject, only that there are no pending 
        /// </summary>
        bool registeredWithContext { get; set; }

        /// <summary>
        /// Controls whether or not this views will be automatically registered with the context when it is on the Stage.
        /// 
        /// Defaults to TRUE, but can be overridden in a subclass or instance of IView
        /// </summary>
        bool autoRegisterWithContext { get; }

    }
}
