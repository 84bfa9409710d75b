/*
 * Keeps an ordered list of drawing items for one capture group and turns their outlines and laser
 * spots into point lists for the laser. Callers add items, then select or recolor them by index.
 * They then ask for cutting points or capturing points. Cutting points are outlines split into
 * alternating laser-on and laser-off runs of given lengths, scaled and offset. Capturing points
 * are laser spot centers. Each returned MicronPoint carries its item and point indexes, so
 * SetDrawingItemCCStatus* can write cut or capture status back to the right item. Erasing points
 * splits outlines at (0,0) markers into new items, snapping joins open outlines whose ends lie
 * close together, and area totals are cached in fields that the Calc methods refresh.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DrawingItems;
using CommonTypesParms;
using FormsUtils;

namespace CaptureGroupManager
{
	/// <summary>
	/// Capture group shown in a property grid: the attributed properties can be edited there, while
	/// the Browsable(false) ones are hidden from the grid but stay usable in code. Items sit in an
	/// untyped list, so every access casts to DrawingItem. Many loops walk the list with a second
	/// counter and stop after NumberItems non-null entries, so NumberItems has to match the number
	/// of non-null slots.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class CaptureGroup
	{
		#region PrivateConsts
		/// <summary>
		/// Scales the spot radius when a tacking spot is pushed sideways off the cut line. With
		/// ADDTACKINGMICRON the offset is radius*1.5+5, e.g. 20 for a radius of 10.
		/// </summary>
		private const float TACKINGMULT = 1.5F;
		private const float ADDTACKINGMICRON = 5.0F;
		#endregion
		#region ProtectedFields
		protected int _ID=0;
		protected string _Name="";
		protected string _Annotation="";
		protected Color _lineColorLaserSpot=Color.Red ;
		protected Color _lineColorPrimitive =Color.Red;
		protected Color _fillColorLaserSpot = Color.Red;
		protected CommonTypesParms.yesnoType _fillIRLaserSpot=yesnoType.no ;
		protected int _NumberItems=0;
		/// <summary>
		/// Cache behind Area and Area_Total; Area_Total overwrites it on every read while
		/// RecalcAreaOnGet is true.
		/// </summary>
		protected float _Area=0.0f;
		/// <summary>
		/// Running totals written by CalcCutAreaTotal/CalcCaptureAreaTotal or set directly by
		/// SetCutAreaTotal/SetCaptureAreaTotal; the Area_Cut and Area_Capture getters only round
		/// them.
		/// </summary>
		protected float _TotalCutArea=0.0f;
		protected float _TotalCaptureArea=0.0f;
		#endregion
		#region PrivateFields
		/// <summary>
		/// An item's position in this list is the index every per-item method takes and the one
		/// stored in MicronPoint.itemsIndex, so removing an item shifts the indexes of all later
		/// items.
		/// </summary>
		ArrayList items=new ArrayList() ;
		/// <summary>
		/// Last radius passed to SetLaserSpotSize.
		/// </summary>
		float laserSpotRadius=0.0f ; 
		/// <summary>
		/// Item index of the previous point in SetDrawingItemCCStatusAllPoints; reset to -1 at the
		/// start of each call.
		/// </summary>
		int lastitem=-1;
		#endregion
		#region PublicFields
		/// <summary>
		/// When true, Area_Total sums the item areas on each read; when false it returns the stored
		/// _Area.
		/// </summary>
		public bool RecalcAreaOnGet=true;
		#endregion
		#region Constructors-Descructors
		public CaptureGroup()
		{
		}
		#endregion
		#region PublicProperties
		/// <summary>
		/// Hidden from the grid; copied into the captureGroupIndex of every MicronPoint this class
		/// builds.
		/// </summary>
		[Browsable(false)]
		[Description("The capture group numeric identifier")]
		[Category("Attributes")]
		public int ID
		{
			get {return _ID;}
			set {_ID=value;}
		}
		[Category("Attributes")]
		[Description("The name of the capture group")]
		[PropertyOrder(0)]
		public string Name
		{
			get {return _Name;}
			set {_Name=value;}
		}
		[PropertyOrder(1)]
		[Category("Attributes")]
		[Description("The notes associated with the capture group")]
		public string Annotation
		{
			get {return _Annotation;}
			set {_Annotation=value;}
		}
		[PropertyOrder(2)]
		[Category("Attributes")]
		[Description("IR spot color")]
		[FormsUtils.DisplayName("IR SpotColor")]
		public Color lineColorLaserSpot
		{
			get {return _lineColorLaserSpot;}
			set {_lineColorLaserSpot=value;}
		}
		[FormsUtils.DisplayName("UV CutColor")]
		[Description("UV laser cut line color")]
		[PropertyOrder(3)]
		[Category("Attributes")]
		public Color lineColorPrimitive
		{
			get {return _lineColorPrimitive;}
			set {_lineColorPrimitive=value;}
		}
		[Browsable(false)]
		[Category("Attributes")]
		[Description("The fill color for the laser spots in a DrawingItem")]
		public Color fillColorLaserSpot
		{
			get {return _fillColorLaserSpot;}
			set {_fillColorLaserSpot=value;}
		}
		[PropertyOrder(4)]
		[FormsUtils.DisplayName("Fill IR Spot")]
		[Category("Attributes")]
		[Description("Fill IR spots with color")]
		public CommonTypesParms.yesnoType  fillIRLaserSpot 
		{
			get {return _fillIRLaserSpot;}
			set {_fillIRLaserSpot =value;}
		}
		/// <summary>
		/// The add and remove methods keep this at the count of items, and the counting loops stop
		/// after this many non-null slots, so setting it by hand changes how far they scan.
		/// </summary>
		[Browsable(false)]
		[Description("The number of drawing items in the capture group")]
		[Category("Attributes")]
		public int NumberItems
		{
			get {return _NumberItems;}
			set {_NumberItems=value;}
		}
		[Category("Capture-Cut Areas")]
		[Description("The total area captured in this capture group")]
		public float Area_Total
		{
			get 
			{
				// If properly set from the capture manager, recalculations are
				// not necessary.  However, if adding a group from a saved file,
				// the item groups will need to be created, calculated, and the
				// area manually added to the control's area.
				if (this.RecalcAreaOnGet)
				{
					// The sum replaces _Area, so Area returns it afterwards too. Math.Round goes
					// to the nearest whole number with ties to even: 12.4+3.3=15.7 reads as 16,
					// and 2.5 reads as 2.
					float A=0.0f;
					for (int I=0; I<items.Count; I++)
					{
						A+=((DrawingItems.DrawingItem)items[I]).Area;
					}
					_Area=A;
				}
				return (float)Math.Round(_Area);
			}
		}
		[Browsable(false)]
		[Description("The total area captured in this capture group")]
		[Category("Capture-Cut Areas")]
		public float Area
		{
			get {return _Area;}
			set {_Area=value;}
		}
		[Category("Capture-Cut Areas")]
		[Description("The total area cut in this capture group")]
		public float Area_Cut
		{
			// No recalculation here; the value is whatever the last Calc or Set call stored,
			// rounded like Area_Total.
			get {return (float)Math.Round(_TotalCutArea);}
		}
		[Category("Capture-Cut Areas")]
		[Description("The total area captured in this capture group")]
		public float Area_Capture
		{
			get {return (float)Math.Round(_TotalCaptureArea);}
		}
		#endregion
		#region File debugging
		/// <summary>
		/// Log of item status changes, relative to the current directory; an empty name turns
		/// logging off.
		/// </summary>
		protected string fileName = "ItemsHistory.txt";
		/// <summary>
		/// Appends one timestamped entry. Any exception from the file calls is caught and dropped,
		/// so a logging failure never reaches the caller. Appends to an existing file wait 50 ms
		/// first.
		/// </summary>
		protected void WriteToFile(string s)
		{
			if (fileName == "")
				return;
			if (s == "")
				return;
			try
			{
				// If the file exists, start it over once it grows too large
				if (File.Exists(fileName))
				{
					System.Threading.Thread.Sleep(50);
					// One handle serves both the size check and the write. Once the file exceeds
					// 500000 bytes it is closed, deleted and recreated, holding only the new
					// entry.
					using (FileStream fsRead = File.Open(fileName, FileMode.Append ))
					if (fsRead.Length > 500000)
					{
						fsRead.Close();
						File.Delete(fileName);
						using (FileStream fs = File.Create(fileName))
						{
							AddText(fs, s);
							fsRead.Close();
						}
					}
					else
					{
						fsRead.Seek(0, SeekOrigin.End);
						// Add some information to the file.
						AddText(fsRead, s);
						fsRead.Close();
					}
				}
				else 
				{
					using (FileStream fs = File.Create(fileName)) 
					{
						AddText(fs, s);
						fs.Close();
					}
				}
			}
			catch (Exception ex)
			{
				string msg=ex.Message;
			}
		}

		/// <summary>
		/// Each entry starts with CRLF followed by DateTime.Now in the current culture's format, so
		/// every message begins a new line and the file starts with an empty one. GetBytes writes
		/// no UTF-8 preamble, even though the encoder is built with one enabled.
		/// </summary>
		protected void AddText(FileStream fs, string v) 
		{
			DateTime now=DateTime.Now;
			string s = "\r\n"+now.ToString()+": " + v;

			byte[] info = new System.Text.UTF8Encoding(true).GetBytes(s);
			// Add some information to the file.
			fs.Write(info, 0, info.Length);
		}
		#endregion
		#region CaputreGroupOperations
		/// <summary>
		/// Capture status gives the outline CaptureColor and cut status gives it CutColor; any
		/// other status leaves the line color unchanged.
		/// </summary>
		private void SetColor(int i, drawingItemStatus status,Color CaptureColor,Color CutColor)
		{
			if (status==drawingItemStatus.capture)
				((DrawingItems.DrawingItem)items[i]).Primitive.LineColor=CaptureColor;
			else if (status==drawingItemStatus.cut)
				((DrawingItems.DrawingItem)items[i]).Primitive.LineColor=CutColor;
		}
		/// <summary>
		/// Recolors one laser spot of item i; ispot has to be a valid spot index for that item.
		/// </summary>
		private void SetColor(int i,int ispot,Color CaptureColor)
		{
			((DrawingItems.DrawingPrimitive)((DrawingItems.DrawingItem)items[i]).LaserSpots[ispot]).LineColor=CaptureColor;
		}
		/// <summary>
		/// Reports whether an item of primitive type already has exactly these outline points, in
		/// the same order, using exact float equality. When lcmSpots is given, the item must also
		/// have the same number of laser spots with equal centers in the same order; a null
		/// lcmSpots skips that check. Points (1,2),(3,4) match only an item holding those two
		/// points in that order.
		/// </summary>
		public bool FindDuplicateDrawingItem(ArrayList uvPoints, ArrayList lcmSpots)
		{
			bool isDuplicate = false;
			int j;
			DrawingPrimitive dp;
			if (items.Count==0 || uvPoints==null)
				return false;

			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null)
				{
					DrawingItem di=(DrawingItem) items[i];
					if (di.Primitive.Type == drawingPrimitiveTypes.primitive 
						&& di.Primitive.Points != null
						&& di.Primitive.Points != null 
						&& di.Primitive.Points.Count == uvPoints.Count )
					{
						bool fnd = true;
						if (lcmSpots != null)
						{
							// A different spot count rules this item out; move to the next one.
							if (di.LaserSpots == null
								|| di.LaserSpots.Count != lcmSpots.Count)
								continue;

							for (j = 0; j < lcmSpots.Count; j++)
							{
								dp = (DrawingPrimitive)di.LaserSpots[j];
								if (((PointF) lcmSpots[j]).X != dp.CenterPoint.X 
									|| ((PointF) lcmSpots[j]).Y != dp.CenterPoint.Y)
								{
									fnd = false;
									break;
								}
							}  
							if (fnd== false)
								continue;
						}
						// fnd is still true here, so the outline points alone decide the match.
						for (j = 0; j < uvPoints.Count; j++)
						{
							if (((PointF) uvPoints[j]).X != ((PointF) di.Primitive.Points[j]).X 
								|| ((PointF) uvPoints[j]).Y != ((PointF) di.Primitive.Points[j]).Y)
							{
								fnd = false;
								break;
							}
						}
						if (fnd)
						{
							isDuplicate = true;
							break;
						}
					}
				}
			}
			return isDuplicate;
		}
		/// <summary>
		/// The new ID is one above the last item's ID, or 1 for an empty group: IDs 1, 2, 5 give 6,
		/// and gaps are never refilled. Returns the new item's list index.
		/// </summary>
		public int AddDrawingItem(DrawingItem item)
		{
			if (items.Count == 0)
				item.ID = 1;
			else
				item.ID = ((DrawingItem) items[items.Count-1]).ID+1;

			items.Add(item);
			NumberItems=items.Count;

			return NumberItems-1;
		}

		/// <summary>
		/// NumberItems drops to 0 with the list, so the counting loops end at once.
		/// </summary>
		public bool RemoveAllDrawingItems()
		{
			items.Clear();
			NumberItems=0;

			return true;

		}

		/// <summary>
		/// Later items move down one place, so any stored index beyond this one
		/// (MicronPoint.itemsIndex, selection arrays) now points at a different item.
		/// </summary>
		public bool RemoveDrawingItem(int index)
		{
			if (index<0 || index>=items.Count)
				return false;
			items.RemoveAt(index);
			NumberItems--;

			return true;

		}

		public DrawingItem GetDrawingItem(int index)
		{
			if (index<0 || index>=items.Count)
				return null;

			return (DrawingItems.DrawingItem)items[index];
		}

		/// <summary>
		/// Returns the first item that passes LaserSpotIsInside at the point. Lasercutmanager items
		/// widen the test by the first spot's outer radius, or by 20 when they have no spots; other
		/// items use 0. A laserspot-type item that fails the test still matches when one of its own
		/// spots lies near the point. Returns null when nothing matches.
		/// </summary>
		public DrawingItem FindDrawingItemNearPoint(PointF pt)
		{
			DrawingItem di=null;
			for (int i=0; i<NumberItems; i++)
			{
				if (items[i] != null)
				{
					float outerRadius=0.0f;
					if (((DrawingItem)items[i]).Primitive.Type==drawingPrimitiveTypes.lasercutmanager)
					{
						if (((DrawingItem)items[i]).LaserSpots.Count>0)
							outerRadius=((DrawingPrimitive)((DrawingItem)items[i]).LaserSpots[0]).OuterRadius;
						else
							outerRadius=20.0f;
					}
					if (((DrawingItem)items[i]).Primitive.LaserSpotIsInside(pt.X,pt.Y,outerRadius,outerRadius))
					{
						di=(DrawingItem)items[i];
						break;
					}
					else if (((DrawingItem)items[i]).Primitive.Type==drawingPrimitiveTypes.laserspot)
					{
						int ll=((DrawingItem)items[i]).FindLaserSpotIndexNearPoint(pt);
						if (ll!=-1)
						{
							di=((DrawingItem)items[i]);
							break;
						}
					}
				}

			}
			return di;
		}
		/// <summary>
		/// Same test with zero margin and no spot fallback; returns the list index, or -1.
		/// </summary>
		public int FindDrawingItemIndexNearPoint(PointF pt)
		{
			int index=-1;
			for (int i=0; i<NumberItems; i++)
			{
				if (items[i] != null)
				{
					if (((DrawingItem)items[i]).Primitive.LaserSpotIsInside(pt.X,pt.Y,0.0f,0.0f))
					{
						index=i;
						break;
					}
				}
			}
			return index;
		}
		/// <summary>
		/// Returns a laser spot index within the first item that yields one, not an item index. An
		/// item is searched when the point lies inside its bounding box (start &lt;= pt &lt;= end
		/// on both axes) or when it is of laserspot type.
		/// </summary>
		public int FindLaserSpotIndexNearPoint(PointF pt)
		{
			int outindex=-1;
			for (int i=0; i<NumberItems; i++)
			{
				if (items[i] != null)
				{
					if (((DrawingItem)items[i]).Primitive.StartBoundary.X<=pt.X
						&& ((DrawingItem)items[i]).Primitive.StartBoundary.Y<=pt.Y
						&& ((DrawingItem)items[i]).Primitive.EndBoundary.X>=pt.X
						&& ((DrawingItem)items[i]).Primitive.EndBoundary.Y>=pt.Y)
						outindex=((DrawingItem)items[i]).FindLaserSpotIndexNearPoint(pt);
					else if (((DrawingItem)items[i]).Primitive.Type==drawingPrimitiveTypes.laserspot)
						outindex=((DrawingItem)items[i]).FindLaserSpotIndexNearPoint(pt);

					if (outindex!=-1)
						break;
				}
			}
			return outindex;
		}

		/// <summary>
		/// Sets the outline line and fill colors and resets status to none; an out-of-range index
		/// or null slot does nothing.
		/// </summary>
		public void SetDrawingItemColor(int index,Color lineColor,Color fillColor)
		{
			if ((index<0) || (index>=items.Count))
				return ;
			if (items[index]==null)
				return ;
			((DrawingItem)items[index]).Primitive.LineColor=lineColor;
			((DrawingItem)items[index]).Primitive.FillColor=fillColor;
			((DrawingItem)items[index]).Status=drawingItemStatus.none;
		}

		public void SetDrawingItemColorSelected(int index,Color SelectionColor)
		{
			if ((index<0) || (index>=items.Count))
				return ;
			if (items[index]==null)
				return ;
			((DrawingItem)items[index]).Status=drawingItemStatus.selected;
		}

		public void SetDrawingItemColorSelected(DrawingItem di,Color SelectionColor)
		{
			if (di == null )
				return ;
			di.Status=drawingItemStatus.selected;
		}

		/// <summary>
		/// The one highlight color goes to both line and fill, and the status records highlighted.
		/// </summary>
		public void SetDrawingItemColorHighlighted(int index, Color HighlightColor)
		{
			if ((index<0) || (index>=items.Count))
				return ;
			if (items[index]==null)
				return ;
			Color hLineColor=HighlightColor ;
			Color hFillColor=HighlightColor ;
			((DrawingItem)items[index]).Primitive.LineColor=hLineColor;
			((DrawingItem)items[index]).Primitive.FillColor=hFillColor ;
			((DrawingItem)items[index]).Status=drawingItemStatus.highlighted;
		}

		/// <summary>
		/// j walks the slots while i counts non-null items, and the loop stops after NumberItems of
		/// them, so null slots are passed over without ending the walk early.
		/// </summary>
		public void SetDrawingItemsColor(Color lineColor, Color fillColor)
		{
			int i,j;

			i=0;j=0;
			while (i<NumberItems)
			{
				if (items[j]!=null)
				{
					i++;
					((DrawingItem)items[j]).Primitive.LineColor=lineColor;
					((DrawingItem)items[j]).Primitive.FillColor=fillColor;
					((DrawingItem)items[j]).Status=drawingItemStatus.none;
				}
				j++;
			}
		}

		public void SetDrawingItemsColorSelected(Color SelectionColor)
		{
			int i,j;
			i=0;j=0;
			while (i<NumberItems)
			{
				if (items[j]!=null)
				{
					i++;
					((DrawingItem)items[j]).Status=drawingItemStatus.selected;
				}
				j++;
			}
		}

		/// <summary>
		/// Indexes outside the list or pointing at null slots are skipped; repeated indexes just
		/// select the same item again.
		/// </summary>
		public void SelectItemsInGroup(int [] indexList)
		{
			int I=0;
			int boundary=items.Count;
			for (int i=0; i<indexList.Length; i++)
			{
				I=indexList[i];
				if (I<0 || I>=boundary)
					continue;
				if (items[I]==null)
					continue;
				((DrawingItem)items[I]).Status=drawingItemStatus.selected;
			}
		}

		/// <summary>
		/// Bounded by items.Count rather than NumberItems, so this loop never depends on that
		/// counter.
		/// </summary>
		public void UnselectAllItems()
		{
			int listLength=items.Count ;
			for (int I=0; I<listLength; I++)
			{
				if (items[I]!=null)
				{
					((DrawingItem)items[I]).Status=drawingItemStatus.none;
				}
			}
		}

		/// <summary>
		/// Writes a cut or capture status back onto the items referenced by a point list from
		/// GetCuttingPoints or GetCapturingPoints. For cut points, the outline's CutStatus and
		/// color change. For capture points, CaptureStatus and the spot at pointsIndex change. Work
		/// happens only when the item index differs from the previous point's, so a run of
		/// consecutive points from one item is handled once, through its first point. Points whose
		/// Status is none change nothing.
		/// </summary>
		public bool SetDrawingItemCCStatusAllPoints(ArrayList points, CommonTypesParms.drawingItemStatus status,Color CaptureColor,Color CutColor,drawingPointType dptype,ArrayList itemsExcluded)
		{
			MicronPoint mp;
			lastitem=-1;
			for (int i=0; i<points.Count; i++)
			{
				mp=(MicronPoint)points[i];
				if (lastitem!=mp.itemsIndex)
				{
					// BinarySearch needs itemsExcluded sorted ascending and holding ints. A
					// negative result means the item is not excluded; excluded items are still
					// logged.
					int lastitemExcluded=itemsExcluded.BinarySearch(mp.itemsIndex);
					if (lastitemExcluded<0)
					{
						if (dptype==drawingPointType.cut)
						{
							if (mp.Status!=drawingItemStatus.none)
							{
								((DrawingItem)items[mp.itemsIndex]).CutStatus=status;
								this.SetColor(mp.itemsIndex,status,CaptureColor,CutColor);
							}
						}
						else
						{
							if (mp.Status!=drawingItemStatus.none)
							{
								((DrawingItem)items[mp.itemsIndex]).CaptureStatus=status;
								// For an item with no laser spots, the continue skips the log and
								// leaves lastitem unchanged, so the next point of that item is
								// examined again.
								if (((DrawingItem)items[mp.itemsIndex]).NumberLaserSpots>0)
								{
									((DrawingPrimitive)((DrawingItem)items[mp.itemsIndex]).LaserSpots[mp.pointsIndex]).Status=status;
									this.SetColor(mp.itemsIndex,mp.pointsIndex,CaptureColor);
								}
								else
									continue;

							}

						}
					}
					// Logged once per run of points from one item, whether or not its status
					// changed.
					string msg="Drawing item {0} status changed to {1} Area={2}.";
					WriteToFile(string.Format(msg,mp.itemsIndex,(int)status,((DrawingItem)items[mp.itemsIndex]).Area));
					lastitem=mp.itemsIndex;
				}
			}
			return true;
		}

		/// <summary>
		/// Single-item form without the run and exclusion handling. When the item has spots,
		/// pointIndex must be a valid spot index.
		/// </summary>
		public bool SetDrawingItemCCStatus1Item(int itemIndex,int pointIndex,CommonTypesParms.drawingItemStatus status,Color CaptureColor,Color CutColor,drawingPointType dptype)
		{
			if ((itemIndex<0) || (itemIndex>=items.Count))
				return false;
			if (items[itemIndex]==null)
				return false;
			if (dptype==drawingPointType.cut)
			{
				((DrawingItem)items[itemIndex]).CutStatus=status;
				this.SetColor(itemIndex,status,CaptureColor,CutColor);
			}
			else
			{
				((DrawingItem)items[itemIndex]).CaptureStatus=status;
				if (((DrawingItem)items[itemIndex]).NumberLaserSpots>0)
				{
					((DrawingPrimitive)((DrawingItem)items[itemIndex]).LaserSpots[pointIndex]).Status=status;
					this.SetColor(itemIndex,pointIndex,CaptureColor);
				}
				else
				{
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Same counting walk as SetDrawingItemsColor; the inner loop covers NumberLaserSpots slots
		/// and skips null spots.
		/// </summary>
		public void SetLaserSpotsColor(Color lineColor, Color fillColor)
		{
			int i;
			int j=0;
			DrawingPrimitive dp=null;
			int k=0;
			while(j<NumberItems)
			{
				if (items[k]!=null)
				{
					j++;
					if (((DrawingItem)items[k]).NumberLaserSpots>0)
					{
						for (i=0; i<((DrawingItem)items[k]).NumberLaserSpots; i++)
						{
							if (((DrawingItem)items[k]).LaserSpots[i]!=null)
							{
								dp=(DrawingPrimitive)((DrawingItem)items[k]).LaserSpots[i];
								dp.LineColor=lineColor;
								dp.FillColor=fillColor;
							}
						}
					}
				}
				k++;
			}
		}

		/// <summary>
		/// Stores the radius and assigns it to every non-null spot of every item; returns true in
		/// every case.
		/// </summary>
		public bool SetLaserSpotSize(float radius)
		{
			laserSpotRadius=radius ; 
			int i;
			int j=0;
			DrawingPrimitive dp=null;
			int k=0;
			while(j<NumberItems)
			{
				if (items[k]!=null)
				{
					j++;
					if (((DrawingItem)items[k]).NumberLaserSpots>0)
					{
						for (i=0; i<((DrawingItem)items[k]).NumberLaserSpots; i++)
						{
							if (((DrawingItem)items[k]).LaserSpots[i]!=null)
							{
								dp=(DrawingPrimitive)((DrawingItem)items[k]).LaserSpots[i];
								dp.Radius=radius;
							}
						}
					}
				}
				k++;
			}
			return true;
		}

		public bool SetLaserSpotOuterRadius(float outerradius)
		{
			int i;
			int j=0;
			DrawingPrimitive dp=null;
			int k=0;
			while(j<NumberItems)
			{
				if (items[k]!=null)
				{
					j++;
					if (((DrawingItem)items[k]).NumberLaserSpots>0)
					{
						for (i=0; i<((DrawingItem)items[k]).NumberLaserSpots; i++)
						{
							if (((DrawingItem)items[k]).LaserSpots[i]!=null)
							{
								dp=(DrawingPrimitive)((DrawingItem)items[k]).LaserSpots[i];
								dp.OuterRadius=outerradius;
							}
						}
					}
				}
				k++;
			}
			return true;
		}
		
		/// <summary>
		/// Places tacking laser spots beside one item's outline, spaced evenly within each laser-on
		/// run of the cut/skip dash pattern. TackingPoints is set and LCMOnlyItem cleared before
		/// the count check, so both flags change even when the call returns false for a count of
		/// zero or less.
		/// </summary>
		public bool AddTackingSpots(int itemIndex,float radius,float outerradius,int numberTackingSpots,float cutLengthMicrons,float skipLengthMicrons,Color lineColor, Color fillColor,int irpower,int irduration, int uvpower)
		{
			if ((itemIndex<0) || (itemIndex>=items.Count))
				return false;

			if (items[itemIndex]==null)
				return false;

			((DrawingItem)items[itemIndex]).TackingPoints=true ; 
			((DrawingItem)items[itemIndex]).LCMOnlyItem=false ; 

			float spacedist=0.0f;

			//determine the number of spots
			//numberTackingSpots give first trial number of spots
			int ntspots=numberTackingSpots;
			if (ntspots<=0)
				return false;
			//first we determine how long the tacking spots will occupy given the ntspots
			float spotlength=numberTackingSpots*radius*2;
			if (cutLengthMicrons<radius*4.1f)
			{
				ntspots=1;
				spacedist=cutLengthMicrons/2;
			}
			else if (spotlength<cutLengthMicrons)
				spacedist=cutLengthMicrons/(ntspots+1);
			else
			{
				// Reduces the count until the spots' total diameter fits inside the cut length;
				// the spacing then divides the cut into j+1 equal gaps.
				for (int j=ntspots-1; j>0; j--)
				{
					spotlength=j*radius*2;
					if (spotlength<cutLengthMicrons)
					{
						spacedist=cutLengthMicrons/(j+1);
						ntspots=j;
						break;
					}
				}
			}

			bool laserOn=true;
			float dist,accdist=0.0f,accspotdist=0.0f;
			float dx,dy;
			PointF ptn=new PointF(0.0f,0.0f);
			PointF ptb=new PointF(0.0f,0.0f);
			int spotsAdded=0;
			// Walks the outline one segment at a time; maxpoints is the number of segments.
			int maxpoints=((DrawingItem)items[itemIndex]).Primitive.NumberPoints-1;
			for (int x=0; x<maxpoints; x++)
			{
				ptn=(PointF)((DrawingItem)items[itemIndex]).Primitive.Points[x];
				ptb=(PointF)((DrawingItem)items[itemIndex]).Primitive.Points[x+1];
				dx=(ptn.X-ptb.X);
				dy=(ptn.Y-ptb.Y);
				dist=(float)Math.Sqrt(dx*dx+dy*dy);
				accdist+=dist;
				// accdist is the path length into the current on or off run; accspotdist is the
				// distance since the last tacking spot or since the run began.
				if (laserOn)
				{
					// The cut run ends inside this segment. InsertPoints flips between cut and
					// skip runs as often as the remaining length allows, placing spots in cut
					// runs, and the spot distance then restarts from the leftover run length.
					if (accdist>=cutLengthMicrons)
					{
						accspotdist+=dist;
						InsertPoints(itemIndex,cutLengthMicrons,skipLengthMicrons,ref accdist,ref accspotdist,spacedist,radius,outerradius,ptn,ptb,laserOn,out laserOn,lineColor, fillColor, irpower, irduration,ref spotsAdded,ntspots);
						accspotdist=accdist;
					}
					else
					{
						accspotdist+=dist;
						if (accspotdist>=spacedist)
						{
							FindTackingPoint(itemIndex,ref accspotdist,spacedist,ptn,ptb,radius,outerradius,ref spotsAdded,ntspots,lineColor,fillColor,irpower,irduration );
						}
					}
				}
				else 
				{
					// A skip run places no spots and restarts the spot count and spot distance, so
					// the next cut run starts fresh.
					spotsAdded=0;
					accspotdist=0.0f;
					if (accdist>=skipLengthMicrons)
					{
						InsertPoints(itemIndex, cutLengthMicrons, skipLengthMicrons,ref accdist,ref accspotdist,spacedist,radius,outerradius,ptn,ptb,laserOn,out laserOn, lineColor, fillColor, irpower, irduration,ref spotsAdded,ntspots);
					}
				}
				
			}
			return true;
		}
		/// <summary>
		/// Places spots on the segment lastPoint→nextPoint while accspotdist (distance walked since
		/// the last spot, counted up to nextPoint) has reached spacedist and fewer than maxSpots
		/// exist. fpart is where along the segment the spacing point falls. Segment 10, accspotdist
		/// 27, spacedist 25: the segment began at 17, so 8 more are needed and
		/// fpart=(25-27+10)/10=0.8. Subtracting 25 leaves 2, and the recursion on the remaining
		/// 2-long piece stops.
		/// </summary>
		private void FindTackingPoint(int itemIndex,ref float accspotdist,float spacedist,PointF lastPoint,PointF nextPoint,float radius,float outerradius,ref int spotsAdded,int maxSpots, Color lineColor, Color fillColor, int irpower, int irduration)
		{
			if (spotsAdded>=maxSpots)
				return;
			if (accspotdist>=spacedist)
			{
				float xd=(lastPoint.X-nextPoint.X);
				float yd=(lastPoint.Y-nextPoint.Y);
				float dist=(float)Math.Sqrt(xd*xd+yd*yd);
				float fpart=(spacedist-accspotdist+dist)/dist;
				float newX=lastPoint.X+(nextPoint.X-lastPoint.X)*fpart;
				float newY=lastPoint.Y+(nextPoint.Y-lastPoint.Y)*fpart;
				PointF ptN=new PointF(newX,newY);

				spotsAdded++;
				accspotdist-=spacedist;
				AddTackingSpot(itemIndex,ptN,lastPoint,radius,outerradius,CaptureGroupManager.CaptureGroup.TACKINGMULT,lineColor,fillColor,irpower,irduration);
				FindTackingPoint(itemIndex,ref accspotdist,spacedist,ptN,nextPoint,radius,outerradius,ref spotsAdded,maxSpots,lineColor,fillColor,irpower, irduration);
			}
		}
		/// <summary>
		/// Pushes irPoint sideways from the direction lastPoint→irPoint by
		/// gapi=radius*TACKINGMULT+ADDTACKINGMICRON. (dyn,dxn) is that direction turned 90 degrees
		/// and scaled to length gapi, so direction (1,0) with radius 10 gives an offset of (0,20).
		/// The spot goes on the first side that passes LaserSpotIsInside, otherwise the opposite
		/// side, otherwise nowhere. It is added with uvpower 0 and no overlap check.
		/// </summary>
		private void AddTackingSpot(int itemIndex,PointF irPoint,PointF lastPoint,float radius,float outerradius,float mult,Color lineColor, Color fillColor,int irpower, int irduration)
		{
			float xd=(irPoint.X-lastPoint.X);
			float yd=(irPoint.Y-lastPoint.Y);
			float dist=(float)Math.Sqrt(xd*xd+yd*yd);
			float gapi=(float)(radius*mult+ADDTACKINGMICRON); 
			float dyn=(lastPoint.Y-irPoint.Y)*gapi/dist;
			float dxn=(irPoint.X-lastPoint.X)*gapi/dist;
			if (((DrawingItem)items[itemIndex]).Primitive.LaserSpotIsInside(irPoint.X+dyn,irPoint.Y+dxn,radius,outerradius) )
				AddLaserSpot(itemIndex, irPoint.X+dyn,irPoint.Y+dxn,radius,outerradius,lineColor, fillColor, irpower, irduration,0,false);
			else if (((DrawingItem)items[itemIndex]).Primitive.LaserSpotIsInside(irPoint.X-dyn,irPoint.Y-dxn,radius,outerradius))
				AddLaserSpot(itemIndex,irPoint.X-dyn,irPoint.Y-dxn,radius,outerradius,lineColor, fillColor, irpower, irduration,0,false);

		}

		/// <summary>
		/// Consumes accdist one run at a time. A cut run subtracts the cut length and places spots
		/// on the segment; a skip run subtracts the skip length from both distances and resets the
		/// spot count. Each pass flips the run and restarts the spot distance at the leftover
		/// accdist. It stops once the leftover is shorter than the current run, and newlaserOn
		/// carries the run state to the next segment.
		/// </summary>
		private void InsertPoints(int itemIndex,float cutLengthPixels,float skipLengthPixels,ref float accdist,ref float accspotdist,float spacedist, float radius,float outerradius,PointF lastPoint,PointF newPoint,bool laserOn,out bool newlaserOn, Color lineColor, Color fillColor,int irpower, int irduration,ref int spotsAdded,int maxSpots)
		{
			newlaserOn=laserOn;
			while (true)
			{
				if (newlaserOn)
				{
					if (accdist>=cutLengthPixels)
					{
						accdist-=cutLengthPixels;
						FindTackingPoint(itemIndex,ref accspotdist,spacedist,lastPoint,newPoint,radius,outerradius,ref spotsAdded,maxSpots,lineColor,fillColor,irpower,irduration );

					}
					else 
						break;
				}
				else 
				{
					if (accdist>=skipLengthPixels)
					{
						accdist-=skipLengthPixels;
						accspotdist-=skipLengthPixels;
						spotsAdded=0;
					}
					else
						break;
				}

				newlaserOn=!newlaserOn;
				accspotdist=accdist;

			}

		}
		/// <summary>
		/// After the index and null checks, the result is the item's own CreateLaserSpot result.
		/// </summary>
		public bool CreateLaserSpot(int itemIndex, float xcenter, float ycenter, float radius,float outerRadius, Color lineColor, Color fillColor,int irpower,int irduration, int uvpower)
		{
			if ((itemIndex<0) || (itemIndex>=items.Count))
				return false;
			if (items[itemIndex]==null)
				return false;

			bool newpoint=((DrawingItem)items[itemIndex]).CreateLaserSpot(xcenter,ycenter,radius,outerRadius,lineColor, fillColor, irpower,irduration, uvpower);
			return newpoint;
		}

		public bool AddLaserSpot(int itemIndex,float xcenter, float ycenter, float radius, float outerRadius, Color lineColor, Color fillColor,int irpower,int irduration, int uvpower, bool checkOverlap )
		{
			if ((itemIndex<0) || (itemIndex>=items.Count))
				return false;
			if (items[itemIndex]==null)
				return false;

			bool newpoint=((DrawingItem)items[itemIndex]).AddLaserSpot(xcenter,ycenter,radius,outerRadius,lineColor, fillColor, irpower,irduration, uvpower, checkOverlap );
			return newpoint;
		}

		/// <summary>
		/// Adds the spot to the first item whose bounding box holds the square center±radius on
		/// both axes, with no overlap check; returns false when no item does.
		/// </summary>
		public bool AddLaserSpot(float xcenter, float ycenter, float radius, float outerRadius, Color lineColor, Color fillColor,int irpower,int irduration, int uvpower)
		{
			int j=0;
			int k=0;
			bool newpoint=false;
			while(j<NumberItems)
			{
				if (items[k]!=null)
				{
					j++;
					if (xcenter+radius<=((DrawingItem)items[k]).Primitive.EndBoundary.X
						&& xcenter-radius>=((DrawingItem)items[k]).Primitive.StartBoundary.X
						&& ycenter+radius<=((DrawingItem)items[k]).Primitive.EndBoundary.Y
						&& ycenter-radius>=((DrawingItem)items[k]).Primitive.StartBoundary.Y)

					{
						newpoint=((DrawingItem)items[k]).AddLaserSpot(xcenter,ycenter,radius,outerRadius,lineColor, fillColor, irpower,irduration, uvpower,false );
						break;
					}
				}
				k++;
			}
			return newpoint;
		}

		public bool FillLaserSpotsInItem(int itemIndex, float radius, float outerradius,Color lineColor,Color fillColor,int irpower,int irduration, int uvpower)
		{
			if ((itemIndex<0) || (itemIndex>=items.Count))
				return false;
			if (items[itemIndex]==null)
				return false;
			return ((DrawingItem)items[itemIndex]).FillInLaserSpots(radius,outerradius,lineColor,fillColor,irpower,irduration, uvpower);
		}

		/// <summary>
		/// Builds the laser path for every item as MicronPoints at (coordinate+offset)*scalefactor,
		/// with the cut and skip lengths scaled the same way. An item is skipped when checkType
		/// excludes its type, or when a rectangle is given (both X bounds above 0) and its box does
		/// not lie wholly inside [upperBoundX,lowerBoundX]×[upperBoundY,lowerBoundY]. The two
		/// branches handle boxes stored with start and end swapped. Returns false when no points
		/// came out.
		/// </summary>
		public bool GetCuttingPoints(float upperBoundX, float upperBoundY,float lowerBoundX, float lowerBoundY,float cutLengthMicrons,float skipLengthMicrons,out ArrayList points, out string errorstr, float scalefactor, float offsetx, float offsety,bool checkType )
		{
			errorstr="";
			points=new ArrayList();
			bool laserOn=true;
			double dist;
			float accdist, totaldist;
			DrawingItem di;
			DrawingPrimitive dp;

			MicronPoint p=new MicronPoint();
			accdist=0;
			float cutBoundPixels=cutLengthMicrons*scalefactor;
			float skipBoundPixels=skipLengthMicrons*scalefactor;

			float lastx=0; float lasty=0; float newx=0; float newy=0;
			bool firstpoint=false;
			int boundary=0;
			int itemsAdded=0;
			int i=0;
			while (itemsAdded<NumberItems)
			{
				if (items[i]!=null)
				{
					di=(DrawingItem)items[i];
					dp=di.Primitive;
					itemsAdded++;
					if (checkType)
					{
						if (di.LCMOnlyItem || dp.Type==drawingPrimitiveTypes.laserspot
							|| dp.Type==drawingPrimitiveTypes.lasercutmanager)
						{
							i++;
							continue;
						}
					}
					if (upperBoundX>0 && lowerBoundX>0)
					{
						if (dp.StartBoundary.X<dp.EndBoundary.X)
						{
							if (dp.StartBoundary.X< upperBoundX 
								|| dp.EndBoundary.X>lowerBoundX
								|| dp.StartBoundary.Y<upperBoundY
								|| dp.EndBoundary.Y>lowerBoundY)
							{
								i++;
								continue;
							}
						}
						else
						{
							if (dp.EndBoundary.X< upperBoundX 
								|| dp.StartBoundary.X>lowerBoundX
								|| dp.EndBoundary.Y<upperBoundY
								|| dp.StartBoundary.Y>lowerBoundY)
							{
								i++;
								continue;
							}
						}
					}
				
					totaldist=0;
					firstpoint=true;
					boundary=dp.NumberPoints;
				
					for (int j=0; j<boundary; j++)
					{
						// (0,0) is the erased-point marker from EraseCuttingPoints: it emits
						// nothing and makes the next point the start of a new run.
						if (((PointF)dp.Points[j]).X==0.0 && ((PointF)dp.Points[j]).Y==0.0)
						{
							firstpoint=true;
							continue;
						}
						newx=(((PointF)dp.Points[j]).X+offsetx)*scalefactor;
						newy=(((PointF)dp.Points[j]).Y+offsety)*scalefactor;

						// A run's first point is a move with the laser off. totaldist is set to
						// the full skip length, so the check after the point is added turns the
						// laser on with totaldist 0, and cutting starts from this point.
						if (firstpoint)
						{
							laserOn=false;
							firstpoint=false;
							totaldist=skipBoundPixels;
						}
						else if (skipBoundPixels>0)
						{
							double dx=newx-lastx;
							double dy=newy-lasty;
							dist=Math.Sqrt(dx*dx+dy*dy);
							accdist=totaldist+(float)dist;
							if (laserOn)
							{
								// The cut length ends inside this segment, so InsertPoints adds
								// the switch points and returns the distance already covered in
								// the current run. Cut 100, skip 20, totaldist 90, segment 50: it
								// adds a point 10 along marked on and a point 20 further marked
								// off, then returns 20 with the laser on again.
								if (accdist>cutBoundPixels)
								{
									totaldist=InsertPoints(ref points,cutBoundPixels, skipBoundPixels, totaldist,(float)dist,lastx,lasty,newx,newy,laserOn,out laserOn,dp.UVPower,j,i);
								}
								else
									totaldist=accdist;
							}
							else
							{
								if (accdist>skipBoundPixels)
								{
									totaldist=InsertPoints(ref points,cutBoundPixels,skipBoundPixels,totaldist,(float)dist,lastx,lasty,newx,newy,laserOn,out laserOn,dp.UVPower,j,i);
								}
								else
									totaldist=accdist;
							}
						}
						else
						{
							laserOn=true;
						}
						p=new MicronPoint();
						p.X=newx;
						p.Y=newy;
						p.LaserOn=laserOn;
						p.IRPower=dp.UVPower;
						p.captureGroupIndex=this.ID;
						p.itemsIndex=i;
						p.pointsIndex=j;
						points.Add(p);
						lastx=p.X;
						lasty=p.Y;
						// InsertPoints splits only when a limit is passed strictly, so an exact
						// hit (totaldist exactly 100 with cut 100) flips the state here, at the
						// vertex.
						if ((laserOn && totaldist==cutBoundPixels) || (!laserOn && totaldist==skipBoundPixels))
						{
							laserOn=!laserOn;
							totaldist=0;
						}
					
					}
				}
				i++;

			}
			return (points.Count>0);
		}

		/// <summary>
		/// Returns scaled copies of one item's spots, leaving the item's own spots untouched;
		/// LaserSpotIndex keeps each spot's original list position. The scan stops after
		/// NumberLaserSpots non-null spots, so that count has to match the list.
		/// </summary>
		public bool GetLaserSpots(int itemIndex,out ArrayList points, out string errorstr,float scalefactor,float offsetx, float offsety)
		{
			points=new ArrayList();
			errorstr="";
			if ((itemIndex<0) || (itemIndex>=items.Count))
				return false;
			if (items[itemIndex]==null)
				return false;

			int numberLaserSpots=((DrawingItem)items[itemIndex]).NumberLaserSpots ;
			int nspotsfound=0;
			int k=0;
			while (nspotsfound<numberLaserSpots)
			{
				if (((DrawingItem)items[itemIndex]).LaserSpots[k]!=null)
				{
					DrawingPrimitive dpn=new DrawingPrimitive();
					DrawingPrimitive dp=(DrawingPrimitive)((DrawingItem)items[itemIndex]).LaserSpots[k];
					dpn.CenterPoint.X=(dp.CenterPoint.X+offsetx)*scalefactor;
					dpn.CenterPoint.Y=(dp.CenterPoint.Y+offsety)*scalefactor;
					dpn.Radius=dp.Radius*scalefactor;
					dpn.OuterRadius=dp.OuterRadius*scalefactor;
					dpn.StartBoundary.X=(dp.StartBoundary.X+offsetx)*scalefactor;
					dpn.StartBoundary.Y=(dp.StartBoundary.Y+offsety)*scalefactor;
					dpn.EndBoundary.X=(dp.EndBoundary.X+offsetx)*scalefactor;
					dpn.EndBoundary.Y=(dp.EndBoundary.Y+offsety)*scalefactor;
					dpn.LaserSpotIndex=k ;
					dpn.IRPower=dp.IRPower;
					dpn.IRDuration=dp.IRDuration;
					points.Add(dpn);
					nspotsfound++;
				}
				k++;
			}
			return true;

		}
		public void SetCaptureAreaTotal(float area)
		{
			_TotalCaptureArea=area;
		}
		public void SetCutAreaTotal(float area)
		{
			_TotalCutArea=area;
		}
		public void SetAreaTotal(float area)
		{
			_Area=area;
		}
		/// <summary>
		/// Sums CaptureArea over all slots, stores the result for Area_Capture and returns it; an
		/// empty group gives 0.
		/// </summary>
		public float CalcCaptureAreaTotal()
		{
			float capturearea=0.0f;
			if(items.Count >0)
			{
				for (int i=0; i<items.Count; i++)
				{
					capturearea+=((DrawingItem)items[i]).CaptureArea;
				}
			}
			_TotalCaptureArea=capturearea;
			return capturearea;
		}
		public float CalcCutAreaTotal()
		{
			float cutarea=0.0f;
			if(items.Count >0)
			{
				for (int i=0; i<items.Count; i++)
				{
					cutarea+=((DrawingItem)items[i]).CutArea;
				}
			}
			_TotalCutArea=cutarea;
			return cutarea;
		}

		/// <summary>
		/// Recomputes one item's capture area, then the whole group total; an index past the end or
		/// a null slot returns 0 without touching the total.
		/// </summary>
		public float CalcCaptureArea(int index)
		{
			if (index<items.Count)
			{
				if (items[index]==null)
					return 0.0f;
				float area=((DrawingItem)items[index]).CalcCaptureArea();
				// Update the capture running total whenever any individual area is recalculated
				this.CalcCaptureAreaTotal();
				return area;
			}
			return 0.0f;
		}
		/// <summary>
		/// The cut area is recomputed on the item's primitive, then the group's cut total is
		/// refreshed.
		/// </summary>
		public float CalcCutArea(int index)
		{
			if (index<items.Count)
			{
				if (items[index]==null)
					return 0.0f;
				float area=((DrawingItem)items[index]).Primitive.CalcCutArea();
				// Update the cut running total whenever any individual area is recalculated
				this.CalcCutAreaTotal();
				return area;
			}
			return 0.0f;
		}

		/// <summary>
		/// Only the first outline point, scaled and offset; LaserOn is not set on it.
		/// </summary>
		public bool GetFirstCuttingPoint(int itemIndex,out ArrayList points, out string errorstr,float scalefactor,float offsetx,float offsety)
		{
			points=new ArrayList();
			errorstr="";
			if ((itemIndex<0) || (itemIndex>=items.Count))
				return false;
			if (items[itemIndex]==null)
				return false;
			DrawingPrimitive dp=((DrawingItem)items[itemIndex]).Primitive;

			if (dp.Points.Count>0)
			{
				MicronPoint mp=new MicronPoint();
				mp.X=(((PointF)(dp.Points[0])).X+offsetx)*scalefactor;
				mp.Y=(((PointF)(dp.Points[0])).Y+offsety)*scalefactor;
				mp.captureGroupIndex=this.ID;
				mp.itemsIndex=itemIndex;
				mp.pointsIndex=0;
				points.Add(mp);
				return true;
			}
			return false;
		}

		public bool GetCuttingPoints(int itemIndex,float cutLengthMicrons,float skipLengthMicrons,out ArrayList points, out string errorstr,float scalefactor,float offsetx,float offsety,bool checkTypes)
		{
			points=new ArrayList();
			return this.GetCuttingPoints(itemIndex,cutLengthMicrons,skipLengthMicrons,ref points,false,out errorstr,scalefactor,offsetx,offsety,checkTypes);
		}
		/// <summary>
		/// Builds one item's path the same way as the all-items GetCuttingPoints. It appends to
		/// points unless newlist is true, which is how GetSelectedDrawingItemPoints chains several
		/// items into one list. Returns false for a bad index, a null slot or an excluded type, and
		/// true otherwise, even when nothing was added.
		/// </summary>
		private bool GetCuttingPoints(int itemIndex,float cutLengthMicrons,float skipLengthMicrons, ref ArrayList points,bool newlist,out string errorstr,float scalefactor,float offsetx,float offsety,bool checkTypes)
		{
			errorstr="";
			if ((itemIndex<0) || (itemIndex>=items.Count))
				return false;
			if (items[itemIndex]==null)
				return false;
			if (newlist)
				points=new ArrayList();

			bool laserOn=true;
			double dist;
			float totaldist;

			float cutBoundPixels=cutLengthMicrons*scalefactor;
			float skipBoundPixels=skipLengthMicrons*scalefactor;

			DrawingPrimitive dp=((DrawingItem)items[itemIndex]).Primitive;
			if (checkTypes)
			{
				if (((DrawingItem)items[itemIndex]).LCMOnlyItem || dp.Type==drawingPrimitiveTypes.laserspot
					|| dp.Type==drawingPrimitiveTypes.lasercutmanager)
					return false;
			}

			totaldist=0;
			laserOn=true;
			float lastx=0; float lasty=0; float newx=0; float newy=0; float accumDist=0;
			bool firstpoint=true;
			int boundary=dp.NumberPoints;
			int points_size = dp.Points.Count;
			// If NumberPoints disagrees with the list length, the list length bounds the loop.
			if(boundary!=points_size)
			{
				boundary = points_size;
			}
			
			for (int i=0; i<boundary; i++)
			{
				if (((PointF)dp.Points[i]).X==0.0 && ((PointF)dp.Points[i]).Y==0.0)
				{
					firstpoint=true;
					continue;
				}
				newx=(((PointF)dp.Points[i]).X+offsetx)*scalefactor;
				newy=(((PointF)dp.Points[i]).Y+offsety)*scalefactor;

				if (firstpoint)
				{
					laserOn=false;
					firstpoint=false;
					totaldist=skipBoundPixels;
				}
				else if (skipBoundPixels>0)
				{
					double dx=newx-lastx;
					double dy=newy-lasty;
					dist=Math.Sqrt(dx*dx+dy*dy);
					accumDist=totaldist+(float)dist;
					if (laserOn)
					{
						if (accumDist>cutBoundPixels)
						{
							totaldist=InsertPoints(ref points,cutBoundPixels, skipBoundPixels, totaldist,(float)dist,lastx,lasty,newx,newy,laserOn,out laserOn,dp.UVPower,i,itemIndex);
						}
						else
							totaldist=accumDist;
					}
					else
					{
						if (accumDist>skipBoundPixels)
						{
							totaldist=InsertPoints(ref points,cutBoundPixels,skipBoundPixels,totaldist,(float)dist,lastx,lasty,newx,newy,laserOn,out laserOn,dp.UVPower,i,itemIndex);
						}
						else
							totaldist=accumDist;
					}
				}
				else
				{
					laserOn=true;
				}
				MicronPoint p=new MicronPoint();
				p.X=newx;
				p.Y=newy;
				p.IRPower=dp.UVPower;
				p.LaserOn=laserOn;
				p.captureGroupIndex=this.ID;
				p.itemsIndex=itemIndex;
				p.pointsIndex=i;
				points.Add(p);

				lastx=p.X;
				lasty=p.Y;
				if ((laserOn && totaldist==cutBoundPixels) || (!laserOn && totaldist==skipBoundPixels))
				{
					laserOn=!laserOn;
					totaldist=0;
				}
					
			}
			return true;
		}

		/// <summary>
		/// Splits one segment at every cut/skip boundary it crosses. accdist is the length already
		/// in the current run and distA2B is the segment length. Each inserted point lies
		/// dist2insert further along the segment than the previous one and carries the state of the
		/// run it ends. Returns the length of the last partial run, which becomes the caller's
		/// totaldist.
		/// </summary>
		private float InsertPoints(ref ArrayList points, float cutLengthPixels,float skipLengthPixels,float accdist,float distA2B,float lastx, float lasty, float newx,float newy,bool laserOn,out bool newlaserOn,int laserPower,int pointindex,int itemindex)
		{
			float P2Pdist=distA2B;
			float accdist1=accdist;
			newlaserOn=laserOn;
			float dist2insert,lastx1=lastx,lasty1=lasty;
			while(true)
			{
				if (newlaserOn)
				{
					if ((accdist1+P2Pdist)>cutLengthPixels)
						dist2insert=cutLengthPixels-accdist1;
					else 
						break;
				}
				else
				{
					if ((accdist1+P2Pdist)>skipLengthPixels)
						dist2insert=skipLengthPixels-accdist1;
					else 
						break;
				}
				MicronPoint p=new MicronPoint();
				p.X=lastx1+((newx-lastx)*dist2insert/distA2B);
				p.Y=lasty1+((newy-lasty)*dist2insert/distA2B);
				p.IRPower=laserPower;
				p.LaserOn=newlaserOn;
				p.captureGroupIndex=this.ID;
				p.itemsIndex=itemindex;
				p.pointsIndex=pointindex;
				points.Add(p);
				lastx1=p.X;
				lasty1=p.Y;
				accdist1=0;
				P2Pdist-=dist2insert;
				newlaserOn=!newlaserOn;
			}
			return P2Pdist;
		}
	
		
		/// <summary>
		/// Collects unscaled spot centers from the items inside the same optional rectangle as
		/// GetCuttingPoints. A laserspot-type item contributes its own center as point 0; other
		/// items contribute each non-null spot under its index. Every point is marked laser on and
		/// carries the spot's IR power and duration.
		/// </summary>
		public bool GetCapturingPoints(float upperBoundX, float upperBoundY,float lowerBoundX, float lowerBoundY,out ArrayList points, out string errorstr)
		{
			errorstr="";
			points=new ArrayList();
			bool laserOn=true;
			DrawingPrimitive dp=null;
			int itemsAdded=0;
			int i=0;
			while (itemsAdded<NumberItems)
			{
				if (items[i]!=null)
				{
					itemsAdded++;
					laserOn=true;
					if (upperBoundX>0 && lowerBoundX>0)
					{
						if (((DrawingItem)items[i]).Primitive.StartBoundary.X<((DrawingItem)items[i]).Primitive.EndBoundary.X)
						{
							if (((DrawingItem)items[i]).Primitive.StartBoundary.X< upperBoundX 
								|| ((DrawingItem)items[i]).Primitive.EndBoundary.X>lowerBoundX
								|| ((DrawingItem)items[i]).Primitive.StartBoundary.Y<upperBoundY
								|| ((DrawingItem)items[i]).Primitive.EndBoundary.Y>lowerBoundY)
							{
								i++;
								continue;
							}
						}
						else
						{
							if (((DrawingItem)items[i]).Primitive.EndBoundary.X< upperBoundX 
								|| ((DrawingItem)items[i]).Primitive.StartBoundary.X>lowerBoundX
								|| ((DrawingItem)items[i]).Primitive.EndBoundary.Y<upperBoundY
								|| ((DrawingItem)items[i]).Primitive.StartBoundary.Y>lowerBoundY)
							{
								i++;
								continue;
							}
						}
					}
				
					if (((DrawingItem)items[i]).Primitive.Type==drawingPrimitiveTypes.laserspot)
					{
						dp=((DrawingItem)items[i]).Primitive;
						MicronPoint p=new MicronPoint();
						p.X=dp.CenterPoint.X;
						p.Y=dp.CenterPoint.Y;
						p.LaserOn=laserOn;
						p.IRPower=dp.IRPower;
						p.IRDuration=dp.IRDuration;
						p.captureGroupIndex=this.ID;
						p.itemsIndex=i;
						p.pointsIndex=0;
						points.Add(p);
					}
					else
					{
						for (int j=0; j<((DrawingItem)items[i]).LaserSpots.Count; j++)
						{
							if (((DrawingItem)items[i]).LaserSpots[j]!=null)
							{
								dp=(DrawingPrimitive)((DrawingItem)items[i]).LaserSpots[j];
								if (dp!=null)
								{
									MicronPoint p=new MicronPoint();
									p.X=dp.CenterPoint.X;
									p.Y=dp.CenterPoint.Y;
									p.LaserOn=laserOn;
									p.IRPower=dp.IRPower;
									p.IRDuration=dp.IRDuration;
									p.captureGroupIndex=this.ID;
									p.itemsIndex=i;
									p.pointsIndex=j;
									points.Add(p);
								}
							}
						}
					}
				}
				i++;

			}
			return (points.Count>0);
		}

		/// <summary>
		/// Sets errorstr only for a bad index or null slot; returns true even when the item has no
		/// spots.
		/// </summary>
		public bool GetCapturingPoints(int itemIndex,out ArrayList points, out string errorstr)
		{
			errorstr="";
			points=new ArrayList();
			bool laserOn=true;

			if ((itemIndex<0) || (itemIndex>=items.Count) || (items[itemIndex]==null))
			{
				errorstr="Incorrect item";
				return false;
			}
			laserOn=true;
			for (int i=0; i<((DrawingItem)items[itemIndex]).LaserSpots.Count; i++)
			{
				if (((DrawingItem)items[itemIndex]).LaserSpots[i]!=null)
				{
					DrawingPrimitive dp=(DrawingPrimitive)((DrawingItem)items[itemIndex]).LaserSpots[i];
					if (dp!=null)
					{
						MicronPoint p=new MicronPoint();
						p.X=dp.CenterPoint.X;
						p.Y=dp.CenterPoint.Y;
						p.LaserOn=laserOn;
						p.IRPower=dp.IRPower;
						p.IRDuration=dp.IRDuration;
						p.captureGroupIndex=this.ID;
						p.itemsIndex=itemIndex;
						p.pointsIndex=i;
						points.Add(p);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Fills indexes with the positions of selected items and returns how many there are. The
		/// array is sized NumberItems, so entries past the count stay 0. The j&gt;=items.Count
		/// check ends the scan if NumberItems exceeds the list.
		/// </summary>
		public int GetSelectedDrawingItemIndexes(out int [] indexes)
		{
			indexes=new int[NumberItems];
			int selected=0;
			int i=0;
			int j=0;
			while (i<NumberItems)
			{
				if (j>=items.Count)
					break;
				if (items[j]!=null)
				{
					i++;
					if (((DrawingItem)items[j]).Status==drawingItemStatus.selected && selected<NumberItems)
						indexes[selected++]=j;
				}
				j++;
			}
			return selected;
		}
		/// <summary>
		/// Returns the number of selected items, not points. All their cutting points go into one
		/// list in list order, and errorstr holds the last item's message.
		/// </summary>
		public int GetSelectedDrawingItemPoints(float cutLengthMicrons,float skipLengthMicrons,out ArrayList points,out string errorstr,float reversescale,float offsetx, float offsety,bool checkTypes)
		{
			points=new ArrayList();
			errorstr="";
			int iselected=0;
			for (int i=0; i<items.Count; i++)
			{
				if (items[i]!=null && ((DrawingItem)items[i]).Status==drawingItemStatus.selected )
				{
					iselected++;
					GetCuttingPoints(i,cutLengthMicrons,skipLengthMicrons,ref points,false,out errorstr,reversescale,offsetx,offsety,checkTypes);
				}
			}
			return iselected;
		}

		/// <summary>
		/// Collects items whose bounding box lies wholly within the rectangle, handling boxes
		/// stored with start and end swapped. The rectangle must be given with startx&lt;=endx and
		/// starty&lt;=endy, or nothing matches.
		/// </summary>
		public int GetDrawingItemIndexesInRectangle(float startx, float starty, float endx, float endy,out int [] indexes)
		{
			indexes=new int[NumberItems];
			int selected=0;
			int i=0;
			int j=0;
			while (i<NumberItems)
			{
				if (items[j]!=null)
				{
					i++;
					if (((DrawingItem)items[j]).Primitive.StartBoundary.X<((DrawingItem)items[j]).Primitive.EndBoundary.X)
					{
						if (((DrawingItem)items[j]).Primitive.StartBoundary.X>=startx 
							&& ((DrawingItem)items[j]).Primitive.StartBoundary.Y>=starty
							&& ((DrawingItem)items[j]).Primitive.EndBoundary.X<=endx 
							&& ((DrawingItem)items[j]).Primitive.EndBoundary.Y<=endy )
						{
							indexes[selected]=j;
							selected++;
						}
					}
					else 
					{
						if (((DrawingItem)items[j]).Primitive.EndBoundary.X>=startx 
							&& ((DrawingItem)items[j]).Primitive.EndBoundary.Y>=starty
							&& ((DrawingItem)items[j]).Primitive.StartBoundary.X <=endx 
							&& ((DrawingItem)items[j]).Primitive.StartBoundary.Y<=endy )
						{
							indexes[selected]=j;
							selected++;
						}
					}
				}
				j++;
			}
			return selected;
		}

		public int GetNumberDrawingItemsWithStatus(drawingItemStatus status,out int []indexes)
		{
			indexes=new int[NumberItems];
			int selected=0;
			int i=0;
			int j=0;
			while (i<NumberItems)
			{
				if (items[j]!=null)
				{
					i++;
					if (((DrawingItem)items[j]).Status==status)
					{
						indexes[selected]=j;
						selected++;
					}
				}
				j++;
			}
			return selected;
		}
		/// <summary>
		/// A bad index or null slot gives unknown and false.
		/// </summary>
		public bool GetDrawingItemStatus(int index,out drawingItemStatus status)
		{
			bool OK=false;
			status=drawingItemStatus.unknown;
			if ((index>=0) && (index<items.Count) && (items[index]!=null))
			{
				status=((DrawingItem)items[index]).Status;
				OK=true;
			}
			return OK;
		}
		/// <summary>
		/// Counts list slots, null ones included, unlike the NumberItems-bounded loops.
		/// </summary>
		public int GetNumberDrawingItems()
		{
			return items.Count;
		}

		/// <summary>
		/// Collects items whose CutStatus is anything but cut, leaving out LCM-only items, and
		/// returns their count; entries past the count are 0.
		/// </summary>
		public int GetNumberCutDrawingItems(out int [] indexes)
		{
			indexes=new int[NumberItems];
			int counted=0;
			int i=0;
			int j=0;
			while (i<NumberItems)
			{
				if (items[j]!=null)
				{
					i++;
					if (((DrawingItem)items[j]).CutStatus!=drawingItemStatus.cut && !((DrawingItem)items[j]).LCMOnlyItem)
					{
						indexes[counted]=j;
						counted++;
					}
				}
				j++;
			}
			return counted;

		}

		/// <summary>
		/// Collects items whose CaptureStatus is anything but capture, LCM-only ones included.
		/// </summary>
		public int GetNumberCaptureDrawingItems(out int [] indexes)
		{
			indexes=new int[NumberItems];
			int counted=0;
			int i=0;
			int j=0;
			while (i<NumberItems)
			{
				if (items[j]!=null)
				{
					i++;
					if (((DrawingItem)items[j]).CaptureStatus!=drawingItemStatus.capture )
					{
						indexes[counted]=j;
						counted++;
					}
				}
				j++;
			}
			return counted;
		}



		/// <summary>
		/// Erases in two passes. Spots are first set to null, so the indexes in erasedSpots still
		/// point at the right spots while marking. Each touched item is then compacted from the
		/// back, where RemoveAt never moves entries still to be checked. An entry whose item index
		/// is not below the item count is ignored; an out-of-range spot index still marks its item.
		/// NumberLaserSpots is refreshed and the capture total recalculated.
		/// </summary>
		public bool EraseLaserSpots(ArrayList erasedSpots)
		{
			if (erasedSpots.Count==0)
				return true;

			DrawingItem di;
			CommonTypesParms.erasedPoint ep;
			int i,j;
			bool[] changed=new bool[this._NumberItems];
			for(i=0;i<this._NumberItems;i++)
				changed[i]=false;

			for(i=0;i<erasedSpots.Count;i++)
			{
				ep=(CommonTypesParms.erasedPoint)erasedSpots[i];
				// Check for a valid drawingItemindex
				if(ep.item<this._NumberItems)
				{
					// Check for a valid dP index
					if(ep.id<((DrawingItem)this.items[ep.item]).LaserSpots.Count)
					{
						// Mark the laserspot as erased
						((DrawingItem)this.items[ep.item]).LaserSpots[ep.id]=null;
					}
					// Mark the line as having been moved
					changed[ep.item]=true;
				}
			}
			// Remove the erased laser spots
			for(i=0;i<this._NumberItems;i++)
			{
				if(changed[i]==false)
					continue;
				di=(DrawingItem)this.items[i];
				for(j=di.NumberLaserSpots-1;j>-1;j--)
				{
					if(di.LaserSpots[j]==null)
						di.LaserSpots.RemoveAt(j);
				}
				di.NumberLaserSpots=di.LaserSpots.Count;
			}
			this.CalcCaptureAreaTotal();
			return true;
		}

		/// <summary>
		/// Each erased point becomes (0,0), the break marker, and each touched item with at least 5
		/// points is then reshaped. Its first run stays in the item, each later run of 6 or more
		/// points becomes a new item appended to the list, and shorter runs are dropped. Appending
		/// keeps existing indexes stable, and boundary is fixed before the loop, so new items are
		/// not revisited.
		/// </summary>
		public bool EraseCuttingPoints(ArrayList erasedPoints)
		{
			if (erasedPoints.Count==0)
				return true;

			CommonTypesParms.erasedPoint ep;
			PointF dp;
			int i,j;
			bool[] changed=new bool[NumberItems];
			for(i=0;i<NumberItems;i++)
				changed[i]=false;

			for(j=0;j<erasedPoints.Count;j++)
			{
				ep=(CommonTypesParms.erasedPoint)erasedPoints[j];
				// Check for a valid drawingItemindex
				if(ep.item<this._NumberItems && ep.id<((DrawingItem)this.items[ep.item]).Primitive.Points.Count)
				{
					// Mark the line to 0.0*0.0
					dp=((PointF)((DrawingItem)this.items[ep.item]).Primitive.Points[ep.id]);
					// PointF is a struct, so the changed copy has to be written back into the
					// list.
					dp.X=0.0f;
					dp.Y=0.0f;
					((DrawingItem)this.items[ep.item]).Primitive.Points[ep.id]=dp;
					// Mark the line as having been moved
					changed[ep.item]=true;
				}
			}
			// Move the lines marked with 0.0*0.0
			DrawingPrimitive dpI;
			int boundary=NumberItems;
			for(i=0;i<boundary;i++)
			{
				if(changed[i]==false)
					continue;
				// DrawingItemin question
				dpI=((DrawingItem)this.items[i]).Primitive;
				if(dpI.Points.Count < 5)
					continue;
				//Special case: if the drawingitem is circular
				int j0=dpI.NumberPoints-1;
				// A closed outline repeats its first point at the end. The duplicate is dropped
				// and trailing points are moved to the front until the last point is a break,
				// which opens the ring at the erased point: A B C D E A with C erased → A B 0 D E
				// → D E A B 0.
				if(dpI.Points[0].Equals(dpI.Points[j0]))
				{
					dpI.Points.RemoveAt(j0);
					dpI.NumberPoints--;
					j0--;
					dp=((PointF)dpI.Points[j0]);
					while (dp.X != 0.0 || dp.Y != 0.0)
					{
						dpI.Points.Insert(0, new PointF(dp.X, dp.Y));
						dpI.Points.RemoveAt(j0+1);
						dp=((PointF)dpI.Points[j0]);
					}
				}
				//Regular procedure
				dp=((PointF) dpI.Points[0]);
				dpI.NumberPoints=dpI.Points.Count;
				while (dpI.NumberPoints>0 && dp.X == 0.0 && dp.Y == 0.0)
				{
					dpI.Points.RemoveAt(0);
					dp=dpI.Points.Count>0?(PointF)dpI.Points[0]:dp;
					dpI.NumberPoints--;
				}
				// Look for segments
				int iend;
				LookForSegmentEnd(dpI.Points,0,out iend);
				// iend becomes the index just past the first run (its break, or the end of the
				// list). If nothing follows, the rest of this item's processing is skipped.
				iend++;
				if (iend >= dpI.NumberPoints)
					continue;
				int i0,j2,added=0,j3=0,j4=((DrawingItem)this.items[i]).LaserSpots.Count;
				drawingPrimitiveTypes ot;
				j=iend;

				// Worked case: P0 P1 0 P3…P9 0 P11 P12 keeps P0 P1 here, turns P3…P9 into a new
				// item (7 points, j2=9 ≥ i0+5=8) and drops P11 P12 (2 points).
				while (j < dpI.Points.Count)
				{
					if (!LookForSegmentStart(dpI.Points, j, out i0))
						break;
					j=i0;
					LookForSegmentEnd(dpI.Points,j,out j2);
					j=j2;
					// Create new DrawingItem
					if (j2 >= i0 + 5)
					{
						ot=((DrawingItem)items[i]).Primitive.Type;
						// Pieces split off an arc become plain primitives.
						if(ot==drawingPrimitiveTypes.arc)
							ot=drawingPrimitiveTypes.primitive;
						AddDrawingItemInt((DrawingItem)items[i],ot,i0,j2,((DrawingItem)items[i]).LaserSpots,ref j3,ref j4,added);
						//j3 is the running laser spot index in the old DrawingItem
						//j4 is the first laser spot index moved out of the old DrawingItem
						added++;
					}
					j++;
				}
				// Remove remaining points and laserspots
				int n=dpI.Points.Count-iend;
				// Everything from the first break on has been copied out or dropped, so it is cut
				// from this item. For lasercutmanager items, the spots from j4 on moved to the new
				// items and are removed here.
				dpI.Points.RemoveRange(iend,n);
				dpI.NumberPoints=dpI.Points.Count;
				if(dpI.Type == drawingPrimitiveTypes.lasercutmanager)
					((DrawingItem)this.items[i]).RemoveLaserSpots(j4);
				// An arc item is replaced in the same slot by a primitive copy of its first run,
				// keeping its ID and LCMOnlyItem.
				if(dpI.Type==drawingPrimitiveTypes.arc)
				{
					DrawingItem di = (DrawingItem)items[i];
					DrawingItem di1=new DrawingItem(
						drawingPrimitiveTypes.primitive,
						(PointF)dpI.Points[0],
						(PointF)dpI.Points[0],
						dpI.LineColor,
						dpI.FillColor,
						di.lineColorLaser,
						di.fillColorLaser,
						dpI.pixelFilterDistance);
					di1.LCMOnlyItem=di.LCMOnlyItem;
					di1.ID=di.ID;
					DrawingPrimitive dpI1=di1.Primitive;
					for(int p=1;p<dpI.Points.Count;p++)
						dpI1.Points.Add(dpI.Points[p]);
					//Don't delete the old DrawingItem here,
					//or the indexes of the other DrawingItems will change!! 
					this.items[i]=di1;
					dpI=dpI1;
				}
				// An outline that no longer closes loses its laser spots and gets both areas
				// recalculated; lasercutmanager items keep their spots.
				if(dpI.Points[0].Equals(dpI.Points[dpI.NumberPoints-1]) == false &&dpI.Type != drawingPrimitiveTypes.lasercutmanager)
				{
					//Segments were erased - Erase/recalc laserspots & area
					((DrawingItem)this.items[i]).RemoveAllLaserSpots();
					((DrawingItem)this.items[i]).CalcCaptureArea();
					((DrawingItem)this.items[i]).Primitive.CalcCutArea();
					this.CalcCaptureAreaTotal();
				}
				dpI.RecalcBoundaries();
			}
			this.CalcCaptureAreaTotal();
			this.CalcCutAreaTotal();
			return true;
		}
		/// <summary>
		/// Copies points start..iend of di into a new item of type dpType, with di's colors and
		/// filter distance, and appends it. For lasercutmanager items, spots whose centers coincide
		/// with points in the range move along in order. spotIndex walks di's spots across calls.
		/// On the first call, spots matching points before start are passed over, and where that
		/// pass ends is recorded in fromIndex. Any exception during the matching is caught, leaving
		/// the new item with the spots it had received so far.
		/// </summary>
		private bool AddDrawingItemInt(DrawingItem di,drawingPrimitiveTypes dpType,int start, int iend,ArrayList irSpots, ref int spotIndex,ref int fromIndex,int newAdded)
		{
			// start and iend are indexes of the new sequence in points[]
			bool retval=false;


			ArrayList points = di.Primitive.Points;
			PointF pt = (PointF) points[start];
			DrawingPrimitive dp=di.Primitive;
			DrawingItem di1=new DrawingItem(dpType,pt,pt,dp.LineColor,dp.FillColor,di.lineColorLaser,di.fillColorLaser,dp.pixelFilterDistance); 
			di1.LCMOnlyItem=di.LCMOnlyItem;

			dp=di1.Primitive;
			for(int j=start+1;j <= iend;j++)
			{
				pt = (PointF)points[j];
				dp.Points.Add(new PointF(pt.X,pt.Y));
			}
			dp.RecalcBoundaries();
			if(dp.Type==drawingPrimitiveTypes.lasercutmanager)
			{
				try
				{
					DrawingPrimitive dda = (DrawingPrimitive) di.LaserSpots[spotIndex];
					if (newAdded==0)
					{
						int i;
						for (i=0; i<start; i++)
						{
							pt = (PointF)points[i];
							if ((pt.X == dda.CenterPoint.X) && (pt.Y == dda.CenterPoint.Y))
							{
								dda=(DrawingPrimitive) di.LaserSpots[++spotIndex];
							}
						}
						fromIndex=spotIndex;
					}
					// If no spot matched inside the range, the next spot is tried; once at least
					// one has been added the scan stops.
					while(spotIndex < di.LaserSpots.Count)
					{
						int i;
						for(i=start;i <= iend;i++)
						{
							pt = (PointF)points[i];
							if(pt.X == dda.CenterPoint.X && pt.Y == dda.CenterPoint.Y)
							{
								di1.AddLaserSpot(dda,false);
								spotIndex++;
								if(spotIndex >= di.LaserSpots.Count)
									break;
								dda = (DrawingPrimitive) di.LaserSpots[spotIndex];
							}
						}
						if(di1.LaserSpots.Count <= 0)
						{
							spotIndex++;
							if(spotIndex >= di.LaserSpots.Count)
								break;
							dda = (DrawingPrimitive) di.LaserSpots[spotIndex];
						}
						else 
							break;
					}
				}
				catch(Exception)
				{

				}
			}
			di1.Primitive.CalcCutArea();
			this.AddDrawingItem(di1);
			return retval;
			
		}

		/// <summary>
		/// Finds the last point of the run beginning at start: the point before the next (0,0) at
		/// or after start, or the last point in the list. If start is itself (0,0), the result is
		/// start-1. Returns false only when start is past the list.
		/// </summary>
		private bool LookForSegmentEnd(ArrayList points,int start,out int iend)
		{
			bool retval=false;
			PointF pt=new PointF(0.0f,0.0f);
			iend=start;
			if (iend< points.Count)
			{
				retval=true;
				iend=points.IndexOf(pt,iend);
				if (iend==-1)
					iend = points.Count-1;
				else 	
					iend--;

			}
			return retval;
		}
		/// <summary>
		/// Skips (0,0) breaks from start and puts the first real point's index in i0; returns false
		/// if only breaks remain.
		/// </summary>
		private bool LookForSegmentStart(ArrayList points,int start,out int i0)
		{
			bool retval=false;
			int n=points.Count;
			PointF pt=new PointF(0.0f,0.0f);
			i0=start;
			while (i0<n)
			{
				if (!((PointF)points[i0]).Equals(pt))
					break ; 
				i0++;

			}
			if (i0<n)
				retval=true;
			return retval;
		}

		/// <summary>
		/// Closed means the first and last points are exactly equal; an arc counts as closed
		/// regardless of its points.
		/// </summary>
		public bool IsDrawingItemClosed(int drawingItemIndex)
		{
			if (drawingItemIndex>=NumberItems || drawingItemIndex<0)
				return false;
			if (items[drawingItemIndex]==null)
				return false;
			if (((DrawingItem)items[drawingItemIndex]).Primitive.NumberPoints<=0)
				return false;
			int boundary=((DrawingItem)items[drawingItemIndex]).Primitive.NumberPoints-1;
			if (((PointF) ((DrawingItem)items[drawingItemIndex]).Primitive.Points[0]).X==((PointF) ((DrawingItem)items[drawingItemIndex]).Primitive.Points[boundary]).X)
				if (((PointF) ((DrawingItem)items[drawingItemIndex]).Primitive.Points[0]).Y==((PointF) ((DrawingItem)items[drawingItemIndex]).Primitive.Points[boundary]).Y)
					return true;
			if (((DrawingItem)items[drawingItemIndex]).Primitive.Type==drawingPrimitiveTypes.arc)
				return true;
			return false;
		}
		/// <summary>
		/// Returns whether the two points lie within snapdist. It records thispair and the distance
		/// only when the pair is also strictly closer than minD, so among equal distances the first
		/// one checked wins.
		/// </summary>
		private bool CalcDistance(PointF point1,PointF point2,ref float minD,float snapdist,ref int snappair,int thispair )
		{
			float D;
			bool snap=false;
			// delta X and delta Y for the two end points
			float dx=point1.X-point2.X;
			float dy=point1.Y-point2.Y;
			// find D
			D=(float)Math.Sqrt((float)(dx*dx+dy*dy));
			if ((snap=(D<=snapdist)) && (D<minD))
			{
				minD=D;
				snappair=thispair;
			}
			return snap;
		}
		/// <summary>
		/// True when any point is the (0,0) marker left by erasing.
		/// </summary>
		public bool DrawingItemLineErased(DrawingItem di)
		{
			bool erasedLine=false;
			if (di == null)
				return erasedLine;
			for (int i = 0; i < di.Primitive.NumberPoints; i++)
			{
				if (((PointF) di.Primitive.Points[i]).X == 0.0)
				{
					if (((PointF) di.Primitive.Points[i]).Y == 0.0)
					{
						erasedLine = true;
						break;
					}
				}
			}
			return erasedLine;
		}
		/// <summary>
		/// The first attempt joins at the item's first point, and atNextFirst then names the free
		/// end of the result, so the second attempt can extend the other side. If the first attempt
		/// fails, atNextFirst comes back false and the second tries the last point.
		/// </summary>
		public bool SnapNearestDrawingItem(ref int drawingItemIndex,float micronsnapSize)
		{
			// first try to snap from new item's first end
			bool snapDone = false;
			bool atNextFirst;
			bool first=this.SnapNearestDrawingItem(ref drawingItemIndex, micronsnapSize, true, out atNextFirst);

			// then try to snap again at the end given by the first attempt
			bool second=this.SnapNearestDrawingItem(ref drawingItemIndex, micronsnapSize, atNextFirst, out atNextFirst);
			if(first || second)
				snapDone=true;
			return snapDone;
		}
		/// <summary>
		/// Joins an open item to the nearest open item with an end within micronsnapSize of the
		/// chosen end. The item's points are copied into the target starting from the snapping end.
		/// They are either appended after the target's tail or inserted one by one at its head;
		/// head insertion reverses them, so the snapping point ends up next to the old head. The
		/// target's bounds grow as points arrive, and one of the two items is then removed.
		/// </summary>
		public bool SnapNearestDrawingItem(ref int drawingItemIndex,float micronsnapSize,bool atNewFirst,out bool atNextFirst)
		{
			bool snapDone=false;

			atNextFirst = !atNewFirst;
			DrawingPrimitive dp0=((DrawingItem)items[drawingItemIndex]).Primitive;
			// Return if the item is empty or closed
			if(dp0.NumberPoints==0 || dp0.Points[0].Equals(dp0.Points[dp0.NumberPoints-1]))
				return false;

			int tdiIndex;
			snapPairs which;
			DrawingItem tDI=this.FindDrawingItemToSnap(drawingItemIndex,atNewFirst,micronsnapSize,out tdiIndex,out which);
			if(tDI!=null)
			{
				snapDone=true;
				DrawingPrimitive dpT=tDI.Primitive;
				int index;
				int delta;
				index=atNewFirst?0:dp0.NumberPoints-1;
				delta=atNewFirst?1:-1;
				PointF nPt;
				bool atTail=(which==snapPairs.tail2head || which==snapPairs.tail2tail);
				// After appending at the tail, the far end of the merged outline is its last
				// point, so the next attempt should use the last point; after inserting at the
				// head, it should use the first.
				atNextFirst=!atTail;
				for(int j=0;j<dp0.NumberPoints;j++)
				{
					nPt=new PointF(((PointF)dp0.Points[index]).X,((PointF)dp0.Points[index]).Y);
					dpT.NumberPoints++;
					if (atTail)
						dpT.Points.Add(nPt);
					else
						dpT.Points.Insert(0,nPt);
					if (nPt.X<dpT.StartBoundary.X)
						dpT.StartBoundary.X=nPt.X;
					else if (nPt.X>dpT.EndBoundary.X)
						dpT.EndBoundary.X=nPt.X;
					if (nPt.Y<dpT.StartBoundary.Y)
						dpT.StartBoundary.Y=nPt.Y;
					else if (nPt.Y>dpT.EndBoundary.Y)
						dpT.EndBoundary.Y=nPt.Y;
					index+=delta;
				}
				// The two items have been combined.
				// Now we remove one of them!
				if(tDI.ID > ((DrawingItem)items[drawingItemIndex]).ID)
				{
					// keep the item with the lower ID
					// and the new one as returned index
					tDI.ID=((DrawingItem)items[drawingItemIndex]).ID;
					this.items[drawingItemIndex]=(DrawingItem)items[tdiIndex];
					this.RemoveDrawingItem(tdiIndex);
				}
				else 
				{
					// keep the your old one
					// and the one with higher ID as the returned index
					this.RemoveDrawingItem(drawingItemIndex);
					drawingItemIndex=tdiIndex;
				}
			}
			return snapDone;
		}


		/// <summary>
		/// Scans every other item that is open, non-empty and not a lasercutmanager, and keeps the
		/// one whose end lies closest to the chosen end within micronsnapSize; tdist starts at
		/// micronsnapSize+1, so the first candidate always wins. In sp the first word names the
		/// target's end and the second the new item's end. Returns null, leaving tdiIndex at
		/// newItemIndex, when nothing is close enough.
		/// </summary>
		public DrawingItem FindDrawingItemToSnap(int newItemIndex, bool atNewFirst,float micronsnapSize, out int tdiIndex, out snapPairs sp)
		{
			// find the best candidate to combine
			// with examined DrawingItem

			bool found = false;
			bool atHead = false;
			tdiIndex=newItemIndex;
			sp=snapPairs.head2tail;
			if (newItemIndex >=0  && newItemIndex <items.Count && items[newItemIndex] != null)
			{
				float tdist=micronsnapSize+1;
				float dist = 0.0f;
				int foundPoint = -1;
				DrawingPrimitive dpT;
				DrawingPrimitive dpChanged=((DrawingItem)items[newItemIndex]).Primitive;
				PointF rgnP=(PointF)(atNewFirst?dpChanged.Points[0]:dpChanged.Points[dpChanged.NumberPoints-1]);
				for (int i = 0; i < NumberItems; i++)
				{
					if (items[i] != null && i!=newItemIndex)
					{
						dpT=((DrawingItem)items[i]).Primitive;
						if(dpT.Type==drawingPrimitiveTypes.lasercutmanager)
							continue;
						//                  skip empty and closed figures
						if(dpT.NumberPoints==0 || dpT.Points[0].Equals(dpT.Points[dpT.NumberPoints-1]))
							continue;
						if (this.FindSnappingPoints((PointF)dpT.Points[0],(PointF)dpT.Points[dpT.NumberPoints-1],rgnP,micronsnapSize,out dist,out atHead))
						{
							found=true;
							if(dist<tdist)
							{
								tdist=dist;
								foundPoint=i;
								if(atNewFirst)
									sp=atHead?snapPairs.head2head:snapPairs.tail2head;
								else
									sp=atHead?snapPairs.head2tail:snapPairs.tail2tail;
							}
						}
					}
					
				}
				if (found)
				{
					tdiIndex=foundPoint;
					return (DrawingItem)items[foundPoint];
				}
				return null;
			}
			else 
				return null;
		}
		/// <summary>
		/// Checks the target's head first, then its tail, against nPt; the tail wins only if
		/// strictly closer, so a tie goes to the head. Snap 10 with the head 4 away and the tail 6
		/// away gives atHead true and sDist 4.
		/// </summary>
		private bool FindSnappingPoints(PointF tPt0,PointF tPtN,PointF nPt,float microndist,out float sDist, out bool atHead)
		{
			sDist=0;
			atHead=false;
			bool stat=false;
			int i=-1;
			float minD = microndist+1;
			this.CalcDistance(tPt0,nPt,ref minD,microndist,ref i,0);
			this.CalcDistance(tPtN,nPt,ref minD,microndist,ref i,1);
			if (i>-1)
			{
				stat=true;
				sDist=minD;
				if (i==0)
					atHead=true;
			}
			return stat;
		}

		// This function returns a list of DrawItemInfo for every DrawingItem in the capture group
		public int GetDrawingItemsInfo(out ArrayList itmInfo)
		{
			// Returns items.Count, which includes null slots even though they get no entry. An
			// empty group returns 0 and a null list, not an empty one.
			int nitems = this.items.Count;
			if (nitems==0)
			{
				itmInfo=null;
				return 0;
			}

			itmInfo = new ArrayList();

			for (int i=0;i<nitems;i++)
			{
				if (items[i] != null)
				{
					DrawItemInfo info = new DrawItemInfo();
					info.ID=((DrawingItem)items[i]).ID;
					info.TotalPoints=((DrawingItem)items[i]).Primitive.Points.Count;
					info.TotalLaserSpots=((DrawingItem)items[i]).LaserSpots.Count;
					info.CutArea=((DrawingItem)items[i]).CutArea;
					info.CaptureArea=((DrawingItem)items[i]).CaptureArea;
					info.ItemType = ((DrawingItem)items[i]).Primitive.Type;
					// Status text is Cut, Captured, CutCaptured or empty, depending on which
					// statuses differ from unknown.
					string stat="";
					if (((DrawingItem)items[i]).CutStatus != CommonTypesParms.drawingItemStatus.unknown)
						stat="Cut";
					if (((DrawingItem)items[i]).CaptureStatus != CommonTypesParms.drawingItemStatus.unknown)
						stat+="Captured";
					info.Status=stat;
					itmInfo.Add(info);
				}
			}
			return nitems;
		}
		#endregion

	}

}
