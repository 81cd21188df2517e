/*
 * Attribute for fields that attaches output selector categories, passed as constructor arguments
 * and exposed read-only through OutputCategories.
 */
using System;

namespace FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs
{
    [AttributeUsage(AttributeTargets.Field)]
    internal class OutputMappingAttribute : Attribute
    {
        public OutputMappingAttribute(params OutputSelectorCategory[] outputCategories)
        {
            OutputCategories = outputCategories;
        }

        public OutputSelectorCategory[] OutputCategories
        {
            get;
            private set;
        }
    }
}
