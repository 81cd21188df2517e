using System.Collections.Generic;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Orders parameters numerically: by menu number, then by parameter number.
    /// </summary>
    internal class ParameterComparer : IComparer<IParameter>
    {
        public int Compare(IParameter x, IParameter y)
        {
            int result = x.MenuNumber.CompareTo(y.MenuNumber);
            return result != 0 ? result : x.Number.CompareTo(y.Number);
        }
    }
}
