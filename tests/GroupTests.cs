/*
 * Xunit tests that drive a captureGroupManager through a fresh Session, which is disposed at the
 * end of each test, building squares in group 0 with Session.Square. They check selection and
 * lookup of those items, colour changes, copying, moving and deleting, group records, and the
 * areas summed per group. Item indexes come from the order of drawing, so a deletion shifts later
 * items down and the assertions that follow use the new positions.
 */
using System.Collections;
using System.Drawing;
using CaptureGroupManager;
using CommonTypesParms;
using DrawingItems;
using Xunit;

// Selecting, finding and editing items across capture groups, the groups themselves and their
// areas (jobs 12, 13, 14 and 15).
public class GroupTests
{
	[Fact]
	public void ItemsAreSelectedAndFoundByIndexPointAndRectangle()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			// The squares span x 100–200, 300–400 and 500–600, all at y 100–200; the spot at (550,
			// 150) lies inside c.
			int a = s.Square(100, 100, 100);
			int b = s.Square(300, 100, 100);
			int c = s.Square(500, 100, 100);
			m.AddLaserSpot(550, 150, 10, 1);
			int[] indexes;

			m.SelectItemsInGroup(0, a);
			// With true the earlier selection of a is cleared, so after b is unselected c is the
			// only selected item.
			m.SelectItemsInGroup(0, new[] { b, c }, true);
			m.UnselectItemsInGroup(0, b);
			Assert.Equal(1, m.GetSelectedDrawingItemIndexes(0, out indexes));
			Assert.Equal(c, indexes[0]);
			Assert.Equal(1, m.TotalItemsSelected(0));
			float sx, sy, ex, ey;
			// The result is c's bounding box, (500, 100) to (600, 200).
			m.FindSelectedBoundaries(-1, -1, 1000, 1000, out sx, out sy, out ex, out ey);
			Assert.Equal(new float[] { 500, 100, 600, 200 }, new[] { sx, sy, ex, ey });
			m.UnselectAllItemsInGroup(0);
			Assert.Equal(0, m.TotalItemsSelected(0));

			// The rectangle from x 250 to 650 takes in b and c but not a, and they are returned in
			// drawing order.
			Assert.Equal(2, m.GetDrawingItemIndexesInRectangle(0, 250, 50, 650, 250, out indexes));
			Assert.Equal(new[] { b, c }, new[] { indexes[0], indexes[1] });
			Assert.Same(m.GetDrawingItem(0, b), m.FindDrawingItemNearPoint(0, new PointF(350, 150)));
			Assert.Equal(b, m.FindDrawingItemIndexNearPoint(0, new PointF(350, 150)));
			// (250, 150) falls in the gap between a and b, so no item is found.
			Assert.Equal(-1, m.FindDrawingItemIndexNearPoint(0, new PointF(250, 150)));
			// (555, 150) is 5 um from the spot at (550, 150) and inside its radius of 10; the
			// returned 0 is the spot's index.
			Assert.Equal(0, m.FindLaserSpotIndexNearPoint(0, new PointF(555, 150)));
			Assert.Equal(-1, m.FindLaserSpotIndexNearPoint(0, new PointF(350, 150)));

			m.SetDrawingItemColorHighlighted(0, a, Color.White);
			Assert.Equal(Color.White, m.GetDrawingItem(0, a).Primitive.LineColor);
			Assert.Equal(drawingItemStatus.highlighted, m.GetDrawingItem(0, a).Status);

