using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using CaptureGroupManager;
using CommonTypesParms;
using FileManager;
using Xunit;

// Initialize opens the shipped settings XML with read and write access, which Mono refuses to a
// second manager at the same moment; the program runs one manager, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A captureGroupManager set up as the instrument's program does it: a fileManager over a
// temporary folder and the shipped settings, then Initialize.
sealed class Session : IDisposable
{
	public readonly string Root = Path.Combine(Path.GetTempPath(), "capturegroups-" + Guid.NewGuid().ToString("N"));
	public readonly captureGroupManager Manager;

	public Session()
	{
		Manager = new captureGroupManager(false);
		Manager.files = Files("user");
		string error;
		Assert.True(Manager.Initialize(out error));
	}

	public fileManager Files(string user)
	{
		return new fileManager(Path.Combine(Root, user), Path.Combine(Root, "default"),
			Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings"));
	}

	// Draws a line through the points (x, y, x, y, ...) in the active group at one micron per
	// pixel and ends it, which closes it when its ends are within the snap distance.
	public int Draw(params float[] xy)
	{
		int item = Manager.AddDrawingItem(drawingPrimitiveTypes.primitive, new PointF(xy[0], xy[1]), new PointF(xy[0], xy[1]), 1, false);
		for (int i = 2; i < xy.Length; i += 2)
			Manager.AddDrawingPoint(item, new PointF(xy[i], xy[i+1]));
		Manager.ClosePrimitive(item, 1);
		return item;
	}

	public int Square(float x, float y, float size)
	{
		return Draw(x, y, x+size, y, x+size, y+size, x, y+size, x, y);
	}

	public PointF[] Points(int group, int item)
	{
		return Manager.GetDrawingItem(group, item).Primitive.Points.Cast<PointF>().ToArray();
	}

	public ArrayList Spots(int group, int item)
	{
		ArrayList spots;
		string error;
		Assert.True(Manager.GetLaserSpots(group, item, out spots, out error, 1, 0, 0));
		return spots;
	}

	public void Dispose()
	{
		Directory.Delete(Root, true);
	}
}
