/*
 * Builds a collection of keyed tool parameters for one drive, sorted by menu and then parameter
 * number. Initialise supplies the drive, and CreateToolParameters reads it, so the drive must be
 * set first. CreateToolParameters walks every value of the enum type returned by
 * GetParameterKeyType and skips keys whose integer value is 0. It resolves each remaining key to a
 * menu and parameter number and has the subclass create a parameter only when the drive's
 * ViewDevice holds an entry there. Each new parameter is initialised, added unless already
 * contained, and given its attribute properties. SetMiscProperties runs once after the loop, and a
 * freshly sorted copy is returned.
 */
using System;
using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.ViewModels;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities
{
    public abstract class KeyedToolParameterFactory
    {
        #region Abstract methods

        protected abstract Type GetParameterKeyType();
        protected abstract void SetMiscProperties();

        protected abstract IKeyedToolParameter CreateToolParameter(Enum parameterKey, int menu, int parameter, IParameters data);
        protected abstract void SetAttributeProperties(IKeyedToolParameter parameter);
        #endregion

        #region Public interface

        public void Initialise(DriveViewModelBase drive)
        {
            Drive = drive;
        }

        #endregion

        #region Protected properties and methods

        protected DriveViewModelBase Drive
        {
            get;
            private set;
        }

        protected KeyedToolParameterCollection ToolParameters
        {
            get;
            set;
        }

        public KeyedToolParameterCollection CreateToolParameters()
        {
            ToolParameters = new KeyedToolParameterCollection();
            // Enum.GetValues returns values in ascending order of their underlying value. That
            // order decides the order in which parameters are created and added.
            foreach (Enum parameterKey in Enum.GetValues(GetParameterKeyType()).Cast<Enum>())
            {
                if (IncludeParameter(parameterKey))
                {
                    IKeyedToolParameter toolParameter = CreateToolParameter(parameterKey);
                    if (toolParameter != null)
                    {
                        toolParameter.Initialise();
                        // A parameter already in the collection is dropped, even though Initialise
                        // has already run on it. SetAttributeProperties is called only for
                        // parameters that are added.
                        if (!ToolParameters.Contains(toolParameter))
                        {
                            ToolParameters.Add(toolParameter);
                            SetAttributeProperties(toolParameter);
                        }
                    }
                }
            }

            SetMiscProperties();

            return GetSortedParameters();
        }

        #endregion

        #region Private methods

        private static bool IncludeParameter(Enum parameterKey)
        {
            // A key whose integer value is 0 is never turned into a parameter.
            return ParameterKeyTypeManager.GetParameterKeyAsInt(parameterKey) != 0;
        }

        private IKeyedToolParameter CreateToolParameter(Enum parameterKey)
        {
            ParameterNumber parameterNumber = ParameterKeyTypeManager.GetParameterNumber(parameterKey);
            // Returns null when the key has no parameter number or the drive has no entry at that
            // menu and parameter. The caller skips null results.
            if ((parameterNumber != null) && (Drive.ViewDevice[parameterNumber.Menu, parameterNumber.Parameter] != null))
            {
                return CreateToolParameter(parameterKey, parameterNumber.Menu, parameterNumber.Parameter, Drive.ViewDevice);
            }

            return null;
        }

        private KeyedToolParameterCollection GetSortedParameters()
        {
            // OrderBy is stable, so parameters that share a menu and a number keep their creation
            // order.
            var sortedParameter = from IKeyedToolParameter parameter in ToolParameters
                                  orderby parameter.MenuNumber, parameter.Number
                                  select parameter;

            var sortedToolParameters = new KeyedToolParameterCollection();
            foreach (IKeyedToolParameter parameter in sortedParameter)
            {
                sortedToolParameters.Add(parameter);
            }

            return sortedToolParameters;
        }
        #endregion
    }
}
