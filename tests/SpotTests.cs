/*
 * Xunit tests for placing IR spots one at a time, as tacking spots along cut runs, and as a fill
 * inside items, and for resizing, recolouring and reading them back. Each test starts from a fresh
 * Session. Spots join the item under their point or the item named, and they take the colours of
 * that item's group.
 */
using System.Collections;
using System.Drawing;
using CaptureGroupManager;
using CommonTypesParms;
using DrawingItems;
using Xunit;

// Placing IR capture spots (job 6).
public class SpotTests
{
	[Fact]
	public void SpotsArePlacedOnTheirItemsSizedColouredAndReadBack()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int item = s.Square(100, 100, 400);
			Assert.True(m.AddLaserSpot(300, 300, 20, 1));
			// (900, 900) lies outside every item, so no spot is added.
			Assert.False(m.AddLaserSpot(900, 900, 20, 1));
			int spotItem = m.AddDrawingItem(drawingPrimitiveTypes.laserspot, new PointF(700, 700), new PointF(700, 700), 1, false);
			Assert.True(m.CreateLaserSpot(spotItem, 700, 700, 30, 1));
			// The laser-spot item takes its first spot; a second at (710, 700) is refused.
			Assert.False(m.CreateLaserSpot(spotItem, 710, 700, 30, 1));

			m.SetLaserSpotSize(12, 1);
			m.SetLaserSpotOuterRadius(15, 1);
			// Size, outer radius and colours change the spots already placed, including the one on
			// the laser-spot item.
			m.SetLaserSpotsColor(Color.Cyan, Color.Navy);
			DrawingPrimitive spot = (DrawingPrimitive)m.GetDrawingItem(0, item).LaserSpots[0];
			Assert.Equal(new PointF(300, 300), spot.CenterPoint);
			Assert.Equal(new[] { 12f, 15f }, new[] { spot.Radius, spot.OuterRadius });
			Assert.Equal(new[] { Color.Cyan, Color.Navy }, new[] { spot.LineColor, spot.FillColor });
			Assert.Equal(12f, ((DrawingPrimitive)m.GetDrawingItem(0, spotItem).LaserSpots[0]).Radius);

			float radius;
			Color line, fill;
			Assert.True(m.GetLaserSpotInfo(0, out radius, out line, out fill, 1));
			Assert.Equal(12f, radius);
			Assert.False(m.GetLaserSpotInfo(5, out radius, out line, out fill, 1));

