namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions
{
/// <summary>
/// Base for conditions of the error kind; subclasses set IsTriggered and Message from drive state.
/// </summary>
public abstract class ErrorCondition : Condition, IErrorCondition
{
	/// <summary>
	/// Sets default values
	/// </summary>
	protected ErrorCondition()
	{
	}
}
}
