/*
 * Sets up Ninject dependency injection for the ASP.NET application before it starts. The assembly
 * attribute makes ASP.NET call Start ahead of normal application startup. Start registers the
 * per-request and Ninject HTTP modules, then hands CreateKernel to the shared Bootstrapper, which
 * uses it to build the kernel. CreateKernel adds the framework bindings and then calls
 * RegisterServices for the DataLayer repositories. Stop shuts the same bootstrapper down.
 */
using System;
using System.Web;
using DataLayer;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
using Ninject;
using Ninject.Web.Common;
using Ninject.Web.Common.WebHost;

[assembly: PreApplicationStartMethod(typeof(MasterWebApp.App_Start.NinjectWebCommon), "Start")]

namespace MasterWebApp.App_Start {
    public static class NinjectWebCommon 
    {
        /// <summary>
        /// Single bootstrapper shared by Start and Stop, so ShutDown acts on the kernel that
        /// Initialize created.
        /// </summary>
        private static readonly Bootstrapper bootstrapper = new Bootstrapper();

        /// <summary>
        /// Starts the application
        /// </summary>
        public static void Start() 
        {
            // The modules are registered before Initialize so they are in place for the first
            // request. OnePerRequestHttpModule is what releases request-scoped objects when each
            // request ends.
            DynamicModuleUtility.RegisterModule(typeof(OnePerRequestHttpModule));
            DynamicModuleUtility.RegisterModule(typeof(NinjectHttpModule));
            bootstrapper.Initialize(CreateKernel);
        }
        
        /// <summary>
        /// Stops the application.
        /// </summary>
        public static void Stop()
        {
            bootstrapper.ShutDown();
        }
        
        /// <summary>
        /// Creates the kernel that will manage your application.
        /// </summary>
        /// <returns>The created kernel.</returns>
        private static IKernel CreateKernel()
        {
            var kernel = new StandardKernel();
            try
            {
                // Binds a factory that, when invoked, reads the Kernel property of a new
                // Bootstrapper instance.
                kernel.Bind<Func<IKernel>>().ToMethod(ctx => () => new Bootstrapper().Kernel);
                kernel.Bind<IHttpModule>().To<HttpApplicationInitializationHttpModule>();

                RegisterServices(kernel);
                return kernel;
            }
            catch
            {
                // If any binding throws, the partly built kernel is disposed and the original
                // exception is rethrown, so startup still fails and the kernel is not left alive.
                kernel.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Load your modules or register your services here!
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        private static void RegisterServices(IKernel kernel)
        {

            // InRequestScope gives one repository instance per HTTP request, shared by everything
            // resolved during that request.
            kernel.Bind<DataLayer.ITScheduleDatesRepository>().To<DataLayer.TScheduleDatesRepository>().InRequestScope();
            kernel.Bind<DataLayer.ITSchedulesRepository>().To<DataLayer.TSchedulesRepository>().InRequestScope();
            kernel.Bind<DataLayer.ITScheduleTimesRepository>().To<DataLayer.TScheduleTimesRepository>().InRequestScope();
            kernel.Bind<DataLayer.ITSchStateRepository>().To<DataLayer.TSchStateRepository>().InRequestScope();
            kernel.Bind<DataLayer.It_clientRepository>().To<DataLayer.t_clientRepository>().InRequestScope();
            kernel.Bind<DataLayer.It_membershipRepository>().To<DataLayer.t_membershipRepository>().InRequestScope();
            kernel.Bind<DataLayer.IVClientMembershipRepository>().To<DataLayer.VClientMembershipRepository>().InRequestScope();
        }        
    }
}
