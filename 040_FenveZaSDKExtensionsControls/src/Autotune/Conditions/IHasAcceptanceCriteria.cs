/*
 * Pairs a text with a settable flag recording whether it is accepted.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions
{
    public interface IHasAcceptanceCriteria
    {
        string Text { get; }
        bool IsAccepted { get; set; }
    }
}
