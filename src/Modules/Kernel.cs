/*
 * Lazily builds one shared Ninject kernel loaded with ServiceModule and hands it out through the
 * static GetInstance accessor.
 */
using Ninject;
using Ninject.Modules;

namespace PremiumPlugInTemplate.Modules
{
    public class Kernel
    {
        static IKernel _kernel;

        public static IKernel GetInstance()
        {
            if (_kernel == null)
                new Kernel();
            return _kernel;
        }

        protected Kernel()
        {
            _kernel = new StandardKernel(
                new ServiceModule());
        }

    }
}
