/*
 * Adorner that draws one filled rectangle of fixed size over an element, shifted by an adjustable
 * offset. The offset is applied as a translation appended after the adorner layer's own transform.
 * Changing the offset asks the parent AdornerLayer to update, so the layer picks up the new
 * transform.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pritebex.Toolkit.Controls {
	public class RectangleAdorner : Adorner {
		private Rectangle _child;
		private double _offsetLeft;
		private double _offsetTop;

		public RectangleAdorner(UIElement adornedElement, Size size, Brush brush)
			: base(adornedElement) {
			var rectangle = new Rectangle();
			rectangle.Fill = brush;
			rectangle.Width = size.Width;
			rectangle.Height = size.Height;
			// The rectangle is not hit-testable, so mouse input passes through it to whatever lies
			// beneath.
			rectangle.IsHitTestVisible = false;
			_child = rectangle;
			AddVisualChild(_child);
		}

		public override GeneralTransform GetDesiredTransform(GeneralTransform transform) {
			var group = new GeneralTransformGroup();
			group.Children.Add(base.GetDesiredTransform(transform));
			// Appended after the base transform, so with offsets (10, 5) the rectangle lands 10
			// units right of and 5 units below where the layer would otherwise place it.
			group.Children.Add(new TranslateTransform(_offsetLeft, _offsetTop));
			return group;
		}

		protected override Size MeasureOverride(Size constraint) {
			_child.Measure(constraint);
			return _child.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize) {
			_child.Arrange(new Rect(finalSize));
			return finalSize;
		}

		protected override Visual GetVisualChild(int index) {
			return _child;
		}

		protected override int VisualChildrenCount {
			get {
				return 1;
			}
		}

		public double OffsetLeft {
			get {
				return _offsetLeft;
			}
			set {
				if (_offsetLeft != value) {
					_offsetLeft = value;
					UpdateParent();
				}
			}
		}

		public double OffsetTop {
			get {
				return _offsetTop;
			}
			set {
				_offsetTop = value;
				UpdateParent();
			}
		}

		public void SetOffsets(double left, double top) {
			if (left != _offsetLeft || top != _offsetTop) {
				_offsetLeft = left;
				_offsetTop = top;
				UpdateParent();
			}
		}

		private void UpdateParent() {
			var layer = Parent as AdornerLayer;
			if (layer != null) {
				layer.Update(AdornedElement);
			}
		}
	}
}
