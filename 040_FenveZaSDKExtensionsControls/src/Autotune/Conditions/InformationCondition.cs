namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions
{
/// <summary>
/// Base for conditions that only inform; a triggered one reports a state without being an error
/// kind.
/// </summary>
public abstract class InformationCondition : Condition, IInformationCondition
{
	/// <summary>
	/// Sets default values
	/// </summary>
	protected InformationCondition()
	{
	}
}
}
