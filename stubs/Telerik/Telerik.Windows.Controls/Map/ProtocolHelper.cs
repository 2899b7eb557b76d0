// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.Map.ProtocolHelper.
namespace Telerik.Windows.Controls.Map
{
    public static class ProtocolHelper
    {
        /// <summary>The scheme a scheme-less ("//host/...") tile URL is given; a desktop program loads tiles over http.</summary>
        private const string Scheme = "http";

        /// <summary>Gives a URL that starts with "//" the scheme; a URL that has one is returned as it is.</summary>
        public static string SetScheme(string url)
        {
            if (url != null && url.StartsWith("//"))
            {
                return Scheme + ":" + url;
            }
            return url;
        }
    }
}
