/*
 * Shows a draggable info panel next to a vehicle element and draws a leader line from the
 * element's top-left origin to the panel. The panel's position is the vehicle's InfoWindowCenter,
 * read from the panel's data context and given in the adorned element's coordinates. Mouse
 * handlers shift that center, layout centres the panel on it, and rendering picks which point of
 * the panel the line ends at from where the panel lies relative to the origin.
 */
using EvdaVo.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace EvdaVo.Adorners
{
    public class InfoWindowAdorner : Adorner
    {
        /// <summary>
        /// The hosted panel. It is the only visual child, and it is kept in _visCollection so WPF
        /// treats it as part of this adorner's visual tree.
        /// </summary>
        private Control _adorner;
        private VisualCollection _visCollection;
        /// <summary>
        /// Pointer position at press, relative to the event source. It is not updated during a
        /// drag: the panel moves under the pointer, so each move yields only the newest offset.
        /// </summary>
        private Point _moveStartPoint;
        private Point _moveEndPoint;
        /// <summary>
        /// Reused across renders, and set on every path of OnRender before it is drawn.
        /// </summary>
        private Point _lineEndPoint;
        private Vehicle _vehicle;

        public InfoWindowAdorner(Control adornedElement, Control adorner) : base(adornedElement)
        {
            _visCollection = new VisualCollection(this);
            _adorner = adorner;
            _adorner.MouseMove += adorner_MouseMove;
            _adorner.MouseLeftButtonDown += adorner_MouseLeftButtonDown;
            // The panel's data context must be the Vehicle whose InfoWindowCenter this adorner
            // reads and writes.
            _vehicle = _adorner.DataContext as Vehicle;
            _visCollection.Add(adorner);
        }

        // Set the start point of the movement.
        private void adorner_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _moveStartPoint = e.GetPosition(e.Source as FrameworkElement);
        }
        /// <summary>
        /// 鼠标拖动效果
        /// </summary> 
        private void adorner_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _moveEndPoint = e.GetPosition(e.Source as FrameworkElement);
                var  moveVector = _moveEndPoint - _moveStartPoint;
                // Changing the center and invalidating lets ArrangeOverride re-place the panel and
                // OnRender redraw the line.
                _vehicle.InfoWindowCenter += moveVector;
                this.InvalidateVisual();
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visCollection[index];
        }

        protected override int VisualChildrenCount
        {
            get { return _visCollection.Count; }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var size = base.MeasureOverride(constraint);
            // The base measures the panel within the adorned element; it keeps its own size.
            _adorner.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return size;
        }

        /// <summary>
        /// 设置附加呈现控件的位置
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var size = base.ArrangeOverride(finalSize);
            // Centres the panel on InfoWindowCenter using its desired size; center (100, -80) with
            // a 60x40 panel gives a rect starting at (70, -100).
            _adorner.Arrange(
                new Rect(
                new Point(_vehicle.InfoWindowCenter.X - _adorner.DesiredSize.Width/2, _vehicle.InfoWindowCenter.Y-_adorner.DesiredSize.Height/2), 
                _adorner.DesiredSize));
            return size;
        }

       /// <summary>
       /// 绘制附加指向线
       /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Positive X is right and negative Y is up. Each corner branch applies only when the
            // whole panel clears both axes through the origin, and it targets the corner facing
            // the origin; with center (100, -80) and a 60x40 panel, 70 > 0 and -60 < 0, so the
            // line ends at (70, -60), the bottom-left corner.
            if (_vehicle.InfoWindowCenter.X - _adorner.RenderSize.Width/2 > 0 &&
                    (_vehicle.InfoWindowCenter.Y + _adorner.RenderSize.Height / 2) < 0)
            {
                //信息窗口位于右上方
                _lineEndPoint.X = _vehicle.InfoWindowCenter.X - _adorner.RenderSize.Width / 2;
                _lineEndPoint.Y = _vehicle.InfoWindowCenter.Y + _adorner.RenderSize.Height / 2;
            }
            else if (_vehicle.InfoWindowCenter.X + _adorner.RenderSize.Width / 2 < 0
                && (_vehicle.InfoWindowCenter.Y + _adorner.RenderSize.Height / 2) < 0)
            {
                //信息窗口位于左上方
                _lineEndPoint.X = _vehicle.InfoWindowCenter.X + _adorner.RenderSize.Width / 2;
                _lineEndPoint.Y = _vehicle.InfoWindowCenter.Y + _adorner.RenderSize.Height / 2;
            }
            else if (_vehicle.InfoWindowCenter.X + _adorner.RenderSize.Width / 2 < 0
                && (_vehicle.InfoWindowCenter.Y - _adorner.RenderSize.Height / 2) > 0)
            {
                //信息窗口位于左下方
                _lineEndPoint.X = _vehicle.InfoWindowCenter.X + _adorner.RenderSize.Width / 2;
                _lineEndPoint.Y = _vehicle.InfoWindowCenter.Y - _adorner.RenderSize.Height / 2;
            }
            else if (_vehicle.InfoWindowCenter.X - _adorner.RenderSize.Width / 2 > 0
                && (_vehicle.InfoWindowCenter.Y - _adorner.RenderSize.Height / 2) > 0)
            {
                //信息窗口位于右下方
                _lineEndPoint.X = _vehicle.InfoWindowCenter.X - _adorner.RenderSize.Width / 2;
                _lineEndPoint.Y = _vehicle.InfoWindowCenter.Y - _adorner.RenderSize.Height / 2;
            }
            else  
            {
                //信息窗口跨越坐标轴,指向其中心
                _lineEndPoint = _vehicle.InfoWindowCenter;
            }

            // The line always starts at (0, 0), the adorned element's top-left, because the
            // adorner shares that element's coordinates.
            drawingContext.DrawLine(
                new Pen((new BrushConverter().ConvertFromString("#FF4B849F") as SolidColorBrush), 1.2), new Point(0, 0), _lineEndPoint);
        }
    }
}
