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
	public void TackingSpotsAddedToAnotherGroupTakeThatGroupsSpotColours()
	{
		using (Session s = new Session())
		{
			s.Manager.SetActiveCaptureGroup(1);
			int item = s.Square(100, 100, 400);
			s.Manager.SetActiveCaptureGroup(0);
			s.Manager.GetCaptureGroup(1).lineColorLaserSpot = Color.Green;
			s.Manager.GetCaptureGroup(1).fillColorLaserSpot = Color.Lime;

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

			s.Manager.FillLaserSpotsInAllItems(s.Manager.cutCaptureSettings.IRSpotRadius);

			Assert.NotEmpty(s.Spots(0, first));
			Assert.Equal(s.Spots(0, first).Count, s.Spots(0, second).Count);
			Assert.Empty(s.Spots(1, other));
		}
	}
}
