/*
 * Exports the "Vehicle" menu part manager that MainViewModel imports as MenuRegion.
 */
using System.ComponentModel.Composition;
using AlreTraUI;

namespace EvdaVo.ViewModels
{
    [Export("Vehicle", typeof(IPartManager<IMenuPart>))]
    public class MenuViewModel : PartManager<IMenuPart, IMenuPartMetaData>
    {
        public MenuViewModel() : base("Vehicle")
        {
        }
    }
}
