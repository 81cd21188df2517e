namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions
{
    /// <summary>
    /// A condition that, while triggered, blocks the autotune from starting.
    /// </summary>
    public interface IErrorCondition : ICondition
    {
    }
}
