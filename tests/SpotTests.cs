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
}
