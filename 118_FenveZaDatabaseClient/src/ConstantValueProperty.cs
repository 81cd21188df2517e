/*
 * Wraps one database property record of a device parameter as a numeric property whose value can
 * be computed each time it is read. The constructor reads the record's value once as both the base
 * value and the current value. GetValue then tries a condition expression chosen by the device,
 * parsed by the nested ExpressionObject and OperandObject classes. Failing that, it tries a device
 * variable lookup, and otherwise returns the stored value. The internal Value setter marks the
 * property as overridden when it differs from the base value and raises PropertyChanged through a
 * private event whose add and remove are locked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel; // For PropertyChangedEventArgs and PropertyChangedEventHandler
using System.Globalization;
using System.Linq;
using NLog;
using FenveZa.DatabaseServices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
  public class ConstantValueProperty : IConstantValueProperty
  {
    /// <summary>
    /// Local object for locking thread when adding and removing PropertyChanged handlers
    /// </summary>
    private readonly object _objectLock = new object();

    /// <summary>
    /// Set once in the constructor to the same PValue as _value; the Value setter compares against
    /// it to set Overridden, and Reset restores it.
    /// </summary>
    private readonly PValue _baseValue;
    /// <summary>
    /// Current stored value, returned by GetValue whenever neither a condition expression nor a
    /// variable reference produces a result.
    /// </summary>
    private PValue _value;

    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The record's value is converted with the invariant culture, so text such as "1.5" always
    /// reads '.' as the decimal separator; text that cannot be converted throws here, and the
    /// status starts at its default.
    /// </summary>
    internal ConstantValueProperty(Property property, Device device, ParameterBase parameter)
    {
      Overridden = false;
      DatabaseProperty = property;
      Device = device;
      Parameter = parameter;
      Type = (PropertyType) DatabaseProperty.Type;
      Overridable = DatabaseProperty.Overridable;
      _value = new PValue(Convert.ToDecimal(DatabaseProperty.Value, CultureInfo.InvariantCulture),
                          default(ValueStatus));
      _baseValue = _value;
    }

    private Property DatabaseProperty { get; set; }

    private Device Device { get; set; }
    private ParameterBase Parameter { get; set; }

    /// <summary>
    /// True only when the record has conditions, a parameter is set, the device returns an
    /// expression for them, and that expression's text contains "Model." anywhere, e.g. "Model.Gain
    /// * 2".
    /// </summary>
    internal bool IsModelDependent
    {
      get
      {
        var isModelDependent = false;
        if (DatabaseProperty != null && DatabaseProperty.Conditions != null &&
            DatabaseProperty.Conditions.Count > 0)
        {
          if (Parameter != null)
          {
            var expression = Device.EvaluateConditions(DatabaseProperty.Conditions);
            if (expression != null)
            {
              isModelDependent = expression.Value.Contains("Model.");
            }
          }
        }
        return isModelDependent;
      }
    }

    /// <summary>
    /// Conditions are checked first, and every failure along that path returns _value, so a
    /// property with conditions never reaches the variable reference below.
    /// </summary>
    internal PValue GetValue()
    {
      if (DatabaseProperty != null && DatabaseProperty.Conditions != null && DatabaseProperty.Conditions.Count > 0)
      {
        // Property has conditions - evaluate the conditions and calculate the value
        if (Parameter != null)
        {
          var expression = Device.EvaluateConditions(DatabaseProperty.Conditions);
          if (expression != null)
          {
            var expressionObject = new ExpressionObject(Device, Parameter);
            double parsedValue;
            // The whole expression must parse and its resulting text must read as a double in the
            // invariant culture, e.g. "(2 * 3) + 4" gives "10" and then 10 at the parameter's
            // precision.
            if (expressionObject.Parse(expression.Value) &&
                Double.TryParse(expressionObject.Value, NumberStyles.Float | NumberStyles.AllowThousands,
                                CultureInfo.InvariantCulture, out parsedValue))
            {
              return new PValue(
                parsedValue,
                Parameter.Precision);
            }
            // Reached when parsing fails, for instance when an operand is a literal, a referenced
            // property is empty, or a division throws.
            return _value;
          }
          return _value;
        }
        return _value;
      }
      // Without conditions, a reference of type "Variable" takes the value from the device instead
      // of the stored one.
      if (DatabaseProperty != null && DatabaseProperty.Reference != null &&
          DatabaseProperty.Reference.Type == "Variable")
      {
        // Get the value from the device
        if (Parameter != null && Device.ConfigurationState != ConfigurationState.Identify)
        {
          // Rounds to 10 decimal places with banker's rounding, so 1.00000000015 becomes
          // 1.0000000002 and 1.00000000005 becomes 1.0000000000.
          return new PValue(Decimal.Round(Device.LookupVariables(this.Name, DatabaseProperty.Reference.Name), 10,
                                          MidpointRounding.ToEven), Parameter.Precision);
        }
      }
      return _value;
    }

    /// <summary>
    /// Formats the computed value, not the stored one, according to Type; the numeric cases use the
    /// invariant culture.
    /// </summary>
    public override string ToString()
    {
      var value = "";
      switch (Type)
      {
        case PropertyType.Enumerated:
          {
            switch (Name)
            {
              case "Status":
                {
                  // Properties named "Status" and "Type" show enum member names; an integer
                  // matching no member prints as the number itself.
                  ValueStatus status = (ValueStatus)(GetValue().AsInt);
                  value = status.ToString();
                  break;
                }
              case "Type":
                {
                  ParameterType parameterType = (ParameterType)(GetValue().AsInt);
                  value = parameterType.ToString();
                  break;
                }
              default:
                {
                  value = GetValue().AsInt.ToString(CultureInfo.InvariantCulture);
                  break;
                }
            }
            break;
          }
        case PropertyType.Boolean:
          {
            // Boolean text comes out as "True" or "False".
            value = GetValue().AsBool.ToString();
            break;
          }
        case PropertyType.Float:
          {
            value = GetValue().AsDouble.ToString(CultureInfo.InvariantCulture);
            break;
          }
        case PropertyType.Decimal:
          {
            value = GetValue().AsDecimal.ToString(CultureInfo.InvariantCulture);
            break;
          }
        default:
          {
            value = GetValue().ToString();
            break;
          }
      }
      return value;
    }

    /// <summary>
    /// Backing delegate, reachable from outside only through the locked PropertyChanged accessors
    /// below.
    /// </summary>
    private event PropertyChangedEventHandler PropertyChangedEvent;

    private void RaisePropertyChanged(string propertyName)
    {
      // Handlers always receive this property's Name as the changed property name.
      if (PropertyChangedEvent != null)
      {
        PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Matches the EventHandler signature, so it can be attached to another object's event and
    /// re-raised under this property's name.
    /// </summary>
    internal void RaisePropertyChanged(object sender, EventArgs e)
    {
      RaisePropertyChanged(Name);
    }

    public PValue Value
    {
      get { return GetValue(); }
      // The event is raised even when the new value equals the old one; the getter can still
      // return a computed value instead of what was set here.
      internal set
      {
        _value = value;
        Overridden = (value != BaseValue);
        RaisePropertyChanged(Name);
      }
    }

    public PValue BaseValue
    {
      get { return _baseValue; }
    }

    public string Name
    {
      get { return DatabaseProperty.Name; }
    }

    public PropertyType Type { get; private set; }
    public bool Overridable { get; private set; }
    public bool Overridden { get; private set; }

    /// <summary>
    /// Goes through the setter, so Overridden is recomputed against BaseValue and listeners are
    /// notified.
    /// </summary>
    public void Reset()
    {
      Value = BaseValue;
    }

    /// <summary>
    /// Adding and removing handlers take the same lock, so concurrent subscriptions cannot lose
    /// each other's delegates.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        lock (_objectLock)
        {
          PropertyChangedEvent += value;
        }
      }
      remove
      {
        lock (_objectLock)
        {
          PropertyChangedEvent -= value;
        }
      }
    }

    /// <summary>
    /// One side of an expression; after Parse, at most one of Expression, Variable, Number or
    /// Literal is filled, and Value holds the resolved text.
    /// </summary>
    public class OperandObject
    {
      private readonly Device _device;
      private readonly FenveZa.Parameters.IParameter _parameter;
      public ExpressionObject Expression;
      public string Variable = string.Empty;
      public string Literal = string.Empty;
      public string Number = string.Empty;
      public string Value = string.Empty;

      public OperandObject(Device device, FenveZa.Parameters.IParameter parameter)
      {
        _device = device;
        _parameter = parameter;
      }

      public bool IsVariable
      {
        get { return Variable.Length > 0; }
      }

      public bool IsLiteral
      {
        get { return Literal.Length > 0; }
      }

      public bool IsNumber
      {
        get { return Number.Length > 0; }
      }

      public bool IsExpression
      {
        get { return Expression != null; }
      }

      /// <summary>
      /// Recurses through nested expressions, so a literal at any depth makes the operand unusable
      /// for arithmetic.
      /// </summary>
      public bool HasLiterals
      {
        get
        {
          var hasLiterals = false;
          if (IsLiteral)
          {
            hasLiterals = true;
          }
          if (Expression != null)
          {
            if (Expression.HasLiterals)
            {
              hasLiterals = true;
            }
          }
          return hasLiterals;
        }
      }

      public bool Parse(string operandText)
      {
        var success = true;
        // "(a + b)" is stripped of its outer brackets and parsed as a sub-expression whose text
        // becomes this operand's value.
        if (operandText.StartsWith("(") && operandText.EndsWith(")"))
        {
          // An expression
          var expressionText = operandText.Substring(1, (operandText.Length - 2)).Trim();
          Expression = new ExpressionObject(_device, _parameter);
          success = Expression.Parse(expressionText);
          if (success)
          {
            // On failure Value stays empty, which makes the enclosing expression fail too.
            Value = Expression.Value;
          }
        }
        else if (operandText.StartsWith("Model."))
        {
          // Get the value of the property of the model object
          var name = operandText.Substring(6);
          var value = string.Empty;
          // "Model." is six characters; the model property's current Value is used, unlike the
          // Parameter branch, which reads BaseValue.
          var property = ((Model) _device.Model).Property(name);
          if (property is IConstantValueProperty)
          {
            value = ((IConstantValueProperty) property).Value.ToString(CultureInfo.InvariantCulture);
          }
          else if (property is IStringProperty)
          {
            value = ((IStringProperty) property).Value;
          }
          // A missing property or an empty value leaves Value empty while Parse still returns
          // true; ExpressionObject.Parse then rejects the empty value.
          if (value.Length > 0)
          {
            Variable = value;
            Value = Variable;
          }
        }
        else if (operandText.StartsWith("Parameter."))
        {
          // Get the value of the property of this object
          var name = operandText.Substring(10);
          var value = string.Empty;
          var property = _parameter.Property(name);
          if (property is IConstantValueProperty)
          {
            // Reads the base value, so overriding this parameter's properties does not change
            // expressions that refer to them.
            value = ((IConstantValueProperty) property).BaseValue.ToString(CultureInfo.InvariantCulture);
          }
          else if (property is IStringProperty)
          {
            value = ((IStringProperty) property).Value;
          }
          if (value.Length > 0)
          {
            Variable = value;
            Value = Variable;
          }
        }
        else
        {
          decimal numberValue;
          // Text that parses as a decimal in the current culture is a number; anything else, such
          // as an identifier, becomes a literal.
          if (Decimal.TryParse(operandText, out numberValue))
          {
            Number = operandText;
            Value = Number;
          }
          else
          {
            Literal = operandText;
            Value = Literal;
          }
        }

        return success;
      }
    }

    /// <summary>
    /// A single binary operation or a lone operand; operands may themselves hold bracketed
    /// expressions, which forms a tree.
    /// </summary>
    public class ExpressionObject
    {
      private readonly Device _device;
      private readonly FenveZa.Parameters.IParameter _parameter;
      public OperandObject LeftOperand;
      public string Operator = string.Empty;
      public OperandObject RightOperand;
      public string Value = string.Empty;

      public ExpressionObject(Device device, FenveZa.Parameters.IParameter parameter)
      {
        _device = device;
        _parameter = parameter;
      }

      public bool IsOperator
      {
        get { return Operator.Length > 0; }
      }

      public bool IsArithmeticOperator
      {
        get { return Operator == "*" || Operator == "+" || Operator == "-" || Operator == "/"; }
      }

      public bool HasLiterals
      {
        get
        {
          var hasLiterals = false;
          if (LeftOperand != null)
          {
            if (LeftOperand.HasLiterals)
            {
              hasLiterals = true;
            }
          }
          if (RightOperand != null)
          {
            if (RightOperand.HasLiterals)
            {
              hasLiterals = true;
            }
          }
          return hasLiterals;
        }
      }

      private static List<string> SplitExpression(string expressionText)
      {
        var components = new List<string>();
        var pos = -1;
        var length = 0;
        // Only one split is made, and the operators are tried in the order +, -, *, /, so the
        // first '+' wins over any earlier '*'. For example, "(2 * 3) + 4" splits into "(2 * 3)",
        // "+" and "4", giving 10. Operators inside parentheses are skipped, so a nested operation
        // has to be in parentheses.
        if ((pos = IndexOfOutsideBrackets(expressionText, '+')) >= 0 ||
            (pos = IndexOfOutsideBrackets(expressionText, '-')) >= 0 ||
            (pos = IndexOfOutsideBrackets(expressionText, '*')) >= 0 ||
            (pos = IndexOfOutsideBrackets(expressionText, '/')) >= 0)
        {
          // Every operator is a single character, so the operator component is always one
          // character long.
          length = 1;
        }
        if (pos >= 0)
        {
          // "4 - 1 + 2" splits at '+', leaving "4 - 1" as an unbracketed operand that becomes a
          // literal and fails. "-5" splits into "", "-" and "5", and the empty left side later
          // fails in Calculate.
          components.Add(expressionText.Substring(0, pos).Trim());
          components.Add(expressionText.Substring(pos, length));
          components.Add(expressionText.Substring(pos + length).Trim());
        }
        else
        {
          // With no operator outside brackets the whole text is one operand.
          components.Add(expressionText);
        }
        return components;
      }

      /// <summary>
      /// Tracks bracket depth and returns the first occurrence of op at depth zero, or -1 when
      /// every occurrence is inside brackets.
      /// </summary>
      private static int IndexOfOutsideBrackets(string text, char op)
      {
        var depth = 0;
        for (var i = 0; i < text.Length; i++)
        {
          if (text[i] == '(')
          {
            depth++;
          }
          else if (text[i] == ')')
          {
            depth--;
          }
          else if (text[i] == op && depth == 0)
          {
            return i;
          }
        }
        return -1;
      }

      public bool Parse(string expressionText)
      {
        var success = true;
        var components = SplitExpression(expressionText);
        // SplitExpression yields either one component, a plain operand, or three: left operand,
        // operator and right operand.
        if (components.Count == 1)
        {
          LeftOperand = new OperandObject(_device, _parameter);
          success = LeftOperand.Parse(components[0]);
          if (success)
          {
            Value = LeftOperand.Value;
          }
        }
        else if (components.Count == 3)
        {
          LeftOperand = new OperandObject(_device, _parameter);
          success = LeftOperand.Parse(components[0]);
          Operator = components[1];
          if (success)
          {
            RightOperand = new OperandObject(_device, _parameter);
            success = RightOperand.Parse(components[2]);
          }
          if (success)
          {
            if (IsArithmeticOperator)
            {
              // Operands containing literals cannot be converted to numbers, so the expression is
              // rejected and GetValue falls back to the stored value.
              if (!HasLiterals)
              {
                Value = Calculate(LeftOperand, Operator, RightOperand);
              }
              else
              {
                success = false;
              }
            }
            else
            {
              success = false;
            }
          }
        }
        else
        {
          success = false;
        }

        // An empty result also counts as failure, covering empty property values and errors caught
        // in Calculate.
        if (Value.Length == 0)
        {
          success = false;
        }

        return success;
      }

      /// <summary>
      /// Both values are read in the invariant culture, e.g. "7" and "2" with "/" give "3.5"; a
      /// conversion error, overflow or division by zero is caught and yields an empty string.
      /// </summary>
      private static string Calculate(OperandObject leftOperand, string op, OperandObject rightOperand)
      {
        var value = string.Empty;
        try
        {
          var leftNumber = Convert.ToDecimal(leftOperand.Value, CultureInfo.InvariantCulture);
          var rightNumber = Convert.ToDecimal(rightOperand.Value, CultureInfo.InvariantCulture);
          switch (op)
          {
            case "+":
              value = (leftNumber + rightNumber).ToString(CultureInfo.InvariantCulture);
              break;
            case "-":
              value = (leftNumber - rightNumber).ToString(CultureInfo.InvariantCulture);
              break;
            case "*":
              value = (leftNumber*rightNumber).ToString(CultureInfo.InvariantCulture);
              break;
            case "/":
              value = (leftNumber/rightNumber).ToString(CultureInfo.InvariantCulture);
              break;
          }
        }
        catch
        {
          value = string.Empty;
        }
        return value;
      }
    }
  }
}
