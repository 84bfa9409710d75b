/*
 * Xunit tests for starting a captureGroupManager, saving and restoring each user's items, settings
 * and group colours, and merging a saved markup file into another session. Each user's data sits
 * in a folder under the Session root named by fileManager. Switching user takes UserLogoff, then a
 * new files object, then UserLogin and DeserializeDrawingItems, in that order.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CaptureGroupManager;
using CommonTypesParms;
using FileManager;
using Xunit;

// Setting up, saving and restoring per user, and opening a markup file (jobs 1, 2 and 3).
public class SessionTests
{
	[Fact]
	public void InitializeMakesTheGroupsAndReadsTheSettingsFilesInTurn()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			// Groups are named A onward, with the auto-scan group at AutoScanCaptureGroupIndex.
			Assert.Equal(new[] { "Capture group A", "Capture group D", "AutoScanXT Items" },
				new[] { m.GetCaptureGroup(0).Name, m.GetCaptureGroup(3).Name, m.GetCaptureGroup(m.AutoScanCaptureGroupIndex).Name });
			Assert.Equal(2, m.pixelFilterMinimum);

			// Neither the user nor the default folder holds settings: the instrument's are read.
			CutCaptureSettings settings = m.cutCaptureSettings;
			settings.Setting = IRLaserSettings.laserSet1;
			Assert.Equal(new[] { 15f, 50, 10, 10 }, new[] { settings.SpotRadius, settings.IRPower, settings.IRDuration, settings.IRBias });
			settings.Setting = IRLaserSettings.laserSet3;
			Assert.Equal(new[] { 45f, 90, 40, 15 }, new[] { settings.SpotRadius, settings.IRPower, settings.IRDuration, settings.IRBias });

			// A default copy is read when the user has none.
			CutCaptureSettings copy = new CutCaptureSettings();
			copy.DashedCutLength = 55;
			fileManager files = s.Files("user");
			Directory.CreateDirectory(files.DefaultFolder);
			// The serialized copy goes into the default folder, which must first be created, so a
			// second manager over the same folders reads it as the user's settings.
			using (FileStream fs = File.Create(files.GetFilename(BinaryFile.CutCaptureSettings, true)))
				new BinaryFormatter().Serialize(fs, copy);
			captureGroupManager next = new captureGroupManager(false);
			next.files = files;
			string error;
			next.Initialize(out error);
			Assert.Equal(55f, next.cutCaptureSettings.DashedCutLength);
		}
	}

	[Fact]
	public void EachUserGetsBackTheirItemsSettingsAndGroupColours()
	{
		using (Session s = new Session())
		{
			captureGroupManager m = s.Manager;
			int item = s.Square(100, 100, 200);
			PointF[] points = s.Points(0, item);
			m.cutCaptureSettings.DashedCutLength = 42;
			m.GetCaptureGroup(1).lineColorPrimitive = Color.Orange;
			string error;
			// Shutdown writes group 0's record as XML in the user folder; no file for group 1 is
			// written.
			Assert.True(m.Shutdown(out error));
			Assert.Contains("<Name>Capture group A</Name>", File.ReadAllText(Path.Combine(s.Root, "user", "CaptureGroupInfo0.xml")));
			Assert.False(File.Exists(Path.Combine(s.Root, "user", "CaptureGroupInfo1.xml")));

			m.UserLogoff();
			// Logging off empties the groups.
			Assert.Equal(0, m.NumberItems(0));
			m.files = s.Files("second");
			m.UserLogin();
			m.DeserializeDrawingItems();
			// A user with no saved data starts with no items.
			Assert.Equal(0, m.NumberItems(0));
			s.Square(300, 300, 50);
			m.cutCaptureSettings.DashedCutLength = 7;
			m.GetCaptureGroup(1).lineColorPrimitive = Color.Purple;
			// Logging off here ends the second user's session before the first user's folder is
			// set again.
			m.UserLogoff();

			m.files = s.Files("user");
			m.UserLogin();
			m.DeserializeDrawingItems();
			Assert.Equal(1, m.NumberItems(0));
			// The first user's square, settings and group 1 colour come back as they were before
			// Shutdown.
			Assert.Equal(points, s.Points(0, 0));
			Assert.Equal(42f, m.cutCaptureSettings.DashedCutLength);
			Assert.Equal(Color.Orange, m.GetCaptureGroup(1).lineColorPrimitive);
		}
	}

	[Fact]
	public void AMarkupFileAddsItsItemsAsNotYetCutOrCaptured()
	{
		using (Session s = new Session())
		using (Session other = new Session())
		{
			int item = s.Square(100, 100, 200);
			s.Manager.GetCaptureGroup(2).lineColorPrimitive = Color.Teal;
			ArrayList first;
			string error;
			s.Manager.GetFirstCuttingPoint(0, item, out first, out error, 1, 0, 0);
			// The square's cut status is set to Closed so the load below can show that it is
			// reset.
			s.Manager.SetCutCapturedStatus1Group(0, first, drawingItemStatus.Closed, drawingPointType.Primitive, new ArrayList());
			Assert.Equal(drawingItemStatus.Closed, s.Manager.GetDrawingItem(0, item).CutStatus);
			string file = Path.Combine(s.Root, "markup.bin");
			s.Manager.SerializeDrawingItems(file);

			other.Square(500, 500, 50);
			// The file's item is appended after other's own square, at index 1, with its cut
			// status back to JustCreated; group 2's colour is loaded with it.
			other.Manager.DeserializeDrawingItems(file);
			Assert.Equal(2, other.Manager.NumberItems(0));
			Assert.Equal(s.Points(0, item), other.Points(0, 1));
			Assert.Equal(drawingItemStatus.JustCreated, other.Manager.GetDrawingItem(0, 1).CutStatus);
			Assert.Equal(Color.Teal, other.Manager.GetCaptureGroup(2).lineColorPrimitive);
		}
	}
}
