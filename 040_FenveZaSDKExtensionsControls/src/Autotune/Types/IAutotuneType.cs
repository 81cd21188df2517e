/*
 * Autotune kind with a caption, value, identifier and disclaimer, plus applicability and validity
 * checks.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public interface IAutotuneType
    {
        bool IsApplicable();
        string Caption { get; }
        int Value { get; }
        long Identifier { get; }
        string Disclaimer { get; }
        bool IsValid();
    }
}
