// Stand-in for the dk.gov.oiosi library: its configuration file path, which TSHandler only traces.
namespace dk.gov.oiosi.configuration
{
    public static class ConfigurationHandler
    {
        public static string ConfigFilePath { get; }
    }
}
