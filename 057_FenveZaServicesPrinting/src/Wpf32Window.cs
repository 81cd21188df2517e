/*
 * Captures a WPF window's native handle once, at construction, through WindowInteropHelper, and
 * exposes it as Handle.
 */
using System;
using System.Windows;
using System.Windows.Interop;
namespace FenveZa.Services.Printing
{
    public class Wpf32Window : System.Windows.Interop.IWin32Window
   {
   public Wpf32Window(System.Windows.Window window)
   {
      this.Handle = new WindowInteropHelper(window).Handle;
   }

   public IntPtr Handle { get; private set; }
}
}
