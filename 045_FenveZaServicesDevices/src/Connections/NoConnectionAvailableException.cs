/*
 * Exception carrying no extra data; its constructors pass an optional message and inner exception
 * straight to Exception.
 */
using System;

namespace FenveZa.Connection
{
   public class NoConnectionAvailableException : Exception
   {
      public NoConnectionAvailableException()
      {
      }

      public NoConnectionAvailableException(string message)
         : base(message)
      {
      }

      public NoConnectionAvailableException(string message, Exception inner)
         : base(message, inner)
      {
      }
   }
}
