/*
 * String test: true for null or blank text, or text parsing as integer zero, like "000".
 */
using System;

namespace  FenveZa.CommsServer.Internal
{
  internal static class ExtensionMethods
  {
    internal static bool IsEmptyOrZero(this String str)
    {
      if (String.IsNullOrWhiteSpace(str))
        return true;

      long result;
      if ((Int64.TryParse(str, out result)) && result == 0)
        return true;

      return false;
    }
  }
}
