// Stand-in for the service's configuration library (Minotia.Configuration), which is not
// available here: the app settings come from the program's own config file.
using System.Collections.Specialized;

namespace Minotia.Configuration
{
    public static class ConfigurationManager
    {
        /// <summary>
        /// The appSettings of the running program's config file; a missing key reads null.
        /// </summary>
        public static NameValueCollection ServiceAppSettings
        {
            get { return System.Configuration.ConfigurationManager.AppSettings; }
        }
    }
}
