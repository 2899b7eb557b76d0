/*
 * Overlays a marker element on the adorned element, centred on that element's top-left corner and
 * sized by the marker's own desired size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace EvdaVo.Adorners
{
    /// <summary>
    /// 当车辆选中时产生附加控件
    /// </summary>
    public class SelectedAdorner : Adorner
    {
        private UIElement _adorner;
        private VisualCollection _visCollection;

        public SelectedAdorner(UIElement adornedElement, UIElement adorner) : base(adornedElement)
        {
            _visCollection = new VisualCollection(this);
            _adorner = adorner;
            _visCollection.Add(adorner);
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored; with VisualChildrenCount fixed at 1, the marker is the only
            // child.
            return _adorner;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }
        protected override Size MeasureOverride(Size constraint)
        {
            var size = base.MeasureOverride(constraint);
            // The base measures the marker within the adorned element; it keeps its own size.
            _adorner.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return size;
        }
        /// <summary>
        /// 设置附加呈现控件的位置
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var size = base.ArrangeOverride(finalSize);
            // A 20x20 marker is arranged from (-10, -10), so its center sits on the adorned
            // element's origin.
            _adorner.Arrange(new Rect(new Point(0 - _adorner.DesiredSize.Width / 2, 0 - _adorner.DesiredSize.Height / 2), _adorner.DesiredSize));
            return size;
        }

    }

}
