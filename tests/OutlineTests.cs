/*
 * Xunit tests for building outlines point by point or whole, erasing spots and points, and
 * snapping an open line onto another. Each test runs against a fresh Session. Results are read
 * back through Session.Points and Session.Spots, and the drawing order fixes each item's index.
 */
using System.Collections;
using System.Drawing;
using System.Linq;
using CaptureGroupManager;
using CommonTypesParms;
using DrawingItems;
using Xunit;

// Drawing outlines, adding finished ones, erasing and snapping (jobs 4, 5, 10 and 11).
public class OutlineTests
{
	/// <summary>
	/// Pairs the flat x, y values into PointF entries; an odd count makes xy[i+1] run past the end
	/// and throw.
	/// </summary>
	static ArrayList List(params float[] xy)
	{
		ArrayList points = new ArrayList();
		for (int i = 0; i < xy.Length; i += 2)
			points.Add(new PointF(xy[i], xy[i+1]));
		return points;
	}

	[Fact]
	public void ADrawnOutlineDropsPointsWithinThePixelFilterAndClosesNearItsStart()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int item = m.AddDrawingItem(drawingPrimitiveTypes.primitive, new PointF(100, 100), new PointF(100, 100), 1, false);
			// The call reports true, yet (101, 100) is only 1 um from the start, within the pixel
			// filter, and is left out of the stored points.
			Assert.True(m.AddDrawingPoint(item, new PointF(101, 100)));
			m.AddDrawingPoint(item, new PointF(200, 100));
			m.AddDrawingPoint(item, new PointF(200, 200));
			m.AddDrawingPoint(item, new PointF(105, 104));
			Assert.False(m.IsDrawingItemClosed(item));
			// (105, 104) is about 6.4 um from the start, so closing appends (100, 100) to end the
			// outline where it began.
			Assert.True(m.ClosePrimitive(item, 1));

