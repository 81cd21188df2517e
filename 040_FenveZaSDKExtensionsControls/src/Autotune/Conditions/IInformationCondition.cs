namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions
{
    /// <summary>
    /// A condition that, while triggered, is only reported to the user.
    /// </summary>
    public interface IInformationCondition : ICondition
    {
    }
}
