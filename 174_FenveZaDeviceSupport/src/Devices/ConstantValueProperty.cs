using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// A constant value property
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    /// <seealso cref="FenveZa.DeviceSupport.Devices.PropertyBase" />
    /// <seealso cref="FenveZa.Properties.IConstantValueProperty" />
    /// <remarks>Has a value of type <see cref="PValue"/>.  Instances of this type can be shared if the value of the constant value is fixed,
    /// but it has to be instantiated separately for each device if the value is dependent on the device.</remarks>
    internal class ConstantValueProperty : PropertyBase, IConstantValueProperty
    {
        #region Fields

        private readonly Device _device;
        private readonly ParameterBase _parameter;
        private PValue _value;

        #endregion Fields

        #region Constructors

        private ConstantValueProperty(DatabaseProperty property, Device device, ParameterBase parameter) : base(property)
        {
            Overridden = false; // The property has not been changed by a menu.
            _device = device; // Used to resolve the value of the property, can remain null for a model
            _parameter = parameter; // Used to resolve the value of the property, can remain null for a model
            // The stored value must parse as a decimal under the invariant culture, or
            // construction throws.
            _value = new PValue(Convert.ToDecimal(DatabaseProperty.Value, CultureInfo.InvariantCulture));
            // BaseValue is captured once, so Reset always returns to the database value.
            BaseValue = _value; // Only used with SSV from ConfigMenu.
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating the base value of the parameter, subject to any conditions
        /// </summary>
        public PValue BaseValue { get; }

        /// <summary>
        /// Gets a value indicating the value of the parameter, subject to any conditions, and can be set to any value
        /// </summary>
        public PValue Value
        {
            get
            {
                return GetValue();
            }

            internal set
            {
                _value = value;
                // Setting the base value back clears Overridden.
                Overridden = value != BaseValue;
                RaisePropertyChanged(Name);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value resolved from the conditions depends on the model.
        /// </summary>
        internal bool IsModelDependent
        {
            get
            {
                bool isModelDependent = false;
                // Only a device with a parameter can evaluate conditions; with none, the property
                // is not model dependent.
                if (DatabaseProperty?.Conditions?.Count > 0 && _parameter != null)
                {
                    // A null expression means no condition matched.
                    DatabaseExpression expression = _device.EvaluateConditions(DatabaseProperty.Conditions);
                    if (expression != null)
                    {
                        isModelDependent = expression.Value.Contains("Model.");
                    }
                }

                return isModelDependent;
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Reinstates the original value of the menu property.
        /// </summary>
        /// <remarks>The derived class does this differently, e.g. to deal with range parameters master value.</remarks>
        public override void Reset()
        {
            Value = BaseValue;
        }

        /// <summary>
        /// Properties with fixed values are shared through a cache keyed by property key, so the
        /// first caller's device and parameter are kept for every later user.
        /// </summary>
        internal static ConstantValueProperty GetProperty(DatabaseProperty property, Device device, ParameterBase parameter)
        {
            if (property.HasFixedValue)
            {
                string key = property.Key;
                ConstantValueProperty pTypeProperty;
                // The cache is shared, so lookup and insert happen under one lock to avoid two
                // threads adding the same key.
                lock (Internal.Database.Database.ConstantValuePropertyCache)
                {
                    if (!Internal.Database.Database.ConstantValuePropertyCache.TryGetValue(key, out pTypeProperty))
                    {
                        pTypeProperty = new ConstantValueProperty(property, device, parameter);
                        Internal.Database.Database.ConstantValuePropertyCache.Add(key, pTypeProperty);
                    }
                }

                return pTypeProperty;
            }
            else
            {
                return new ConstantValueProperty(property, device, parameter);
            }
        }

        /// <summary>
        /// Resolves the value of the property from its conditions or referenced variable, falling back to the stored value.
        /// </summary>
        /// <returns>The resolved value.</returns>
        internal PValue GetValue()
        {
            // Conditions take priority over a variable reference; when they are present but none
            // parses, the stored value is returned.
            if (DatabaseProperty?.Conditions?.Count > 0 && _parameter != null)
            {
                DatabaseExpression expression = _device.EvaluateConditions(DatabaseProperty.Conditions);
                if (expression != null)
                {
                    var expressionObject = new ExpressionObject(_device, _parameter);
                    if (expressionObject.Parse(expression.Value) &&
                        double.TryParse(expressionObject.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double parsedValue))
                    {
                        // Converted through double, so the parsed decimal text can lose precision
                        // beyond double range.
                        return new PValue(parsedValue, _parameter.Precision);
                    }
                }

                return _value;
            }

            if (DatabaseProperty != null && DatabaseProperty.Reference != null && DatabaseProperty.Reference.Type == "Variable" && _parameter != null && _device.ValueProviderOk)
            {
                decimal variableValue = _value.AsDecimal;
                // Offline there is no device to query, so the stored value is the fallback.
                if (_device.ConfigurationState != ConfigurationState.Offline)
                {
                    variableValue = _device.LookupVariables(Name, DatabaseProperty.Reference.Name, variableValue);
                }

                // Rounds to 10 decimal places with banker's rounding, e.g. 0.12345678905 becomes
                // 0.1234567890.
                return new PValue((PValue)decimal.Round(variableValue, 10, MidpointRounding.ToEven), _parameter.Precision);
            }

            return _value;
        }

        #endregion Methods

        #region Operand, Operator, Expression, Equation

        /// <summary>
        /// A component that is either a literal or an expression
        /// </summary>
        internal class OperandObject
        {
            #region Fields

            private readonly Device _device;
            private readonly IParameter _parameter;

            #endregion Fields

            #region Constructors

            public OperandObject(Device device, IParameter parameter)
            {
                _device = device;
                _parameter = parameter;
            }

            #endregion Constructors

            #region Properties

            internal ExpressionObject Expression { get; private set; }

            /// <summary>
            /// Gets a value indicating whether this instance is variable.
            /// </summary>
            /// <value>
            /// <see langword="true" /> if this instance is variable; otherwise, <see langword="false" />.
            /// </value>
            public bool IsVariable => Variable.Any();

            internal string Variable { get; private set; } = string.Empty;
            internal string Literal { get; private set; } = string.Empty;
            internal string Number { get; private set; } = string.Empty;
            internal string Value { get; private set; } = string.Empty; // Used both for literals and expressions

            #endregion Properties

            #region Methods

            public bool IsLiteral => Literal.Any();

            public bool IsNumber => Number.Any();

            public bool IsExpression => Expression != null;

            public bool HasLiterals => IsLiteral || Expression?.HasLiterals == true;

            /// <summary>
            /// Value stays empty when a Model or Parameter property cannot be resolved, which later
            /// makes the enclosing expression fail.
            /// </summary>
            public bool Parse(string operandText)
            {
                bool parsedOk = true; // assume ok, override if not

                // Check if it's an expression (surrounded by brackets)
                if (operandText.StartsWith("(") && operandText.EndsWith(")"))
                {
                    // Strips the outer brackets only, so "(2+3)" parses "2+3" as a nested
                    // expression.
                    string expressionText = operandText.Substring(1, operandText.Length - 2).Trim();
                    Expression = new ExpressionObject(_device, _parameter);
                    parsedOk = Expression.Parse(expressionText);
                    if (parsedOk)
                    {
                        Value = Expression.Value;
                    }
                }
                else if (operandText.StartsWith("Model."))
                {
                    // 6 is the length of "Model.".
                    string modelPropertyName = operandText.Substring(6);
                    string modelProperty = string.Empty;
                    IProperty property = ((Model)_device.Model).Property(modelPropertyName);
                    if (property is IConstantValueProperty constantValueProperty)
                    {
                        modelProperty = constantValueProperty.Value.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (property is IStringProperty stringProperty)
                    {
                        modelProperty = stringProperty.Value;
                    }

                    if (modelProperty.Length > 0)
                    {
                        Variable = modelProperty; // To indicate this is variable
                        Value = Variable;
                    }
                }
                else if (operandText.StartsWith("Parameter."))
                {
                    // 10 is the length of "Parameter.".
                    string parameterPropertyName = operandText.Substring(10);
                    string parameterProperty = string.Empty;
                    IProperty property = _parameter.Property(parameterPropertyName);
                    if (property is IConstantValueProperty constantValueProperty)
                    {
                        // Uses BaseValue, not Value, so menu overrides of the parameter's property
                        // are ignored here.
                        parameterProperty = constantValueProperty.BaseValue.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (property is IStringProperty stringProperty)
                    {
                        parameterProperty = stringProperty.Value;
                    }

                    if (parameterProperty.Length > 0)
                    {
                        Variable = parameterProperty; // To indicate this is variable
                        Value = Variable;
                    }
                }
                else
                {
                    // Could still be a literal if doesn't start with smart-group names, so check for number and if not it's a literal
                    if (Decimal.TryParse(operandText, out _))
                    {
                        Number = operandText; // Faster than ToString
                        Value = Number;
                    }
                    else
                    {
                        Literal = operandText; // It's a literal, could be parameter name or just the value
                        Value = Literal;
                    }
                }

                return parsedOk;
            }

            #endregion Methods
        }

        /// <summary>
        /// An expression (or equation) if it uses an operator, in which case it has lefoperand and rightoperand, otherwise just an operand
        /// </summary>
        internal class ExpressionObject
        {
            #region Fields

            private readonly Device _device;
            private readonly IParameter _parameter;

            #endregion Fields

            #region Constructors

            public ExpressionObject(Device device, IParameter parameter)
            {
                _device = device;
                _parameter = parameter;
            }

            #endregion Constructors

            #region Properties

            internal OperandObject LeftOperand { get; private set; }
            internal OperandObject RightOperand { get; private set; }
            internal string Operator { get; private set; } = string.Empty;
            internal string Value { get; private set; } = string.Empty; // Results of expression.  Won't be set if either operand involves a literal in case the literal has an interpretation.

            #endregion Properties

            #region Methods

            /// <summary>
            /// Gets a value indicating whether the expression uses an operator.
            /// </summary>
            /// <value>
            /// <see langword="true" /> if this instance is operator; otherwise, <see langword="false" />.
            /// </value>
            public bool IsOperator => Operator.Any();

            public bool IsArithmeticOperator => Operator == "*" || Operator == "+" || Operator == "-" || Operator == "/";
            public bool HasLiterals => LeftOperand?.HasLiterals == true || RightOperand?.HasLiterals == true;

            private static List<string> SplitExpression(string expressionText)
            {
                var splitExpression = new List<string>();
                int operatorIndex = -1;
                int operatorLength = 0;
                // Operators are tried in the order +, -, *, / and only the first found is split
                // on, with no precedence: "2*3+4" splits at "+". An index of 0 is not accepted, so
                // a leading sign such as "-5" is not an operator.
                if ((operatorIndex = IndexOfOutsideBrackets(expressionText, '+')) > 0 || (operatorIndex = IndexOfOutsideBrackets(expressionText, '-')) > 0 || (operatorIndex = IndexOfOutsideBrackets(expressionText, '*')) > 0 || (operatorIndex = IndexOfOutsideBrackets(expressionText, '/')) > 0)
                {
                    operatorLength = 1; // Only one character for the operators
                }

                // If every search ran and failed, operatorIndex holds the result of the last
                // IndexOf, so an expression starting with "/" splits at position 0 into an empty
                // left operand.
                if (operatorIndex >= 0)
                {
                    splitExpression.Add(expressionText.Substring(0, operatorIndex).Trim()); // Left operand
                    splitExpression.Add(expressionText.Substring(operatorIndex, operatorLength)); // Operator
                    splitExpression.Add(expressionText.Substring(operatorIndex + operatorLength).Trim()); // Right operand
                }
                else
                {
                    splitExpression.Add(expressionText); // Only a single operand
                }

                return splitExpression;
            }

            private static int IndexOfOutsideBrackets(string text, char op)
            {
                int depth = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if (c == '(')
                    {
                        depth++;
                    }
                    else if (c == ')')
                    {
                        depth--;
                    }
                    else if (c == op && depth == 0)
                    {
                        return i;
                    }
                }

                return -1;
            }

            public bool Parse(string expressionText)
            {
                bool parsedOk;
                var splitExpression = SplitExpression(expressionText); // Goes through the expression text looking for the operator without brackets
                if (splitExpression.Count == 1)
                {
                    LeftOperand = new OperandObject(_device, _parameter);
                    parsedOk = LeftOperand.Parse(splitExpression[0]);
                    if (parsedOk)
                    {
                        Value = LeftOperand.Value;
                    }
                }
                else if (splitExpression.Count == 3)
                {
                    LeftOperand = new OperandObject(_device, _parameter);
                    parsedOk = LeftOperand.Parse(splitExpression[0]);
                    Operator = splitExpression[1];
                    if (parsedOk)
                    {
                        RightOperand = new OperandObject(_device, _parameter);
                        parsedOk = RightOperand.Parse(splitExpression[2]);
                    }

                    if (parsedOk)
                    {
                        // Literals might be parameter names, so no value is calculated from them.
                        if (IsArithmeticOperator)
                        {
                            if (!HasLiterals)
                            {
                                Value = Calculate(LeftOperand, Operator, RightOperand);
                            }
                            else
                            {
                                parsedOk = false; // Exit without setting the value if either operand involves literals, which might have an interpretation
                            }
                        }
                        else
                        {
                            parsedOk = false; // Unsupported operator type, exit without setting the value
                        }
                    }
                }
                else
                {
                    parsedOk = false; // Empty expression
                }

                // Also catches a single operand that resolved to nothing and a calculation that
                // threw.
                if (Value.Length == 0)
                {
                    parsedOk = false; // Unsupported operation.
                }

                return parsedOk;
            }

            private static string Calculate(OperandObject leftOperand, string op, OperandObject rightOperand)
            {
                string result = string.Empty;
                try
                {
                    decimal left = Convert.ToDecimal(leftOperand.Value, CultureInfo.InvariantCulture);
                    decimal right = Convert.ToDecimal(rightOperand.Value, CultureInfo.InvariantCulture);
                    switch (op)
                    {
                        case "+": result = (left + right).ToString(CultureInfo.InvariantCulture); break;
                        case "-": result = (left - right).ToString(CultureInfo.InvariantCulture); break;
                        case "*": result = (left * right).ToString(CultureInfo.InvariantCulture); break;
                        // Division by zero or overflow throws and is caught below, leaving an
                        // empty result.
                        case "/": result = (left / right).ToString(CultureInfo.InvariantCulture); break;
                    }
                }
                catch // Catches other exceptions
                {
                    result = string.Empty;
                }

                return result;
            }

            #endregion Methods
        }

        #endregion Operand, Operator, Expression, Equation

        #region ToString

        public override string ToString()
        {
            string text;
            switch (Type)
            {
                case PropertyType.PInt:
                    switch (Name)
                    {
                        case "Status":
                            // For these names the integer is shown as its enum name rather than
                            // the number.
                            var statusValue = (ValueStatus)this.GetValue().AsInt;
                            text = statusValue.ToString();
                            break;

                        case "Type":
                            var typeValue = (ParameterType)this.GetValue().AsInt;
                            text = typeValue.ToString();
                            break;

                        default:
                            text = this.GetValue().AsInt.ToString(CultureInfo.InvariantCulture);
                            break;
                    }

                    break;

                case PropertyType.PBoolean:
                    text = this.GetValue().AsBool.ToString();
                    break;

                case PropertyType.PDouble:
                    text = this.GetValue().AsDouble.ToString(CultureInfo.InvariantCulture);
                    break;

                case PropertyType.PDecimal:
                    text = this.GetValue().AsDecimal.ToString(CultureInfo.InvariantCulture);
                    break;

                default:
                    text = this.GetValue().ToString();
                    break;
            }

            return text;
        }
        #endregion
    }
}
