/*
 * Runs one user's session in capture group 0 from start to end. It builds a fileManager over a
 * temporary user folder, a default folder and the Settings folder beside the program, and hands it
 * to a captureGroupManager before Initialize is called. It then draws and closes one outline and
 * adds tacking and fill IR spots. It asks for the UV cutting points and the IR capture points,
 * marks those points' items cut and captured, reads back the item's and the group's figures, and
 * calls Shutdown.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using CaptureGroupManager;
using CommonTypesParms;
using FileManager;

// The calling program's part: one user's session that draws an outline in capture group A,
// places its IR spots, asks for the UV cutting path and the capture spots, and records them done.
class Program
{
	static void Main()
	{
		string root = Path.Combine(Path.GetTempPath(), "capturegroups-example");
		// The fileManager constructor creates only the user folder; the default and Settings
		// folders are used as they are.
		fileManager files = new fileManager(Path.Combine(root, "user"), Path.Combine(root, "default"),
			Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings"));
		captureGroupManager manager = new captureGroupManager(false);
		manager.files = files;
		string error;
		manager.Initialize(out error);
		CutCaptureSettings settings = manager.cutCaptureSettings;
		Console.WriteLine("Initialized: groups {0}; pixel filter {1}; UV cut {2} um, tab {3} um; IR spot radius {4} um",
			manager.GetDrawingItemColors(), manager.pixelFilterMinimum, settings.DashedCutLength, settings.DashedSkipLength, settings.IRSpotRadius);

		// Draw a 400 x 300 um outline point by point (1 um per pixel) and end it near its start.
		int item = manager.AddDrawingItem(drawingPrimitiveTypes.primitive, new PointF(100, 100), new PointF(100, 100), 1, false);
		manager.AddDrawingPoint(item, new PointF(500, 100));
		manager.AddDrawingPoint(item, new PointF(500, 400));
		manager.AddDrawingPoint(item, new PointF(100, 400));
		// This last point sits about 3.16 um from the start, so the outline closes only if the
		// snap distance covers that gap. Closing repeats the first point at the end. The closed
		// outline encloses 119850 um2 rather than 120000 because of the corner at (101,103).
		manager.AddDrawingPoint(item, new PointF(101, 103));
		manager.ClosePrimitive(item, 1);
		manager.CalcCutArea(0, item);
		Console.WriteLine("Outline {0}: closed {1}", item, manager.IsDrawingItemClosed(0, item));

		// The tacking spots are counted before the fill, so the second count shows how many fill
		// spots were added.
		manager.AddTackingSpots(item, 1);
		ArrayList spots;
		manager.GetLaserSpots(item, out spots, out error, 1, 0, 0);
		Console.WriteLine("Tacking spots: {0}", spots.Count);
		manager.FillLaserSpotsInItem(item, 1);
		// The capture area is recalculated after the fill, so it sums pi times r squared over
		// every spot now on the item.
		manager.CalcCaptureArea(0, item);
		manager.GetLaserSpots(item, out spots, out error, 1, 0, 0);
		Console.WriteLine("With the fill spots: {0}", spots.Count);

		ArrayList cutting;
		// The dash and tab lengths come from the settings. With a tab length of 0, each run is cut
		// straight through from one point to the next.
		manager.GetCuttingPoints(0, 0, 0, 0, 0, settings.DashedCutLength, settings.DashedSkipLength,
			out cutting, out error, 1, 0, 0, lcmCutMode.All);
		int laserOn = 0;
		// The first point of each run is reached with the laser off, so the laser-on count is
		// lower than the point count.
		foreach (MicronPoint p in cutting)
			laserOn += p.LaserOn ? 1 : 0;
		Console.WriteLine("UV cutting points: {0} ({1} with the laser on); the first five:", cutting.Count, laserOn);
		for (int i = 0; i < 5 && i < cutting.Count; i++)
		{
			MicronPoint p = (MicronPoint)cutting[i];
			Console.WriteLine("  ({0:0.##}, {1:0.##}) laser {2}", p.X, p.Y, p.LaserOn ? "on" : "off");
		}

		ArrayList capturing;
		manager.GetCapturingPoints(0, 0, 0, 0, 0, out capturing, out error, lcmCutMode.All);
		Console.WriteLine("IR capture spots: {0}; the first three:", capturing.Count);
		for (int i = 0; i < 3 && i < capturing.Count; i++)
		{
			MicronPoint p = (MicronPoint)capturing[i];
			Console.WriteLine("  ({0:0.##}, {1:0.##}) power {2}, duration {3}", p.X, p.Y, p.IRPower, p.IRDuration);
		}

		// An empty exclusion list lets every item named by these points take the new status.
		manager.SetCutCapturedStatus1Group(0, cutting, drawingItemStatus.Closed, drawingPointType.Primitive, new ArrayList());
		manager.SetCutCapturedStatus1Group(0, capturing, drawingItemStatus.Captured, drawingPointType.Spot, new ArrayList());
		ArrayList info = new ArrayList();
		DrawItemInfo itemInfo = new DrawItemInfo();
		itemInfo.ItemIndex = item;
		info.Add(itemInfo);
		// GetItemsInfo fills the given DrawItemInfo in place, finding the item by ItemIndex.
		manager.GetItemsInfo(info);
		Console.WriteLine("Item {0}: {1} points, {2} spots, cut {3}, captured {4}", itemInfo.ID, itemInfo.TotalPoints,
			itemInfo.TotalLaserSpots, itemInfo.Cut, itemInfo.Captured);

		CaptureGroup group = manager.GetCaptureGroup(0);
		Console.WriteLine("Group {0}: total area {1} um2, cut area {2} um2, capture area {3} um2",
			group.Name, group.Area_Total, group.Area_Cut, group.Area_Capture);

		manager.Shutdown(out error);
		Console.WriteLine("Saved to {0}", files.UserFolder);
	}
}
