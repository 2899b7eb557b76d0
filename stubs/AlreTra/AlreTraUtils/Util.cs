// Stand-in for the maker's AlreTraUtils library (not to be had): small async helpers.
using System.Threading.Tasks;

namespace AlreTraUtils
{
    public static class Util
    {
        /// <summary>Waits milliseconds without blocking the caller's thread.</summary>
        public static Task Delay(int milliseconds)
        {
            return Task.Delay(milliseconds);
        }
    }
}
