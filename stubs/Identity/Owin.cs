// Stand-in for the Owin, Microsoft.Owin.Host.SystemWeb and Microsoft.AspNet.Identity.Owin packages: the
// application's OwinStartup class runs once, and each request's OwinContext gets what it registered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;

namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class AppBuilderExtensions
    {
        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<IdentityFactoryOptions<T>, IOwinContext, T> createCallback) where T : class
        {
            // In this stub the creators run the first time a request calls GetOwinContext, and the
            // objects are never disposed; the package's middleware creates them as each request
            // enters and disposes of them when it ends.
            Action<IOwinContext> create = context => context.Set(OwinContextExtensions.Key<T>(), createCallback(new IdentityFactoryOptions<T>(), context));
            return app.Use(create);
        }
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    public class IdentityFactoryOptions<T>
    {
    }

    public static class OwinContextExtensions
    {
        internal static string Key<T>() => "AspNet.Identity.Owin:" + typeof(T).AssemblyQualifiedName;

        public static T Get<T>(this IOwinContext context) => context.Get<T>(Key<T>());

        public static TManager GetUserManager<TManager>(this IOwinContext context) => context.Get<TManager>();
    }
}

namespace System.Web
{
    public static class HttpContextExtensions
    {
        class AppBuilder : global::Owin.IAppBuilder
        {
            public readonly List<Action<IOwinContext>> Steps = new List<Action<IOwinContext>>();

            public global::Owin.IAppBuilder Use(object middleware, params object[] args)
            {
                Steps.Add((Action<IOwinContext>)middleware);
                return this;
            }
        }

        static readonly Lazy<List<Action<IOwinContext>>> Pipeline = new Lazy<List<Action<IOwinContext>>>(() =>
        {
            var startup = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes<OwinStartupAttribute>()).Single();
            var app = new AppBuilder();
            startup.StartupType.GetMethod(string.IsNullOrEmpty(startup.MethodName) ? "Configuration" : startup.MethodName).Invoke(Activator.CreateInstance(startup.StartupType), new object[] { app });
            return app.Steps;
        });

        public static IOwinContext GetOwinContext(this HttpContext context)
        {
            var owinContext = context.Items[typeof(IOwinContext)] as IOwinContext;
            if (owinContext == null)
            {
                context.Items[typeof(IOwinContext)] = owinContext = new OwinContext();
                Pipeline.Value.ForEach(step => step(owinContext));
            }
            return owinContext;
        }
    }
}
