using System.Drawing;
using System.Linq;
using CommonTypesParms;
using Xunit;

// Drawing outlines, adding finished ones, erasing and snapping (jobs 4, 5, 10 and 11).
public class OutlineTests
{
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
				s.Manager.DeleteAllItemsInGroup(0);
				s.Draw(c[0], 10, c[1], 10);
				int item = s.Draw(c[2], 10, c[3], 10);
				Assert.True(s.Manager.SnapNearestDrawingItem(ref item, 1));

				Assert.Equal(1, s.Manager.NumberItems(0));
				Assert.Equal(c.Skip(4), s.Points(0, item).Select(p => p.X));
			}
		}
	}
}