			Assert.True(m.IsDrawingItemClosed(0, item));
			Assert.Equal(List(100, 100, 200, 100, 200, 200, 105, 104, 100, 100).ToArray(), s.Points(0, item).Cast<object>());
		}
	}

	[Fact]
	public void AFinishedItemIsAddedWithItsPointsAndSpotsUnlessItIsADuplicate()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			ArrayList uv = List(100, 100, 300, 100, 300, 300, 100, 300, 100, 100);
			ArrayList spots = List(150, 150, 250, 250);
			// A 200 um square with two spots, each given the settings' spot radius. The cut area
			// is 200² = 40000. The capture area is the two spots, 2 × π × 25² rounded, so the
			// settings' radius here is 25.
			Assert.True(m.AddDrawingItem(drawingPrimitiveTypes.primitive, 1, false, true, new PointF(100, 100), new PointF(300, 300), uv, spots));

			DrawingItem di = m.GetDrawingItem(0, 0);
			Assert.Equal(uv.ToArray(), di.Primitive.Points.ToArray());
			Assert.Equal(new PointF(250, 250), ((DrawingPrimitive)di.LaserSpots[1]).CenterPoint);
			Assert.Equal(m.cutCaptureSettings.IRSpotRadius, ((DrawingPrimitive)di.LaserSpots[1]).Radius);
			Assert.Equal(40000f, m.GetCaptureGroup(0).Area_Cut);
			Assert.Equal((float)System.Math.Round(2*System.Math.PI*625), m.GetCaptureGroup(0).Area_Capture);

			// The same points with the same spots are refused as a duplicate, but a different spot
			// list or a false fourth argument is accepted, and an empty point list is refused;
			// three items result.
			Assert.False(m.AddDrawingItem(drawingPrimitiveTypes.primitive, 1, false, true, new PointF(100, 100), new PointF(300, 300), uv, spots));
			Assert.True(m.AddDrawingItem(drawingPrimitiveTypes.primitive, 1, false, true, new PointF(100, 100), new PointF(300, 300), uv, List(150, 150)));
			Assert.True(m.AddDrawingItem(drawingPrimitiveTypes.primitive, 1, false, false, new PointF(100, 100), new PointF(300, 300), uv, spots));
			Assert.False(m.AddDrawingItem(drawingPrimitiveTypes.primitive, 1, false, false, new PointF(100, 100), new PointF(300, 300), new ArrayList(), spots));
			Assert.Equal(3, m.NumberItems(0));

			int index;
			string error;
			Assert.True(m.AddAutoScanDrawingItem(di, out index, out error));
			// The auto-scan group holds the very object passed in, not a copy.
			Assert.Same(di, m.GetCaptureGroup(m.AutoScanCaptureGroupIndex).GetDrawingItem(index));
		}
	}

	[Fact]
	public void ErasingSpotsRemovesThemAndErasingPointsSplitsTheOutline()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			// A closed square of 20 points, p0 to p19, 50 um apart.
			float[] xy = new float[42];
			// Point 20 repeats point 0 because of i % 20, so the square closes; for example i = 7
			// gives side 1, k 2, which is (350, 200).
			for (int i = 0; i <= 20; i++)
			{
				int side = (i % 20) / 5, k = i % 5;
				float[] x = { 100 + 50*k, 350, 350 - 50*k, 100 };
				float[] y = { 100, 100 + 50*k, 350, 350 - 50*k };
				xy[2*i] = x[side];
				xy[2*i+1] = y[side];
			}
			int item = s.Draw(xy);
			PointF[] p = s.Points(0, item);
			m.AddLaserSpot(150, 200, 10, 1);
			m.AddLaserSpot(200, 200, 10, 1);
			m.AddLaserSpot(250, 200, 10, 1);

			ArrayList erased = new ArrayList();
			erasedPoint ep = new erasedPoint();
			ep.item = item;
			ep.id = 1;
			erased.Add(ep);
			// Erasing spot id 1 removes the middle spot at x 200 and leaves those at 150 and 250.
			Assert.True(m.EraseLaserSpots(erased));
			Assert.Equal(new float[] { 150, 250 }, s.Spots(0, item).Cast<DrawingPrimitive>().Select(d => d.CenterPoint.X));

			erased.Clear();
			ep.id = 5;
			erased.Add(ep);
			ep.id = 15;
			erased.Add(ep);
			// Removing p5 and p15 cuts the closed outline in two. The item keeps p16–p19 then
			// p0–p4 across the closing point, and a new item 1 holds p6–p14. Spots and cut area
			// are cleared, and the bounds are recomputed from the points that remain.
			Assert.True(m.EraseCuttingPoints(erased));

			Assert.Equal(2, m.NumberItems(0));
			Assert.Equal(p.Skip(16).Take(4).Concat(p.Take(5)), s.Points(0, item));
			Assert.Equal(p.Skip(6).Take(9), s.Points(0, 1));
			Assert.Empty(s.Spots(0, item));
			Assert.Equal(0f, m.GetDrawingItem(0, item).CutArea);
			Assert.Equal(new PointF(100, 100), m.GetDrawingItem(0, item).Primitive.StartBoundary);
			Assert.Equal(new PointF(350, 350), m.GetDrawingItem(0, 1).Primitive.EndBoundary);

			// Erasing every point of an item leaves it empty, and snapping a line drawn after it does not throw.
			erased.Clear();
			for (ep.item = 1, ep.id = 0; ep.id < 9; ep.id++)
				erased.Add(ep);
			Assert.True(m.EraseCuttingPoints(erased));
			Assert.Empty(s.Points(0, 1));
			int line = s.Draw(500, 500, 600, 500);
			// Item 1 remains with no points; the new line, index 2, finds nothing to join, and the
			// snap returns false.
			Assert.False(m.SnapNearestDrawingItem(ref line, 1));
		}
	}

	[Fact]
	public void SnapJoinsAnOpenLineToTheEndItMeets()
	{
		// The first line, the new line, and the x of the joined line's points (all at y = 10).
		float[][] cases =
		{
			new float[] { 10, 100,  101, 200,  10, 100, 101, 200 },
			new float[] { 110, 200,  10, 105,  10, 105, 110, 200 },
			new float[] { 100, 200,  95, 10,  10, 95, 100, 200 },
			new float[] { 10, 100,  200, 105,  10, 100, 105, 200 },
		};
		using (Session s = new Session())
		{
			foreach (float[] c in cases)
			{
				// Clearing the group each round keeps the first line at index 0 and the new one at
				// 1.
				s.Manager.DeleteAllItemsInGroup(0);
				s.Draw(c[0], 10, c[1], 10);
				int item = s.Draw(c[2], 10, c[3], 10);
				// item is passed by ref and is set to the index of the joined line, which the next
				// asserts read.
				Assert.True(s.Manager.SnapNearestDrawingItem(ref item, 1));

				Assert.Equal(1, s.Manager.NumberItems(0));
				Assert.Equal(c.Skip(4), s.Points(0, item).Select(p => p.X));
			}
		}
	}
}
