/*
 * Tests the outline and spot geometry of DrawingItem and DrawingPrimitive directly, without the
 * manager. Item makes a one-point outline with a given pixel filter. Square adds four corners
 * ending on its start, so the outline counts as closed. AddSpot places a spot of radius 10 and
 * outer radius 11.
 */
using System;
using System.Drawing;
using CommonTypesParms;
using DrawingItems;
using Xunit;

// The geometry of outlines and laser spots that the jobs rest on.
public class DrawingItemTests
{
	static DrawingItem Item(float x, float y, float filter)
	{
		return new DrawingItem(drawingPrimitiveTypes.primitive, new PointF(x, y), new PointF(x, y),
			Color.Red, Color.Red, Color.Blue, Color.Blue, filter);
	}

	static DrawingItem Square(float x, float y, float size)
	{
		DrawingItem di = Item(x, y, 0);
		di.Primitive.AddPoint(new PointF(x+size, y));
		di.Primitive.AddPoint(new PointF(x+size, y+size));
		di.Primitive.AddPoint(new PointF(x, y+size));
		di.Primitive.AddPoint(new PointF(x, y));
		return di;
	}

	static bool AddSpot(DrawingItem di, float x, float y, bool checkOverlap)
	{
		return di.AddLaserSpot(x, y, 10, 11, Color.Red, Color.Red, 50, 10, 100, checkOverlap);
	}

	[Fact]
	public void AddPointDropsAPointCloserThanTheFilterAndWidensTheBoundaries()
	{
		DrawingItem di = Item(10, 10, 5);
		di.Primitive.AddPoint(new PointF(13, 13));
		// With a filter of 5, the point (13,13) is 4.24 from (10,10) and is dropped, while (20,5)
		// is 11.18 away and is kept. That widens the boundaries to (10,5) through (20,10).
		di.Primitive.AddPoint(new PointF(20, 5));

		Assert.Equal(new object[] { new PointF(10, 10), new PointF(20, 5) }, di.Primitive.Points.ToArray());
		Assert.Equal(2, di.Primitive.NumberPoints);
		Assert.Equal(new PointF(10, 5), di.Primitive.StartBoundary);
		Assert.Equal(new PointF(20, 10), di.Primitive.EndBoundary);
	}

	[Fact]
	public void ClosePrimitiveClosesOnlyWhenTheEndsAreWithinTheSnapDistance()
	{
		DrawingItem di = Item(10, 10, 0);
		di.Primitive.AddPoint(new PointF(50, 10));
		di.Primitive.AddPoint(new PointF(50, 50));
		di.Primitive.AddPoint(new PointF(14, 13));

		// The ends (10,10) and (14,13) are 5 apart. Snapping 2 pixels of 2 microns covers only 4,
		// so the outline stays open.
		di.Primitive.ClosePrimitive(2, 2);
		Assert.Equal(4, di.Primitive.NumberPoints);

		di.Primitive.ClosePrimitive(5, 1);
		// A snap of 5 × 1 reaches the gap of 5 and closes the outline. The second call finds the
		// first and last points equal and adds nothing.
		di.Primitive.ClosePrimitive(5, 1);
		Assert.Equal(5, di.Primitive.NumberPoints);
		Assert.Equal(new PointF(10, 10), di.Primitive.Points[4]);
	}

	[Fact]
	public void AreaAndInsideTestNeedAClosedOutline()
	{
		DrawingItem di = Square(100, 100, 100);
		Assert.Equal(10000f, di.Primitive.CalcCutArea());
		Assert.Equal(10000f, di.CutArea);
		Assert.True(di.Primitive.LaserSpotIsInside(150, 150, 0, 0));
		Assert.False(di.Primitive.LaserSpotIsInside(250, 150, 0, 0));
		// A spot of radius 10 at x 115 is 15 from the edge at x 100, so it fits. At x 105 it would
		// be only 5 from that edge, so it does not.
		Assert.True(di.Primitive.LaserSpotIsInside(115, 150, 10, 11));
		Assert.False(di.Primitive.LaserSpotIsInside(105, 150, 10, 11));

		// Removing the repeated first point leaves the outline open, so its area is 0 and nothing
		// counts as inside it.
		di.Primitive.Points.RemoveAt(4);
		di.Primitive.NumberPoints = 4;
		Assert.Equal(0f, di.Primitive.CalcCutArea());
		Assert.False(di.Primitive.LaserSpotIsInside(150, 150, 0, 0));

		DrawingItem spot = new DrawingItem(drawingPrimitiveTypes.laserspot, new PointF(50, 50), new PointF(50, 50),
			Color.Red, Color.Red, Color.Blue, Color.Blue, 0);
		Assert.True(spot.CreateLaserSpot(50, 50, 20, 22, Color.Red, Color.Red, 60, 15, 100));
		// Inside a laser spot, a centre distance of 10 plus a radius of 5 is 15, which fits within
		// radius 20. With a radius of 15 the sum is 25, which does not fit.
		Assert.True(spot.Primitive.LaserSpotIsInside(60, 50, 5, 5));
		Assert.False(spot.Primitive.LaserSpotIsInside(60, 50, 15, 15));
	}

