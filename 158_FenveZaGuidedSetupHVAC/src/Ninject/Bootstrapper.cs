/*
 * Builds the Ninject kernel for the HVAC guided setup from the connect view, the shared modules
 * and the HVAC modules, and disposes that kernel together with the bootstrapper.
 */
using System;
using FenveZa.GuidedSetup.Shared.Ninject;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using Ninject;
using Ninject.Extensions.Factory;

namespace FenveZa.GuidedSetup.HVAC.Ninject
{
    public class Bootstrapper: IDisposable
    {
        //================================================ P R O P E R T I E S 
        #region - PROPERTIES -
        public IKernel Kernel { get; private set; }
        #endregion PROPERTIES
        //================================================ M E T H O D S 
        #region - METHODS -
        public void Initialize(Shared.GuidedSetup.IConnectView connectView)
        {
            // Cleared first so that, if the null check throws, Kernel stays null and Dispose has
            // nothing to release.
            Kernel = null;
            if (connectView is null)
                throw new ArgumentNullException();

            Kernel = new StandardKernel(new FuncModule(), 
                new ConnectModules(connectView), 
                new CommonModules(),
                new AutoMapperModule(),
                new HVACModules());
        }

        public void Dispose()
        {
            // Null-conditional because Dispose can run before Initialize, or after Initialize
            // threw.
            Kernel?.Dispose();
        }
        #endregion METHODS
    }
}