			// After the cut all three items count as selected; activating group 1 by capturing
			// into it clears the selection in group 0.
			m.CutItemsInGroup(0);
			Assert.Equal(3, m.TotalItemsSelected(0));
			m.CaptureItemsInGroup(1);
			Assert.Equal(1, m.GetActiveCaptureGroup());
			Assert.Equal(0, m.TotalItemsSelected(0));
		}
	}

	[Fact]
	public void ItemsArePastedWithAnOffsetMovedAndDeleted()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int a = s.Square(100, 100, 100);
			int b = s.Square(300, 100, 100);
			m.AddLaserSpot(150, 150, 10, 1);
			m.CalcCutArea(0, a);
			m.SelectItemsInGroup(0, a);
			float x, y;
			// Only a is selected, so the weighted centre is a's middle, (150, 150).
			Assert.True(m.GetWeightedCenter(-1, -1, out x, out y));
			Assert.Equal(new float[] { 150, 150 }, new[] { x, y });

			// The copy of a goes in at index 2, shifted 1000 um in x, taking its spot and its cut
			// area (100 × 100 = 10000) with it; the copy becomes the selected item and a is left
			// unselected.
			m.PasteItemsToGroup(0, -1, true, 1000, 0);
			Assert.Equal(3, m.NumberItems(0));
			DrawingItem copy = m.GetDrawingItem(0, 2);
			Assert.Equal(new PointF(1100, 100), copy.Primitive.Points[0]);
			Assert.Equal(new PointF(1200, 200), copy.Primitive.EndBoundary);
			Assert.Equal(new PointF(1150, 150), ((DrawingPrimitive)copy.LaserSpots[0]).CenterPoint);
			Assert.Equal(10000f, copy.CutArea);
			Assert.Equal(drawingItemStatus.Selected, copy.Status);
			Assert.Equal(drawingItemStatus.none, m.GetDrawingItem(0, a).Status);

			// b moves from group 0 to group 1 with its points unchanged and takes group 1's line
			// colour.
			m.MoveItemsToGroup(1, 0, b);
			Assert.Equal(2, m.NumberItems(0));
			Assert.Equal(new PointF(300, 100), s.Points(1, 0)[0]);
			Assert.Equal(m.GetCaptureGroup(1).lineColorPrimitive, m.GetDrawingItem(1, 0).Primitive.LineColor);

			// With -1 the selected copy is deleted and a, now at index 0, remains.
			m.DeleteItemsInGroup(0, -1);
			Assert.Equal(1, m.NumberItems(0));
			Assert.Equal(new PointF(100, 100), s.Points(0, 0)[0]);
			m.DeleteItemsInGroup(0, 0);
			Assert.Equal(0, m.NumberItems(0));
			m.DeleteAllItemsInGroup(1);
			Assert.Equal(0, m.NumberItems(1));
		}
	}

	[Fact]
	public void GroupsAreAddedFoundRenamedAndColoured()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			Assert.True(m.AddCaptureGroup(7, "Extra", "notes"));
			// The group added with id 7 is reported as active at position 5; an unknown id such as
			// 99 is refused.
			Assert.True(m.SetActiveCaptureGroup(7));
			Assert.Equal(5, m.GetActiveCaptureGroup());
			Assert.False(m.SetActiveCaptureGroup(99));
			Assert.True(m.RemoveCaptureGroup(7));
			Assert.Null(m.GetCaptureGroup(5));
			// Index 1 gives "B" and index 9 gives "?".
			Assert.Equal("B?", captureGroupManager.CaptureGroupName(1) + captureGroupManager.CaptureGroupName(9));
			m.SetActiveCaptureGroup(0);

			ArrayList details = new ArrayList();
			CaptureGroupDetails detail = new CaptureGroupDetails();
			detail.GroupIndex = 2;
			details.Add(detail);
			// Each entry is filled according to the GroupIndex it already holds; index 2 yields
			// the name of group C.
			m.GetCaptureGroupsInfo(details);
			Assert.Equal("Capture group C", detail.CaptureGroupName);

			CaptureGroup edited = new CaptureGroup();
			m.GetCaptureGroupsInfo(1, edited);
			Assert.Equal(Color.Green, edited.lineColorPrimitive);
			edited.Name = "Tumour";
			edited.lineColorLaserSpot = Color.Gold;
			edited.fillIRLaserSpot = yesnoType.yes;
			m.SetCaptureGroupsInfo(1, edited);
			Color line, spot;
			m.GetLineColors(1, out line, out spot);
			Assert.Equal(new[] { Color.Green, Color.Gold }, new[] { line, spot });
			// Group 1 now fills its spots, so a fill colour is reported (Gold); group 0 does not
			// fill and reports false.
			Assert.True(m.GetIRSpotFillColor(1, out spot));
			Assert.Equal(Color.Gold, spot);
			Assert.False(m.GetIRSpotFillColor(0, out spot));
			Assert.Contains("(1) Tumour: Color [Green]", m.GetDrawingItemColors());

			int a = s.Square(100, 100, 100);
			int b = s.Square(300, 100, 100);
			// The overload without an index recolours the active group and the items already in
			// it. The per-item call then turns only b black, so the group and a stay pink.
			m.SetDrawingItemColor(Color.Pink, Color.Pink);
			Assert.True(m.SetDrawingItemColor(0, b, Color.Black, Color.Black));
			Assert.Equal(Color.Pink, m.GetCaptureGroup(0).lineColorPrimitive);
			Assert.Equal(Color.Pink, m.GetDrawingItem(0, a).Primitive.LineColor);
			Assert.Equal(Color.Black, m.GetDrawingItem(0, b).Primitive.LineColor);
		}
	}

	[Fact]
	public void AreasAddUpPerGroupAndItemsAreListed()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int a = s.Square(100, 100, 100);
			int b = s.Square(300, 100, 200);
			m.AddLaserSpot(150, 150, 10, 1);
			m.CalcCutArea(0, a);
			m.CalcCutArea(0, b);
			m.CalcCaptureArea(0, a);
			CaptureGroup group = m.GetCaptureGroup(0);
			// Total 50000 = 100² + 200². Cut is the same, as both items were measured. Capture 314
			// is one spot of radius 10: π × 10² = 314.16, rounded.
			Assert.Equal(new float[] { 50000, 50000, 314 }, new[] { group.Area_Total, group.Area_Cut, group.Area_Capture });

			m.DeleteItemsInGroup(0, a);
			m.CalcCaptureArea(0);
			m.CalcCutArea(0);
			// With a deleted, the cut area is b's 200² = 40000, and capture drops to 0 because b
			// has no spot.
			Assert.Equal(new float[] { 40000, 0 }, new[] { group.Area_Cut, group.Area_Capture });

			ArrayList items;
			Assert.Equal(1, m.GetCaptureGroupItems(0, out items));
			DrawItemInfo listed = (DrawItemInfo)items[0];
			// b is listed with 5 points (four corners plus the repeated start that closes it) and
			// no spots.
			Assert.Equal(new[] { 2, 5, 0 }, new[] { listed.ID, listed.TotalPoints, listed.TotalLaserSpots });
			Assert.Equal(40000f, listed.CutArea);

			ArrayList asked = new ArrayList();
			DrawItemInfo info = new DrawItemInfo();
			asked.Add(info);
			DrawItemInfo missing = new DrawItemInfo();
			missing.GroupIndex = 9;
			asked.Add(missing);
			// The entry with group 9 is not filled, so only 1 is counted. The default entry
			// receives the bounds of b, now item 0: 300, 100, 200 wide and 200 high.
			Assert.Equal(1, m.GetItemsInfo(asked));
			Assert.Equal(new float[] { 300, 100, 200, 200 }, new[] { info.boundX, info.boundY, info.boundW, info.boundH });
		}
	}
}
