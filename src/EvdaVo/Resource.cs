/*
 * Exports string lookup through MEF as IResource. Names are read from this assembly's
 * StringResource table for the current UI culture.
 */
using System.ComponentModel.Composition;
using System.Text;
using System.Resources;

namespace EvdaVo
{
    [Export(typeof(AlreTraUI.IResource))]
    public class Resource : AlreTraUI.IResource
    {

        private ResourceManager stringResource;

        public Resource()
        {
            stringResource = new ResourceManager("EvdaVo.Resources.Localization.StringResource", typeof(Resource).Assembly);
        }

        public string GetString(string name)
        {
            return stringResource.GetString(name);
        }
    }
}
