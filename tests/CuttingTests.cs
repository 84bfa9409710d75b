/*
 * Checks the manager's UV cutting paths, IR capture points and the statuses and colours recorded
 * once items are cut and captured. The tests draw small squares through Session. The helpers turn
 * a point list into its X values, its laser flags or its item indexes, and fetch points for one
 * lcmCutMode. Those fetches use a dash length of 1000 and a tab of 0, so no side of a 100 um
 * square is split.
 */
using System.Collections;
using System.IO;
using System.Linq;
using CaptureGroupManager;
using CommonTypesParms;
using DrawingItems;
using Xunit;

// UV cutting paths, IR capture points and recording what was cut and captured (jobs 7, 8 and 9).
public class CuttingTests
{
	static float[] Xs(ArrayList points)
	{
		return points.Cast<MicronPoint>().Select(p => p.X).ToArray();
	}

	static bool[] LaserOn(ArrayList points)
	{
		return points.Cast<MicronPoint>().Select(p => p.LaserOn).ToArray();
	}

	static int[] Items(ArrayList points)
	{
		// Distinct keeps the order in which items first appear, so the assertions also check the
		// order of items.
		return points.Cast<MicronPoint>().Select(p => p.itemsIndex).Distinct().ToArray();
	}

	static ArrayList Cutting(Session s, lcmCutMode mode)
	{
		ArrayList points;
		string error;
		s.Manager.GetCuttingPoints(0, 0, 0, 0, 0, 1000, 0, out points, out error, 1, 0, 0, mode);
		return points;
	}

	static ArrayList Capturing(Session s, lcmCutMode mode)
	{
		ArrayList points;
		string error;
		s.Manager.GetCapturingPoints(0, 0, 0, 0, 0, out points, out error, mode);
		return points;
	}

	[Fact]
	public void CuttingPointsFollowTheOutlinesOfTheItemsAsked()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int a = s.Square(100, 100, 100);
			int b = s.Square(300, 100, 100);
			ArrayList points;
			string error;

			// With the last three arguments 2, 10 and 0, each X comes out as (x + 10) × 2. The
			// square at 100 gives 220 and 420, and the one at 300 gives 620 and 820. Each outline
			// starts with a laser-off move, followed by four laser-on points that end back at its
			// start.
			Assert.True(m.GetCuttingPoints(0, 0, 0, 0, 0, 1000, 0, out points, out error, 2, 10, 0));
			Assert.Equal(new float[] { 220, 420, 420, 220, 220, 620, 820, 820, 620, 620 }, Xs(points));
			Assert.Equal(new[] { false, true, true, true, true, false, true, true, true, true }, LaserOn(points));

			// Only the starting point of item b comes back, unscaled because the last three
			// arguments are 1, 0 and 0.
			Assert.True(m.GetFirstCuttingPoint(0, b, out points, out error, 1, 0, 0));
			Assert.Equal(new float[] { 300 }, Xs(points));

