/*
 * Chooses a data template for a numeric parameter from its display format. Menu-numeric and
 * slot-menu formats get the numeric identifier template, and the alphanumeric format gets the
 * alphanumeric one. Other formats return null. The two templates are plain settable properties,
 * normally assigned from resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Setup.Controls.Devices.DestinationConflicts.Selectors
{
    internal class ParameterValueTemplateSelector : DataTemplateSelector
    {
        #region Resources

        public DataTemplate NumericParameterIdentifierTemplate { get; set; }

        public DataTemplate AlphanumericParameterIdentifierTemplate { get; set; }

        #endregion

        #region Resource Selection

        /// <summary>
        /// The parameter is read from the ContentPresenter's Content rather than from the item
        /// argument; any other container gives null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is ContentPresenter pres)
            {
                var param = pres.Content as IParameter;
                if (param != null)
                {
                    if (param.Type == ParameterType.Numeric)
                        switch ((ParameterDisplayFormat)param.DisplayFormat)
                        {
                            case ParameterDisplayFormat.MenuParamNumeric:
                            case ParameterDisplayFormat.SlotMenuParameter: return NumericParameterIdentifierTemplate;
                            case ParameterDisplayFormat.MenuParamAlphaNumeric: return AlphanumericParameterIdentifierTemplate;
                            default: return null;
                        }

                    // A parameter of any non-numeric type throws instead of falling back to a
                    // default template.
                    throw new ArgumentOutOfRangeException();
                }
            }

            return null;
        }

        #endregion
    }
}
