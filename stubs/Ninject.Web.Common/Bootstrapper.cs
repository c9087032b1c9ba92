// Stand-in for Ninject.Web.Common and Ninject.Web.WebApi (not served here): the application's one
// kernel, handed to Web API as its dependency resolver, and the request scope of the bindings.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using System.Web.Http.Dependencies;
using Ninject.Activation.Caching;
using Ninject.Syntax;

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernelInstance;

        public IKernel Kernel
        {
            get { return kernelInstance; }
        }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernelInstance = createKernelCallback();
            GlobalConfiguration.Configuration.DependencyResolver = new NinjectDependencyResolver(kernelInstance);
        }

        public void ShutDown()
        {
            if (kernelInstance != null)
            {
                kernelInstance.Dispose();
                kernelInstance = null;
            }
        }
    }

    public static class RequestScopeExtensionMethod
    {
        // One instance per HTTP request; released by OnePerRequestHttpModule when the request ends.
        public static IBindingNamedWithOrOnSyntax<T> InRequestScope<T>(this IBindingInSyntax<T> syntax)
        {
            return syntax.InScope(ctx => HttpContext.Current);
        }
    }

    public class OnePerRequestHttpModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.EndRequest += (sender, e) =>
            {
                IKernel kernel = new Bootstrapper().Kernel;
                if (kernel != null)
                {
                    kernel.Components.Get<ICache>().Clear(HttpContext.Current);
                }
            };
        }

        public void Dispose()
        {
        }
    }

    // Web API asks the kernel for its controllers, which get their repositories through their constructors.
    public class NinjectDependencyResolver : IDependencyResolver
    {
        private readonly IKernel kernel;

        public NinjectDependencyResolver(IKernel kernel)
        {
            this.kernel = kernel;
        }

        public IDependencyScope BeginScope()
        {
            return this;
        }

        public object GetService(Type serviceType)
        {
            return kernel.TryGet(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return kernel.GetAll(serviceType);
        }

        public void Dispose()
        {
        }
    }
}
