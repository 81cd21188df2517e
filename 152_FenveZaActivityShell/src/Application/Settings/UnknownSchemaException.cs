/*
 * XMLSettingsProvider.Load throws this when a file's Version attribute differs from its schema
 * constant.
 */
using System;

namespace FenveZa.ActivityShell.Application.Settings
{
  public class UnknownSchemaException : Exception
  {
    public UnknownSchemaException() { }
  }
}