	[Fact]
	public void AnOverlappingSpotIsRefusedOnlyWhenAsked()
	{
		DrawingItem di = Square(100, 100, 100);
		Assert.True(AddSpot(di, 150, 150, true));
		// Outer radii of 11 and 11 need centres at least 22 apart. 170 is 20 from 150 and is
		// refused, while 172 is exactly 22 away and is accepted.
		Assert.False(AddSpot(di, 170, 150, true));
		Assert.True(AddSpot(di, 172, 150, true));
		Assert.True(AddSpot(di, 160, 150, false));
		Assert.Equal(3, di.NumberLaserSpots);
		// The point (175,155) is 5.83 from the spot at 172, which is index 1 after the refused
		// spot.
		Assert.Equal(1, di.FindLaserSpotIndexNearPoint(new PointF(175, 155)));
		Assert.Equal(-1, di.FindLaserSpotIndexNearPoint(new PointF(150, 180)));
	}

	[Fact]
	public void FillCoversTheInsideWithSpotsTwoOuterRadiiApartAroundThoseThere()
	{
		DrawingItem di = Square(100, 100, 100);
		// With outer radius 12.5 the step is 25, giving a 5 by 5 grid starting at 112.5. The
		// column and row at 212.5 lie outside the square, leaving 16 spots.
		Assert.True(di.FillInLaserSpots(10, 12.5f, Color.Red, Color.Red, 50, 10, 100));
		Assert.Equal(16, di.NumberLaserSpots);
		DrawingPrimitive first = (DrawingPrimitive)di.LaserSpots[0];
		DrawingPrimitive second = (DrawingPrimitive)di.LaserSpots[1];
		Assert.Equal(new PointF(112.5f, 112.5f), first.CenterPoint);
		Assert.Equal(new PointF(137.5f, 112.5f), second.CenterPoint);
		Assert.Equal(16*Math.PI*100, di.CalcCaptureArea(), 1);
		Assert.Equal(di.CaptureArea, di.CalcCaptureArea());

		DrawingItem withSpot = Square(100, 100, 100);
		AddSpot(withSpot, 150, 150, false);
		withSpot.FillInLaserSpots(10, 12.5f, Color.Red, Color.Red, 50, 10, 100);
		// The four grid centres at 137.5 and 162.5 lie 17.68 from the spot at (150,150), under the
		// 23.5 needed, so 12 fill spots join it.
		Assert.Equal(13, withSpot.NumberLaserSpots);

		DrawingItem open = Item(100, 100, 0);
		open.Primitive.AddPoint(new PointF(300, 100));
		open.Primitive.AddPoint(new PointF(300, 300));
		// An open outline has no inside, so no spot is placed and the fill reports false.
		Assert.False(open.FillInLaserSpots(10, 12.5f, Color.Red, Color.Red, 50, 10, 100));
	}

	[Fact]
	public void AdjustPointsAndSpotsMovesTheOutlineItsBoundariesAndItsSpots()
	{
		DrawingItem di = Square(100, 100, 100);
		AddSpot(di, 150, 150, false);
		di.AdjustPointsAndSpots(10, -20);

		Assert.Equal(new PointF(110, 80), di.Primitive.Points[0]);
		Assert.Equal(new PointF(210, 180), di.Primitive.Points[2]);
		Assert.Equal(new PointF(110, 80), di.Primitive.StartBoundary);
		Assert.Equal(new PointF(210, 180), di.Primitive.EndBoundary);
		Assert.Equal(new PointF(160, 130), ((DrawingPrimitive)di.LaserSpots[0]).CenterPoint);
		// The spot's boundary moves with its centre, from (140,140) to (150,120).
		Assert.Equal(new PointF(150, 120), ((DrawingPrimitive)di.LaserSpots[0]).StartBoundary);
	}

	[Fact]
	public void TheStatusNamesTheCodeTreatsAsOneHaveOneValue()
	{
		Assert.Equal(drawingItemStatus.unknown, drawingItemStatus.JustCreated);
		Assert.Equal(drawingItemStatus.selected, drawingItemStatus.Selected);
		Assert.Equal(drawingItemStatus.capture, drawingItemStatus.Captured);
		Assert.Equal(drawingItemStatus.cut, drawingItemStatus.Closed);
		// A new MicronPoint starts as unknown, which is a different value from none.
		Assert.NotEqual(drawingItemStatus.none, new MicronPoint().Status);
		Assert.Equal(drawingPointType.cut, drawingPointType.Primitive);
		Assert.Equal(25, (int)laserSpotSizes.spot25);
		Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)IRLaserSettings.laserSet1, (int)IRLaserSettings.laserSet2, (int)IRLaserSettings.laserSet3 });
	}
}
