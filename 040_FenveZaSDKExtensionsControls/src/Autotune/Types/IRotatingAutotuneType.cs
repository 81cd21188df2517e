/*
 * Autotune type that also carries a settable rotation direction.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    using Enums;

    public interface IRotatingAutotuneType : IAutotuneType
    {
        Direction Direction { get; set; }
    }
}
