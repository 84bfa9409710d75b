using System;
using System.Collections;
using System.Drawing;
using CommonTypesParms;

namespace DrawingItems
{
	/// <summary>
	/// One drawn outline (its points, in microns), or one IR laser spot (its centre and radii).
	/// A (0,0) point marks an erased point and is never a real one.
	/// </summary>
	[Serializable]
	public class DrawingPrimitive
	{
		public PointF StartBoundary;
		public PointF EndBoundary;
		public PointF CenterPoint;
		public drawingPrimitiveTypes Type = drawingPrimitiveTypes.primitive;
		public ArrayList Points = new ArrayList();
		public int NumberPoints = 0;
		public float Radius = 0.0f;
		public float OuterRadius = 0.0f;
		public Color LineColor = Color.Red;
		public Color FillColor = Color.Red;
		public drawingItemStatus Status = drawingItemStatus.JustCreated;
		public int LaserSpotIndex = 0;
		public int IRPower = 0;
		public int IRDuration = 0;
		public int UVPower = 0;
		public float Area = 0.0f;
		public float pixelFilterDistance = 0.0f;

		public DrawingPrimitive()
		{
		}

		/// <summary>
		/// Appends a drawn point, unless it is closer than pixelFilterDistance to the last one.
		/// </summary>
		public void AddPoint(PointF p)
		{
			if (Points.Count > 0 && Distance((PointF)Points[Points.Count-1], p) < pixelFilterDistance)
				return;
			Points.Add(p);
			NumberPoints = Points.Count;
			if (NumberPoints == 1)
				StartBoundary = EndBoundary = p;
			else
				Extend(p);
		}

		/// <summary>
		/// Closes the outline, repeating its first point at the end, when its two ends are within
		/// snapPixels pixels of micronsPerPixel each; otherwise it stays open.
		/// </summary>
		public void ClosePrimitive(int snapPixels, float micronsPerPixel)
		{
			PointF first = (PointF)Points[0];
			PointF last = (PointF)Points[Points.Count-1];
			if (!first.Equals(last) && Distance(first, last) <= snapPixels * micronsPerPixel)
			{
				Points.Add(first);
				NumberPoints = Points.Count;
			}
		}

		/// <summary>
		/// Whether a spot of that radius centred at (x, y) lies inside the closed outline, or for
		/// a laser spot inside its circle. With radius 0 it is a hit test.
		/// </summary>
		public bool LaserSpotIsInside(float x, float y, float radius, float outerRadius)
		{
			if (Type == drawingPrimitiveTypes.laserspot)
				return Distance(CenterPoint, new PointF(x, y)) + radius <= Radius;
			if (!IsClosed())
				return false;

			bool inside = false;
			for (int i = 0, j = Points.Count-1; i < Points.Count; j = i++)
			{
				PointF a = (PointF)Points[i];
				PointF b = (PointF)Points[j];
				if ((a.Y > y) != (b.Y > y) && x < (b.X-a.X)*(y-a.Y)/(b.Y-a.Y)+a.X)
					inside = !inside;
				if (radius > 0 && DistanceToSegment(a, b, x, y) < radius)
					return false;
			}
			return inside;
		}

		/// <summary>
		/// The area the closed outline encloses (0 while open), stored in Area.
		/// </summary>
		public float CalcCutArea()
		{
			double sum = 0;
			if (IsClosed())
			{
				for (int i = 0, j = Points.Count-1; i < Points.Count; j = i++)
				{
					PointF a = (PointF)Points[i];
					PointF b = (PointF)Points[j];
					sum += (double)b.X*a.Y - (double)a.X*b.Y;
				}
			}
			Area = (float)Math.Abs(sum/2);
			return Area;
		}

		/// <summary>
		/// Sets the boundaries from the points, leaving out erased (0,0) ones, and NumberPoints
		/// to the number of points.
		/// </summary>
		public void RecalcBoundaries()
		{
			NumberPoints = Points.Count;
			bool first = true;
			foreach (PointF p in Points)
			{
				if (p.X == 0.0f && p.Y == 0.0f)
					continue;
				if (first)
					StartBoundary = EndBoundary = p;
				else
					Extend(p);
				first = false;
			}
		}

		/// <summary>
		/// Moves the points, the boundaries and the centre.
		/// </summary>
		internal void Move(float dx, float dy)
		{
			for (int i = 0; i < Points.Count; i++)
			{
				PointF p = (PointF)Points[i];
				Points[i] = new PointF(p.X+dx, p.Y+dy);
			}
			StartBoundary = new PointF(StartBoundary.X+dx, StartBoundary.Y+dy);
			EndBoundary = new PointF(EndBoundary.X+dx, EndBoundary.Y+dy);
			CenterPoint = new PointF(CenterPoint.X+dx, CenterPoint.Y+dy);
		}

		internal static float Distance(PointF a, PointF b)
		{
			float dx = a.X-b.X;
			float dy = a.Y-b.Y;
			return (float)Math.Sqrt(dx*dx+dy*dy);
		}

		private bool IsClosed()
		{
			return Points.Count > 2 && (Type == drawingPrimitiveTypes.arc || Points[0].Equals(Points[Points.Count-1]));
		}

		private void Extend(PointF p)
		{
			StartBoundary = new PointF(Math.Min(StartBoundary.X, p.X), Math.Min(StartBoundary.Y, p.Y));
			EndBoundary = new PointF(Math.Max(EndBoundary.X, p.X), Math.Max(EndBoundary.Y, p.Y));
		}

		private static float DistanceToSegment(PointF a, PointF b, float x, float y)
		{
			float dx = b.X-a.X;
			float dy = b.Y-a.Y;
			float length2 = dx*dx+dy*dy;
			float t = length2 > 0 ? Math.Max(0, Math.Min(1, ((x-a.X)*dx+(y-a.Y)*dy)/length2)) : 0;
			return Distance(new PointF(a.X+t*dx, a.Y+t*dy), new PointF(x, y));
		}
	}
}
