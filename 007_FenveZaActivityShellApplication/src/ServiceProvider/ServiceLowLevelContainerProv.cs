/*
 * Delegate type for anything that supplies an IServiceLocator on demand.
 */
using FenveZa.Core;

namespace FenveZa.ActivityShell.Application.ServiceProvider
{
  public delegate IServiceLocator ServiceLocatorProvider();
}