			ArrayList scaled;
			string error;
			Assert.True(m.GetLaserSpots(item, out scaled, out error, 2, 10, 0));
			// The scale of 2 and x offset of 10 map (300, 300) to (620, 600): 300 × 2 + 10 and 300
			// × 2 + 0. The radius is only scaled, 12 → 24.
			Assert.Equal(new PointF(620, 600), ((DrawingPrimitive)scaled[0]).CenterPoint);
			Assert.Equal(24f, ((DrawingPrimitive)scaled[0]).Radius);
			Assert.False(m.GetLaserSpots(9, item, out scaled, out error, 1, 0, 0));
		}
	}

	[Fact]
	public void TackingSpotsAreSpacedEvenlyInEveryCutRunAndFewerWhenTheyDoNotFit()
	{
		// Cut length, tab, tacking spots and spot radius; then the number of spots on a 600 um
		// square, the distance they stand inside its edge, and the x of the first spots on its
		// bottom edge, whose cut runs start at x = 100, 220, 340, ...
		float[][] cases =
		{
			new float[] { 100, 20, 2, 10,  40, 20,  133.33f, 166.67f, 253.33f },
			new float[] { 100, 20, 4, 15,  60, 27.5f,  125, 150, 175, 245 },
			new float[] { 30, 5, 2, 10,  66, 20,  115, 150 },
		};
		// Cut runs repeat every cut length plus tab, so 120 in the first two cases and 35 in the
		// third. The spots on a run are spaced run / (k + 1) apart for the k spots used: 100 / 3
		// with both spots, 100 / 4 with three of the four asked for, and 30 / 2 with one of two,
		// giving 115 and 150.
		foreach (float[] c in cases)
		{
			using (Session s = new Session())
			{
				CutCaptureSettings settings = s.Manager.cutCaptureSettings;
				settings.DashedCutLength = c[0];
				settings.DashedSkipLength = c[1];
				settings.NumberTackingSpots = (int)c[2];
				settings.IRSpotRadius = c[3];
				int item = s.Square(100, 100, 600);
				Assert.True(s.Manager.AddTackingSpots(item, 1));

				ArrayList spots = s.Spots(0, item);
				Assert.Equal((int)c[4], spots.Count);
				Assert.True(s.Manager.GetDrawingItem(0, item).TackingPoints);
				for (int i = 6; i < c.Length; i++)
				{
					PointF centre = ((DrawingPrimitive)spots[i-6]).CenterPoint;
					// The x values are compared to one decimal place, since thirds such as 133.33
					// are not exact.
					Assert.Equal(c[i], centre.X, 1);
					Assert.Equal(100 + c[5], centre.Y);
				}
			}
		}
	}

	[Fact]
	public void TackingSpotsAddedToAnotherGroupTakeThatGroupsSpotColours()
	{
		using (Session s = new Session())
		{
			s.Manager.SetActiveCaptureGroup(1);
			int item = s.Square(100, 100, 400);
			s.Manager.SetActiveCaptureGroup(0);
			s.Manager.GetCaptureGroup(1).lineColorLaserSpot = Color.Green;
			s.Manager.GetCaptureGroup(1).fillColorLaserSpot = Color.Lime;

			// Group 1 is no longer active, yet its spot colours are used, not group 0's.
			Assert.True(s.Manager.AddTackingSpots(1, item, 1));
			ArrayList spots = s.Manager.GetDrawingItem(1, item).LaserSpots;
			Assert.NotEmpty(spots);
			foreach (DrawingPrimitive spot in spots)
			{
				Assert.Equal(Color.Green, spot.LineColor);
				Assert.Equal(Color.Lime, spot.FillColor);
			}
		}
	}

	[Fact]
	public void SettingTheSpotDiameterKeepsTheSpotSpacing()
	{
		using (Session s = new Session())
		{
			int item = s.Square(100, 100, 1000);
			s.Manager.cutCaptureSettings.a_ActiveSpotDiameter = 190;
			Assert.True(s.Manager.FillLaserSpotsInItem(item, 1));

			ArrayList spots = s.Spots(0, item);
			DrawingPrimitive first = (DrawingPrimitive)spots[0];
			DrawingPrimitive second = (DrawingPrimitive)spots[1];
			Assert.Equal(95f, first.Radius);
			// Setting the diameter to 190 gives radius 95, and the first two spots on a row are
			// 209 um apart.
			Assert.Equal(209f, second.CenterPoint.X - first.CenterPoint.X, 3);
			Assert.Equal(first.CenterPoint.Y, second.CenterPoint.Y);
		}
	}

	[Fact]
	public void FillingAllItemsFillsEveryItemOfTheActiveGroup()
	{
		using (Session s = new Session())
		{
			s.Manager.SetActiveCaptureGroup(1);
			int other = s.Square(100, 100, 400);
			s.Manager.SetActiveCaptureGroup(0);
			int first = s.Square(100, 100, 400);
			int second = s.Square(600, 100, 400);

			// Only the active group 0 is filled; its two equal squares get equal counts, and the
			// square in group 1 gets none.
			s.Manager.FillLaserSpotsInAllItems(s.Manager.cutCaptureSettings.IRSpotRadius);

			Assert.NotEmpty(s.Spots(0, first));
			Assert.Equal(s.Spots(0, first).Count, s.Spots(0, second).Count);
			Assert.Empty(s.Spots(1, other));
		}
	}
}
