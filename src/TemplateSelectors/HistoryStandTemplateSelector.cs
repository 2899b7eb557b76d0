/*
 * Chooses a template for a track stand row: ParkingTemplate when it has a parking report,
 * otherwise NormalTemplate, with both templates assigned from XAML.
 */
using EvdaVo.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TemplateSelectors
{
    public class HistoryStandTemplateSelector : DataTemplateSelector 
    {
        public DataTemplate NormalTemplate { get; set; }
        public DataTemplate ParkingTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            base.SelectTemplate(item, container);
            // Items must be TrackStand instances, since ParkingReport is read from the cast
            // result.
            var stand = item as TrackStand;

            if (stand.ParkingReport != null)
            {
                return this.ParkingTemplate;
            }
            else
            {
                return this.NormalTemplate;
            }
        }
    }
}