			m.SelectItemsInGroup(0, b);
			Assert.Equal(1, m.GetSelectedDrawingItemPoints(0, 1000, 0, out points, out error, 1, 0, 0, true));
			Assert.Equal(new[] { b }, Items(points));
			// This overload names the group and item itself, so only item a is returned even
			// though b is the one selected.
			Assert.True(m.GetCuttingPoints(0, a, 1000, 0, out points, out error, 1, 0, 0, true));
			Assert.Equal(new[] { a }, Items(points));
		}
	}

	[Fact]
	public void ALongSegmentIsDashedWithTabsAndAnErasedPointStartsANewRun()
	{
		using (Session s = new Session())
		{
			int item = s.Draw(100, 100, 130, 100, 140, 100, 150, 100);
			ArrayList points;
			string error;
			// The dash count carries across vertices. With a dash of 10 and a tab of 2, the path
			// cuts to 110, skips to 112, cuts to 122, skips to 124, and reaches 130. It then cuts
			// on to 134 to finish that dash (6 + 4 units), skips to 136, and so on until 150.
			s.Manager.GetCuttingPoints(0, item, 10, 2, out points, out error, 1, 0, 0, true);
			Assert.Equal(new float[] { 100, 110, 112, 122, 124, 130, 134, 136, 140, 146, 148, 150 }, Xs(points));
			Assert.Equal(new[] { false, true, false, true, false, true, true, false, true, true, false, true }, LaserOn(points));

			s.Manager.GetCuttingPoints(0, item, 10, 0, out points, out error, 1, 0, 0, true);
			Assert.Equal(new[] { false, true, true, true }, LaserOn(points));

			ArrayList erased = new ArrayList();
			erasedPoint ep = new erasedPoint();
			ep.item = item;
			ep.id = 2;
			erased.Add(ep);
			s.Manager.EraseCuttingPoints(erased);
			s.Manager.GetCuttingPoints(0, item, 10, 0, out points, out error, 1, 0, 0, true);
			// The erased point at 140 is left out, and 150 begins a new run reached with the laser
			// off, so the stretch from 130 to 150 is not cut.
			Assert.Equal(new float[] { 100, 130, 150 }, Xs(points));
			Assert.Equal(new[] { false, true, false }, LaserOn(points));
		}
	}

	[Fact]
	public void CutModesChooseTheItemsToCut()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int cut = s.Square(100, 100, 100);
			int fresh = s.Square(300, 100, 100);
			int lcmOnly = m.AddDrawingItem(drawingPrimitiveTypes.primitive, new System.Drawing.PointF(500, 100), new System.Drawing.PointF(500, 100), 1, true);
			m.AddDrawingPoint(lcmOnly, new System.Drawing.PointF(600, 100));
			ArrayList points;
			string error;
			m.GetFirstCuttingPoint(0, cut, out points, out error, 1, 0, 0);
			// One cutting point from item cut is enough to mark that whole item Closed.
			m.SetCutCapturedStatus1Group(0, points, drawingItemStatus.Closed, drawingPointType.Primitive, new ArrayList());

			// All leaves out the item already cut; the open lcmOnly line is not listed in any mode
			// here.
			Assert.Equal(new[] { fresh }, Items(Cutting(s, lcmCutMode.All)));
			m.selectedGroupIndex = 0;
			Assert.Equal(new[] { cut, fresh }, Items(Cutting(s, lcmCutMode.Group)));
			m.selectedGroupIndex = 1;
			// A group with nothing to cut yields null rather than an empty list.
			Assert.Null(Cutting(s, lcmCutMode.Group));
			m.SelectItemsInGroup(0, cut);
			Assert.Equal(new[] { cut }, Items(Cutting(s, lcmCutMode.Selected)));
		}
	}

	[Fact]
	public void CapturePointsAreTheSpotsOfTheItemsEachModeChooses()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int captured = s.Square(100, 100, 100);
			m.AddLaserSpot(130, 150, 10, 1);
			m.AddLaserSpot(170, 150, 10, 1);
			int spot = m.AddDrawingItem(drawingPrimitiveTypes.laserspot, new System.Drawing.PointF(400, 150), new System.Drawing.PointF(400, 150), 1, false);
			m.CreateLaserSpot(spot, 400, 150, 10, 1);
			ArrayList excluded = new ArrayList();
			excluded.Add(spot);
			// Excluding the laser spot item leaves it uncaptured, so All returns only that item
			// afterwards.
			m.SetCutCapturedStatus1Group(0, Capturing(s, lcmCutMode.All), drawingItemStatus.Captured, drawingPointType.Spot, excluded);

			Assert.Equal(new[] { spot }, Items(Capturing(s, lcmCutMode.All)));
			m.selectedGroupIndex = 0;
			ArrayList group = Capturing(s, lcmCutMode.Group);
			Assert.Equal(new float[] { 130, 170, 400 }, Xs(group));
			MicronPoint last = (MicronPoint)group[2];
			// The laser spot item's capture point carries the IR power and duration from the
			// manager's settings.
			Assert.Equal(new[] { m.cutCaptureSettings.IRPower, m.cutCaptureSettings.IRDuration }, new[] { last.IRPower, last.IRDuration });
			m.SelectItemsInGroup(0, captured);
			Assert.Equal(new float[] { 130, 170 }, Xs(Capturing(s, lcmCutMode.Selected)));
		}
	}

	[Fact]
	public void CutAndCapturedItemsTakeTheirStatusesAndColoursAndAreLogged()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int item = s.Square(100, 100, 100);
			int excluded = s.Square(300, 100, 100);
			m.AddLaserSpot(130, 150, 10, 1);
			m.AddLaserSpot(170, 150, 10, 1);
			m.AddLaserSpot(330, 150, 10, 1);
			ArrayList excludedItems = new ArrayList();
			excludedItems.Add(excluded);

			m.SetCutCapturedStatus1Group(0, Cutting(s, lcmCutMode.All), drawingItemStatus.Closed, drawingPointType.Primitive, excludedItems);
			m.SetCutCapturedStatus1Group(0, Capturing(s, lcmCutMode.All), drawingItemStatus.Captured, drawingPointType.Spot, excludedItems);
			DrawingItem di = m.GetDrawingItem(0, item);
			Assert.Equal(m.CutColor, di.Primitive.LineColor);
			Assert.Equal(m.CaptureColor, ((DrawingPrimitive)di.LaserSpots[0]).LineColor);
			Assert.NotEqual(m.CaptureColor, ((DrawingPrimitive)di.LaserSpots[1]).LineColor);
			Assert.Equal(drawingItemStatus.JustCreated, m.GetDrawingItem(0, excluded).CutStatus);

			s.Square(500, 100, 100);
			// After another square is drawn, every spot of the item shows the capture colour and
			// the outline keeps the cut colour.
			Assert.All(di.LaserSpots.Cast<DrawingPrimitive>(), p => Assert.Equal(m.CaptureColor, p.LineColor));
			Assert.Equal(m.CutColor, di.Primitive.LineColor);

			drawingItemStatus status;
			Assert.True(m.GetDrawingItemStatus(0, item, out status));
			// The item's own Status stays JustCreated; being cut and captured is reported
			// separately, as Cut and Captured by GetItemsInfo.
			Assert.Equal(drawingItemStatus.JustCreated, status);
			ArrayList info = new ArrayList();
			DrawItemInfo itemInfo = new DrawItemInfo();
			itemInfo.ItemIndex = item;
			info.Add(itemInfo);
			Assert.Equal(0, m.GetItemsInfo(info));
			Assert.True(itemInfo.Cut && itemInfo.Captured);
			// The history log is written to ItemsHistory.txt in the working directory, and records
			// the status as its integer value.
			Assert.Contains("Drawing item 0 status changed to " + (int)drawingItemStatus.Captured, File.ReadAllText("ItemsHistory.txt"));
		}
	}
}
