namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices
{
    public interface IConfigurationProvider
    {
        /// <summary>
        /// The manifest name of the embedded configuration file.
        /// </summary>
        string GetConfigurationFile();
    }
}
