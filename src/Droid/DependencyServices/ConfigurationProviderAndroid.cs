/*
 * Supplies a fixed, dotted, resource-style name of the JSON configuration file through the
 * Xamarin.Forms dependency service. Nothing is read or checked here.
 */
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.DependencyServices.ConfigurationProviderAndroid))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.DependencyServices
{
    public class ConfigurationProviderAndroid : IConfigurationProvider
    {
        public string GetConfigurationFile()
        {
            return "OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration.Config-Prod.json";
        }
    }
}
