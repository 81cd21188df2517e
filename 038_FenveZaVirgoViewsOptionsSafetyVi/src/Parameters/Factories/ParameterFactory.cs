/*
 * Builds safety parameter objects for a view and caches them by name in ViewParameters, which
 * doubles as the list of parameters shown. Each public Generate method wraps a constructor call in
 * a delegate, so the object is only built when the name is not already cached. One of two private
 * GenerateParameter overloads then checks the cache, runs the delegate and validates the result
 * through AddValidParameter, which only adds parameters whose state check returns Valid. Derived
 * classes set ViewData and ViewParameters; both are read on every Generate call.
 * GetCachedParameter finds a cached parameter from a value that encodes menu and parameter
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories
{
    internal abstract class ParameterFactory
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Used only to build the log tag, so messages show which factory produced a parameter.
        /// </summary>
        private readonly string _factoryName;

        protected ParameterFactory(string factoryName)
        {
            _factoryName = factoryName;
        }

        /// <summary>
        /// Passed to the constructor of every parameter this factory creates.
        /// </summary>
        public IDevice ViewData { get; protected set; }

        /// <summary>
        /// Lookups match on Name and take the first match, so if two entries share a name the
        /// earlier one always wins.
        /// </summary>
        public ObservableCollection<IParameter> ViewParameters { get; protected set; }

        public ISafetyParameter GenerateSafetyParameter(string parameterName, object context = null, bool allowNullReturn = true)
        {
            // This delegate and the other ISafetyParameter ones bind to the non-generic
            // GenerateParameter overload, which C# prefers over the generic one when both fit
            // equally.
            Func<ISafetyParameter> generator = () => { return new SafetyParameter(parameterName, ViewData, context); };
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }

        public ISafetyParameter GenerateEnumRadioParameter(string parameterName, object context, int[] hiddenValues = null, bool allowNullReturn = true)
        {
            Func<ISafetyParameter> generator = () => { return new EnumRadioParameter(parameterName, ViewData, context, hiddenValues); };
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }

        public ISafetyParameter GenerateFlagsEnumParameter(string parameterName, object context, System.Enum flagsEnum)
        {
            Func<ISafetyParameter> generator = () => { return new FlagsEnumParameter(parameterName, ViewData, context, flagsEnum); };
            // The flags variant always passes false, so an invalid flags parameter throws instead
            // of returning null.
            return GenerateParameter(generator, parameterName, false);
        }
        
        public ISafetyParameter GenerateBitRadioParameter(string parameterName, object context, string[] captions = null, string[] toolTips = null, bool allowNullReturn = true)
        {
            Func<ISafetyParameter> generator = () => { return new BitRadioParameter(parameterName, ViewData, context, captions, toolTips); };
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }

        public InputSelectorParameter GenerateInputSelectorParameter(string parameterName, object context, bool allowNullReturn = true)
        {
            Func<InputSelectorParameter> generator = () => { return new InputSelectorParameter(parameterName, ViewData, context); };
            // This overload and the other concrete-type ones resolve to the generic
            // GenerateParameter, which checks the runtime type of any cached entry.
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }
        
        public OutputSelectorParameter GenerateOutputSelectorParameter(string parameterName, object context, bool allowNullReturn = true)
        {
            Func<OutputSelectorParameter> generator = () => { return new OutputSelectorParameter(parameterName, ViewData, context); };
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }

        public ScopeSelectorParameter GenerateScopeSelectorParameter(string parameterName, object context, bool allowNullReturn = true)
        {
            Func<ScopeSelectorParameter> generator = () => { return new ScopeSelectorParameter(parameterName, ViewData, context); };
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }

        public ScopeDivisorParameter GenerateScopeDivisorParameter(string parameterName, object context, bool allowNullReturn = true)
        {
            Func<ScopeDivisorParameter> generator = () => { return new ScopeDivisorParameter(parameterName, ViewData, context); };
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }

        public ISafetyParameter GenerateFeedbackParameter(string parameterName, object context, EncoderType[] encoderTypes, bool allowNullReturn = true)
        {
            Func<ISafetyParameter> generator = () => { return new FeedbackParameter(parameterName, ViewData, context, encoderTypes); };
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }

        public ISafetyParameter GenerateDiagnosticParameter(string parameterName, object context, bool allowNullReturn = true)
        {
            Func<ISafetyParameter> generator = () => { return new DiagnosticParameter(parameterName, ViewData, context); };
            return GenerateParameter(generator, parameterName, allowNullReturn);
        }

        public ISafetyParameter GetCachedParameter(PValue value)
        {
            ISafetyParameter parameter = null;

            // The value holds the menu in its integer part and the parameter in the fraction, e.g.
            // 11.001 with AsInt 11 gives (11.001 - 11) * 1000 = 1; the cast to int drops any
            // further fraction.
            int menu = value.AsInt;
            int param = (int)((value.AsDecimal - menu) * 1000);

            foreach (IParameter currParameter in ViewParameters)
            {
                if (currParameter.MenuNumber == menu && currParameter.ParamNumber == param)
                {
                    parameter = currParameter as ISafetyParameter;
                    break;
                }
            }

            // Null when nothing matches or the match does not implement ISafetyParameter.
            return parameter;
        }

        private T GenerateParameter<T>(Func<T> parameterCreator, string parameterName, bool allowNullReturn) where T : class, ISafetyParameter
        {
            var tag = string.Format("{0} parameter {1}", _factoryName, parameterName);

            var existingParameter = ViewParameters.FirstOrDefault(p => p.Name == parameterName);

            if (existingParameter != null)
            {
                // A cached entry of type T, or of a type derived from it, is returned as is,
                // without checking its state again.
                if (existingParameter is T)
                {
                    Logger.Trace("Found existing {0} ({1})", tag, existingParameter.Identifier);
                    return existingParameter as T;
                }

                // The cast to string throws InvalidCastException if Context holds a non-string
                // object.
                var cachedParameter = existingParameter as SafetyParameter;
                if (cachedParameter != null && (string)cachedParameter.Context == "DefaultParameters") // Cached default parameter cannot be trusted to be configured - therefore overwrite it.
                {
                    Logger.Trace("Removing {0} ({1}) from the cache.", tag, existingParameter.Identifier);
                    ViewParameters.Remove(existingParameter);
                }
                else
                {
                    // The mismatched entry stays in ViewParameters, and a new parameter is still
                    // created and may be added under the same name.
                    Logger.Warn("Found existing {0} ({1}) but type is {2} instead of {3}", tag, existingParameter.Identifier, existingParameter.GetType().Name, typeof(T).Name);
                }
            }

            // The constructor runs only here, after a cache miss or the removal of a default
            // entry.
            var newParameter = parameterCreator.Invoke();
            Logger.Trace("Created {0} ({1}) of type {2}", tag, newParameter.Identifier, typeof(T).Name);

            // A rejected parameter is not cached, so a later call with the same name creates it
            // and checks it again.
            if (!AddValidParameter(newParameter))
            {
                var message = string.Format("Invalid {0}", tag);

                if (allowNullReturn)
                {
                    Logger.Warn(message);
                    return null;
                }

                // Thrown when the caller does not accept a null result.
                throw new NullReferenceException(message);
            }

            return newParameter;
        }

        private ISafetyParameter GenerateParameter(Func<ISafetyParameter> parameterCreator, string parameterName, bool allowNullReturn)
        {
            var tag = string.Format("{0} parameter {1}", _factoryName, parameterName);

            // Any cached ISafetyParameter is returned whatever its concrete type, so asking for an
            // enum radio parameter under a name already cached as a plain SafetyParameter returns
            // that SafetyParameter. A cached entry that is not an ISafetyParameter becomes null
            // here and is left in the list.
            var existingParameter = ViewParameters.FirstOrDefault(p => p.Name == parameterName) as ISafetyParameter;

            if (existingParameter != null)
            {
                Logger.Trace("Found existing {0} ({1})", tag, existingParameter.Identifier);
                return existingParameter;
            }

            var newParameter = parameterCreator.Invoke();
            Logger.Trace("Created {0} ({1})", tag, newParameter.Identifier);

            if (!AddValidParameter(newParameter))
            {
                var message = string.Format("Invalid {0}", tag);

                if (allowNullReturn)
                {
                    Logger.Warn(message);
                    return null;
                }

                throw new NullReferenceException(message);
            }

            return newParameter;
        }

        private bool AddValidParameter(ICachedToolParameter toolParameter)
        {
            // The factory passes itself, so the check can use this factory's ViewData and
            // ViewParameters.
            UiValidStatus parameterUiState = toolParameter.CheckParameterState(this);

            // Any status other than Valid counts as a failure and the parameter is not added.
            bool parameterValid = (parameterUiState == UiValidStatus.Valid);

            if (parameterValid)
            {
                ViewParameters.Add(toolParameter);
            }

            return parameterValid;
        }
    }
}
