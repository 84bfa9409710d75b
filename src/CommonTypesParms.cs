namespace CommonTypesParms
{
	/// <summary>
	/// The state of a drawing item, a laser spot or a point. The capitalised names are the ones
	/// the callers use for the same states: a new item is JustCreated (unknown), a cut one
	/// Closed (cut) and a captured one Captured (capture).
	/// </summary>
	public enum drawingItemStatus
	{
		unknown,
		none,
		selected,
		highlighted,
		capture,
		cut,
		CapturedByVision,
		ClosedByVision,
		JustCreated = unknown,
		Selected = selected,
		Captured = capture,
		Closed = cut
	}

	/// <summary>
	/// Which points a status change is for: the UV cutting path (cut, also named Primitive) or the
	/// IR capture spots.
	/// </summary>
	public enum drawingPointType
	{
		cut,
		Primitive = cut,
		Spot
	}

	public enum drawingPrimitiveTypes
	{
		primitive,
		arc,
		laserspot,
		lasercutmanager
	}

	public enum yesnoType
	{
		no,
		yes
	}

	/// <summary>
	/// The three IR laser sets; the value indexes the three-slot arrays of CutCaptureSettings.
	/// </summary>
	public enum IRLaserSettings
	{
		laserSet1 = 0,
		laserSet2 = 1,
		laserSet3 = 2
	}

	/// <summary>
	/// Laser spot sizes; the value is the size in microns.
	/// </summary>
	public enum laserSpotSizes
	{
		spot25 = 25
	}

	/// <summary>
	/// Distances on the screen; the value is the distance in pixels.
	/// </summary>
	public enum pixelSizes
	{
		medium = 10
	}

	/// <summary>
	/// Which items are cut or captured: all that are not done yet, the whole selected group, or
	/// the selected items.
	/// </summary>
	public enum lcmCutMode
	{
		All,
		Group,
		Selected
	}

	/// <summary>
	/// A point handed to the instrument: a UV cutting point or an IR capture spot, in microns
	/// (or scaled), with the group, item and point it came from.
	/// </summary>
	public class MicronPoint
	{
		public float X = 0.0f;
		public float Y = 0.0f;
		public bool LaserOn = false;
		public int IRPower = 0;
		public int IRDuration = 0;
		public int captureGroupIndex = 0;
		public int itemsIndex = 0;
		public int pointsIndex = 0;
		public drawingItemStatus Status = drawingItemStatus.unknown;
	}

	/// <summary>
	/// A point or laser spot the eraser went over: the item's index and the point's or spot's index.
	/// </summary>
	public struct erasedPoint
	{
		public int item;
		public int id;
	}

	public class CaptureGroupDetails
	{
		public int GroupIndex = 0;
		public string CaptureGroupName = "";
	}

	/// <summary>
	/// What the item list shows of one drawing item; GroupIndex and ItemIndex say which item.
	/// </summary>
	public class DrawItemInfo
	{
		public int ID = 0;
		public int TotalPoints = 0;
		public int TotalLaserSpots = 0;
		public float CutArea = 0.0f;
		public float CaptureArea = 0.0f;
		public drawingPrimitiveTypes ItemType = drawingPrimitiveTypes.primitive;
		public string Status = "";
		public int GroupIndex = 0;
		public int ItemIndex = 0;
		public float boundX = 0.0f;
		public float boundY = 0.0f;
		public float boundW = 0.0f;
		public float boundH = 0.0f;
		public bool Cut = false;
		public bool Captured = false;
	}
}
