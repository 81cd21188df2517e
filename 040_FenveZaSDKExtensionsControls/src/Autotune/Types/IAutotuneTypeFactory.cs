/*
 * Returns the autotune type associated with a given type argument.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Types
{
    public interface IAutotuneTypeFactory
    {
        IAutotuneType GetType<T>();
    }
}
