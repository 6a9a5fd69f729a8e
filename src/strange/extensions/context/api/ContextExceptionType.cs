namespace strange.extensions.context.api
{
	/// <summary>
	/// Exceptions arising from the ApplicationContext or child implementations.
	/// </summary>
	public enum ContextExceptionType
	{
		 /// No contextView has been defined for this context. This is necessary for Views to autowire.
		NO_CONTEXT_VIEW = 0,
		/// <summary>
		/// Values are explicit; keep them fixed so existing numeric codes keep their meaning.
		/// </summary>
		NO_MEDIATION_BINDER = 1,
	}
}
