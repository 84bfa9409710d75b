using System;
using System.Collections;
using System.Drawing;
using CommonTypesParms;

namespace DrawingItems
{
	/// <summary>
	/// A drawn outline (its Primitive) with the IR laser spots placed on it.
	/// </summary>
	[Serializable]
	public class DrawingItem
	{
		public int ID = 0;
		public DrawingPrimitive Primitive;
		public ArrayList LaserSpots = new ArrayList();
		public int NumberLaserSpots = 0;
		public float CaptureArea = 0.0f;
		public drawingItemStatus Status = drawingItemStatus.JustCreated;
		public drawingItemStatus CutStatus = drawingItemStatus.JustCreated;
		public drawingItemStatus CaptureStatus = drawingItemStatus.JustCreated;
		public bool LCMOnlyItem = false;
		public bool TackingPoints = false;
		public Color lineColorLaser;
		public Color fillColorLaser;

		/// <summary>
		/// The primitive starts with start as its first point and start, end as its boundaries;
		/// a laser spot item has its centre at start.
		/// </summary>
		public DrawingItem(drawingPrimitiveTypes type, PointF start, PointF end, Color lineColor, Color fillColor,
			Color lineColorLaser, Color fillColorLaser, float pixelFilterDistance)
		{
			Primitive = new DrawingPrimitive();
			Primitive.Type = type;
			Primitive.Points.Add(start);
			Primitive.NumberPoints = 1;
			Primitive.StartBoundary = start;
			Primitive.EndBoundary = end;
			Primitive.CenterPoint = start;
			Primitive.LineColor = lineColor;
			Primitive.FillColor = fillColor;
			Primitive.pixelFilterDistance = pixelFilterDistance;
			this.lineColorLaser = lineColorLaser;
			this.fillColorLaser = fillColorLaser;
		}

		public float Area
		{
			get { return Primitive.Area; }
		}

		public float CutArea
		{
			get { return Primitive.Area; }
		}

		/// <summary>
		/// Adds a spot; with checkOverlap one closer to a spot already there than their outer
		/// radii is refused. True when added.
		/// </summary>
		public bool AddLaserSpot(float x, float y, float radius, float outerRadius, Color lineColor, Color fillColor,
			int irPower, int irDuration, int uvPower, bool checkOverlap)
		{
			return AddLaserSpot(NewSpot(x, y, radius, outerRadius, lineColor, fillColor, irPower, irDuration, uvPower), checkOverlap);
		}

		public bool AddLaserSpot(DrawingPrimitive spot, bool checkOverlap)
		{
			if (checkOverlap && Overlaps(spot, LaserSpots.Count))
				return false;
			spot.LaserSpotIndex = LaserSpots.Count;
			LaserSpots.Add(spot);
			NumberLaserSpots = LaserSpots.Count;
			return true;
		}

		/// <summary>
		/// The spot tool's spot, refused where it would overlap; a laser spot item takes its
		/// centre, radii and powers.
		/// </summary>
		public bool CreateLaserSpot(float x, float y, float radius, float outerRadius, Color lineColor, Color fillColor,
			int irPower, int irDuration, int uvPower)
		{
			if (!AddLaserSpot(x, y, radius, outerRadius, lineColor, fillColor, irPower, irDuration, uvPower, true))
				return false;
			if (Primitive.Type == drawingPrimitiveTypes.laserspot)
			{
				Primitive.CenterPoint = new PointF(x, y);
				Primitive.Radius = radius;
				Primitive.OuterRadius = outerRadius;
				Primitive.IRPower = irPower;
				Primitive.IRDuration = irDuration;
				Primitive.UVPower = uvPower;
			}
			return true;
		}

		/// <summary>
		/// Covers the inside of the closed outline with spots whose centres are 2 × outerRadius
		/// apart, leaving out those that would overlap a spot already there. True when any was
		/// placed.
		/// </summary>
		public bool FillInLaserSpots(float radius, float outerRadius, Color lineColor, Color fillColor,
			int irPower, int irDuration, int uvPower)
		{
			if (outerRadius <= 0)
				return false;
			int existing = LaserSpots.Count;
			float step = 2*outerRadius;
			int columns = (int)((Primitive.EndBoundary.X-Primitive.StartBoundary.X)/step)+1;
			int rows = (int)((Primitive.EndBoundary.Y-Primitive.StartBoundary.Y)/step)+1;
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					float x = Primitive.StartBoundary.X+outerRadius+column*step;
					float y = Primitive.StartBoundary.Y+outerRadius+row*step;
					DrawingPrimitive spot = NewSpot(x, y, radius, outerRadius, lineColor, fillColor, irPower, irDuration, uvPower);
					if (Primitive.LaserSpotIsInside(x, y, radius, outerRadius) && !Overlaps(spot, existing))
						AddLaserSpot(spot, false);
				}
			}
			return LaserSpots.Count > existing;
		}

		/// <summary>
		/// The area the spots cover, stored in CaptureArea.
		/// </summary>
		public float CalcCaptureArea()
		{
			float area = 0.0f;
			foreach (DrawingPrimitive spot in LaserSpots)
			{
				if (spot != null)
					area += (float)(Math.PI*spot.Radius*spot.Radius);
			}
			CaptureArea = area;
			return area;
		}

		/// <summary>
		/// The index of the spot under the point, else -1.
		/// </summary>
		public int FindLaserSpotIndexNearPoint(PointF p)
		{
			for (int i = 0; i < LaserSpots.Count; i++)
			{
				DrawingPrimitive spot = (DrawingPrimitive)LaserSpots[i];
				if (spot != null && DrawingPrimitive.Distance(spot.CenterPoint, p) <= spot.Radius)
					return i;
			}
			return -1;
		}

		public void RemoveLaserSpots(int from)
		{
			if (from < LaserSpots.Count)
				LaserSpots.RemoveRange(from, LaserSpots.Count-from);
			NumberLaserSpots = LaserSpots.Count;
		}

		public void RemoveAllLaserSpots()
		{
			LaserSpots.Clear();
			NumberLaserSpots = 0;
		}

		/// <summary>
		/// Moves the outline, its boundaries and its spots.
		/// </summary>
		public void AdjustPointsAndSpots(float dx, float dy)
		{
			Primitive.Move(dx, dy);
			foreach (DrawingPrimitive spot in LaserSpots)
			{
				if (spot != null)
					spot.Move(dx, dy);
			}
		}

		private bool Overlaps(DrawingPrimitive spot, int count)
		{
			for (int i = 0; i < count; i++)
			{
				DrawingPrimitive other = (DrawingPrimitive)LaserSpots[i];
				if (other != null && DrawingPrimitive.Distance(other.CenterPoint, spot.CenterPoint) < other.OuterRadius+spot.OuterRadius)
					return true;
			}
			return false;
		}

		private static DrawingPrimitive NewSpot(float x, float y, float radius, float outerRadius, Color lineColor, Color fillColor,
			int irPower, int irDuration, int uvPower)
		{
			DrawingPrimitive spot = new DrawingPrimitive();
			spot.Type = drawingPrimitiveTypes.laserspot;
			spot.CenterPoint = new PointF(x, y);
			spot.StartBoundary = new PointF(x-radius, y-radius);
			spot.EndBoundary = new PointF(x+radius, y+radius);
			spot.Radius = radius;
			spot.OuterRadius = outerRadius;
			spot.LineColor = lineColor;
			spot.FillColor = fillColor;
			spot.IRPower = irPower;
			spot.IRDuration = irDuration;
			spot.UVPower = uvPower;
			return spot;
		}
	}
}
