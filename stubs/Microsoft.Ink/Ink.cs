/// Stand-in for Microsoft.Ink.dll of the Windows Tablet PC SDK, which no registry serves and which needs Windows:
/// only the members that InkFontManager calls, and those that read its result, working on the strokes' points.
/// No renderer, pen or tablet.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Ink
{
	public class Ink
	{
		public Strokes Strokes { get; } = new Strokes(); /// all strokes of the ink

		public Strokes CreateStrokes()
		{
			return new Strokes();
		}

		public Stroke CreateStroke(Point[] points)
		{
			Stroke stroke = new Stroke((Point[]) points.Clone());
			Strokes.Add(stroke);
			return stroke;
		}
	}

	public class DrawingAttributes
	{
		public Color Color { get; set; } = Color.Black;
	}

	public class Stroke
	{
		internal Point[] _points;

		internal Stroke(Point[] points)
		{
			_points = points;
		}

		public DrawingAttributes DrawingAttributes { get; } = new DrawingAttributes();

		public Point[] GetPoints()
		{
			return (Point[]) _points.Clone();
		}
	}

	public class Strokes : List<Stroke>
	{
		public Rectangle GetBoundingBox() /// smallest rectangle around all points
		{
			int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;

			foreach (Stroke stroke in this)
			{
				foreach (Point point in stroke._points)
				{
					left = Math.Min(left, point.X);
					top = Math.Min(top, point.Y);
					right = Math.Max(right, point.X);
					bottom = Math.Max(bottom, point.Y);
				}
			}

			return left > right ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right, bottom);
		}

		public void ScaleToRectangle(Rectangle rectangle) /// moves and scales the points so that their bounding box becomes rectangle
		{
			Rectangle box = GetBoundingBox();

			foreach (Stroke stroke in this)
			{
				for (int i = 0; i < stroke._points.Length; i++)
				{
					Point point = stroke._points[i];
					stroke._points[i] = new Point(Scale(point.X, box.Left, box.Width, rectangle.Left, rectangle.Width), Scale(point.Y, box.Top, box.Height, rectangle.Top, rectangle.Height));
				}
			}
		}

		private static int Scale(int value, int from, int fromLength, int to, int toLength) /// a zero length (a straight line) goes to the start
		{
			return fromLength == 0 ? to : to + (int) Math.Round((double) (value - from) * toLength / fromLength);
		}
	}
}
