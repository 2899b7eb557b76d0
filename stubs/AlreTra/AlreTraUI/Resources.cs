// Stand-in for the maker's AlreTraUI library (not to be had): the shell marker and the string
// resources the shared UI reads its display names from.
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Caliburn.Micro;

namespace AlreTraUI
{
    /// <summary>The root view model the bootstrapper shows first.</summary>
    public interface IShell
    {
    }

    /// <summary>A table of strings; GetString gives null for names it does not know.</summary>
    public interface IResource
    {
        string GetString(string name);
    }

    public interface IResourceService
    {
        /// <summary>The string of the first resource that knows name; null when none does.</summary>
        string GetString(string name);
    }

    public class ResourceService : IResourceService
    {
        public ResourceService()
        {
            Resources = new IResource[0];
        }

        /// <summary>Every IResource exported to the container.</summary>
        [ImportMany(typeof(IResource), AllowRecomposition = true)]
        public IEnumerable<IResource> Resources { get; set; }

        public string GetString(string name)
        {
            return Resources
                .Select(r => r.GetString(name))
                .FirstOrDefault(s => s != null);
        }

        /// <summary>
        /// The string of name from the IResourceService in IoC; name itself when there is no
        /// service (as in tests) or no resource knows it.
        /// </summary>
        internal static string Lookup(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            try
            {
                var service = IoC.Get<IResourceService>();
                var text = service == null ? null : service.GetString(name);
                return text ?? name;
            }
            catch (System.Exception)
            {
                return name;
            }
        }
    }
}
