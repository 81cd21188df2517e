/*
 * Builds a readable context label for a safety parameter from the first group in its parent menu
 * whose name starts with a known prefix. Each prefix has its own rule, and the instance number is
 * Number / 100 + 1, so for example Number 205 gives instance 3. If no group matches, the label is
 * "UNAVAILABLE".
 */
using FenveZa.Common.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Extensions
{
  /// <summary>
  /// Parameter extensions relating to Safety parameter context names
  /// </summary>
  internal static class ParameterExtensions
  {
    internal static string ContextName(this IParameter parameter, object context = null)
    {
      var result = "UNAVAILABLE";
      foreach (IGroup group in parameter.ParentMenu.Groups)
      {
        // A FunctionBase passed as context overrides the label with its own Name. Otherwise SS1
        // and SS2 groups use the first two characters of the caption joined by an underscore, such
        // as "XY_3".
        if (group.Name.StartsWith("FUNCTION_"))
        {
          if (context is FunctionBase f1)
          {
            result = f1.Name;
          }
          else if (group.Name.StartsWith("FUNCTION_SS1") || group.Name.StartsWith("FUNCTION_SS2"))
          {
            result = group.Caption.Substring(0, 2) + "_" + ((parameter.Number / 100) + 1);
          }
          else
          {
            result = group.Caption + "_" + ((parameter.Number / 100) + 1);
          }

          break;
        }

        // Menus 81 and 86 hold a single set of values, so the caption alone is used. Other input
        // parameters get the instance appended after a space.
        if (group.Name.StartsWith("INPUT_"))
        {
          if (parameter.MenuNumber == 81 || // ID
              parameter.MenuNumber == 86) // Config
          {
            result = group.Caption;
          }
          else
          {
            result = $"{group.Caption} {(parameter.Number / 100) + 1}";
          }

          break;
        }

        if (group.Name.StartsWith("OUTPUT_"))
        {
          if (parameter.MenuNumber == 83 || // ID
              parameter.MenuNumber == 87) // Config
          {
            result = group.Caption;
          }
          else
          {
            result = $"{group.Caption} {(parameter.Number / 100) + 1}";
          }

          break;
        }

        if (group.Name.StartsWith("RESET_"))
        {
          result = group.Caption;
          break;
        }

        if (group.Name.StartsWith("SYSTEM_"))
        {
          result = group.Caption;
          break;
        }

        // Number 0 to 19 gives the plain caption, 20 to 99 adds " S1", 100 to 199 adds " S2", and
        // 200 or more is plain again, so Number 150 gives "Caption S2".
        if (group.Name.StartsWith("ENCODER_"))
        {
          if (parameter.Number < 20)
          {
            result = group.Caption;
          }
          else if (parameter.Number < 100)
          {
            result = group.Caption + " S1";
          }
          else if (parameter.Number < 200)
          {
            result = group.Caption + " S2";
          }
          else
          {
            result = group.Caption;
          }

          break;
        }

        if (group.Name.StartsWith("NETWORK_"))
        {
          result = group.Caption;
          break;
        }

        if (group.Name.StartsWith("EXECUTION_"))
        {
          result = group.Caption;
          break;
        }

        if (group.Name.StartsWith("SCOPE_"))
        {
          result = group.Caption;
          break;
        }
      }

      return result;
    }
  }
}
