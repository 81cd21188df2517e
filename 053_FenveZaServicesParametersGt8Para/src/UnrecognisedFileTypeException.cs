/*
 * An exception type whose only constructor takes no arguments and calls the base one.
 */
using System;

namespace FenveZa.Services.Parameters.Gt8ParameterFile {
  public class UnrecognisedFileTypeException : Exception {
    public UnrecognisedFileTypeException() : base() {
    }
  }
}
