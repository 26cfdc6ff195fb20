// Stand-in for Microsoft.Owin.Host.SystemWeb: a module, registered in Web.config, that finds the
// start-up class named by appSettings "owin:AppStartup", runs its Configuration once for the
// application, and runs the pipeline it built on each request.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Owin;

namespace Microsoft.Owin.Host.SystemWeb
{
    public class OwinHttpModule : IHttpModule
    {
        private static readonly Lazy<OwinPipeline> pipeline =
            new Lazy<OwinPipeline>(() => OwinPipeline.Build(ConfigurationManager.AppSettings["owin:AppStartup"]));

        public void Init(HttpApplication application)
        {
            var app = pipeline.Value;
            application.AuthenticateRequest += (sender, e) => app.Authenticate(new HttpContextWrapper(application.Context));
            application.EndRequest += (sender, e) => app.ApplyResponse(new HttpContextWrapper(application.Context));
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The middleware that the start-up's Configuration registered, in order.
    /// </summary>
    public class OwinPipeline : IAppBuilder
    {
        private readonly List<AuthenticationMiddleware> middlewares = new List<AuthenticationMiddleware>();

        /// <summary>
        /// Runs the Configuration(IAppBuilder) of the named start-up class, found in the loaded assemblies.
        /// </summary>
        public static OwinPipeline Build(string appStartup)
        {
            var startupType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(appStartup)).First(t => t != null);
            var app = new OwinPipeline();
            startupType.GetMethod("Configuration").Invoke(Activator.CreateInstance(startupType), new object[] { app });
            return app;
        }

        public IAppBuilder Use(object middleware, params object[] args)
        {
            middlewares.Add((AuthenticationMiddleware)middleware);
            return this;
        }

        /// <summary>
        /// Gives the request its OWIN context and lets each active sign-in cookie authenticate it.
        /// </summary>
        public void Authenticate(HttpContextBase context)
        {
            context.Items[typeof(IOwinContext)] = new OwinContext(context, middlewares);
            foreach (var middleware in middlewares) middleware.Authenticate(context);
        }

        public void ApplyResponse(HttpContextBase context)
        {
            foreach (var middleware in middlewares) middleware.ApplyResponse(context);
        }
    }
}
