// Stand-in for Ninject.Web.Common.WebHost (not served here): starts the IHttpModules that the kernel binds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Ninject.Web.Common.WebHost
{
    public class NinjectHttpModule : IHttpModule
    {
        private List<IHttpModule> modules = new List<IHttpModule>();

        public void Init(HttpApplication application)
        {
            modules = new Bootstrapper().Kernel.GetAll<IHttpModule>().ToList();
            foreach (IHttpModule module in modules)
            {
                module.Init(application);
            }
        }

        public void Dispose()
        {
            foreach (IHttpModule module in modules)
            {
                module.Dispose();
            }
        }
    }

    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        private readonly Func<IKernel> lazyKernel;

        public HttpApplicationInitializationHttpModule(Func<IKernel> lazyKernel)
        {
            this.lazyKernel = lazyKernel;
        }

        // The application gets what the kernel binds for its injected members.
        public void Init(HttpApplication application)
        {
            lazyKernel().Inject(application);
        }

        public void Dispose()
        {
        }
    }
}
