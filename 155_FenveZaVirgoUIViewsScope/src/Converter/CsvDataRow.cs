using System.Collections.Generic;

namespace FenveZa.Virgo.UI.Views.Scope.Converter
{
    /// <summary>
    /// The fields of one CSV line, in column order.
    /// </summary>
    public class CsvDataRow : List<string>
    {
    }
}
