/*
 * Resource dictionary whose constructor runs no initialization and which carries no export
 * attribute.
 */
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Resources
{
    public partial class LocalResources : ResourceDictionary
    {
        public LocalResources()
        {
        }
    }
}
