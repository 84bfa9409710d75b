/*
 * Manages a fixed array of capture groups and routes drawing, laser-spot, cutting and capturing
 * requests either to the group at ActiveCaptureGroupIndex or to a group index the caller passes.
 * Initialize creates four user groups (IDs 0–3) plus an AutoScanXT group at index 4, then loads
 * cut/capture settings, group attributes and software parameters through file names obtained from
 * the fileManager, so files must be assigned first. Loops bounded by NumCaptureGroups cover only
 * groups 0–3, so the AutoScanXT group is never written to or read from the binary files.
 * UserLogoff saves and empties the groups, and UserLogin re-resolves per-user file names and
 * reloads settings. The diStatusTransfer flag links SetCutCapturedStatus1Group to the status pass
 * in SetCutCapturedStatusAllGrpsItems.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Xml.Serialization;
using FileManager;
using CommonTypesParms;
using DrawingItems;

namespace CaptureGroupManager
{
	/// <summary>
	/// Summary description for CaptureGroupManager.
	/// </summary>
	[Serializable]
	public class captureGroupManager
	{
		/// <summary>
		/// Set to true by SetCutCapturedStatus1Group; while false, SetCutCapturedStatusAllGrpsItems
		/// returns at once, and a non-move pass of that method clears it again.
		/// </summary>
		private bool  diStatusTransfer = false;

		/// <summary>
		/// Number of user capture groups. Most loops and the "&gt; 3" index checks use it, so the
		/// AutoScanXT group at index 4 is outside their range.
		/// </summary>
		public const int NumCaptureGroups = 4;
		/// <summary>
		/// Count of slots filled by AddCaptureGroup, which also makes it the index of the next free
		/// slot. After Initialize it is 5, so bounds checks against it accept index 4, while checks
		/// written as "&gt; 3" reject it.
		/// </summary>
		private	int		numberCaptureGroups = 0;
    		private Color   fillColorPrimitive = Color.Red;

		/// <summary>
		/// Default file names are replaced by fileManager lookups in Initialize and UserLogin
		/// before any read or write.
		/// </summary>
		private string		drawingitemsfilename = "drawingitems.bin";
		private	string		cgafilename = "capturegroupattributes.bin";
		private string		cutncapturefilename = "cutncapture.bin";

		/// <summary>
		/// Holds NumCaptureGroups*2+2 = 10 slots; AddCaptureGroup fills them in order, and
		/// Initialize uses slots 0 to 4.
		/// </summary>
		private CaptureGroup[] captureGroups = new CaptureGroup[NumCaptureGroups*2+2];
		/// <summary>
		/// Scratch list handed as the out target to per-item point queries in the collection loops;
		/// each item's points are copied into the caller's list and this list is then cleared. It
		/// starts null.
		/// </summary>
		private ArrayList		points = null;

		public FileManager.fileManager files = null;

		/// <summary>
		/// Read only by the lcmCutMode.Group branches, which return points only for the group whose
		/// index equals this value.
		/// </summary>
		public	int		selectedGroupIndex = 0;
		public	bool	isEnhLaser = false;

		/// <summary>
		/// An array index, not a group ID. SetActiveCaptureGroup finds the slot whose ID matches
		/// and stores that slot's index here.
		/// </summary>
		public	int		ActiveCaptureGroupIndex = 0;
		/// <summary>
		/// CaptureItemsInGroup and CutItemsInGroup treat any group number at or above this value as
		/// a request for every user group.
		/// </summary>
		public	int		AllCaptureGroups = NumCaptureGroups;
		/// <summary>
		/// Chosen by the constructor, then replaced by deserialized settings or updated from the
		/// instrument XML. Its spot radius, power and duration feed every laser-spot call.
		/// </summary>
		public	CutCaptureSettings cutCaptureSettings = null;
		/// <summary>
		/// Loaded from the software parameters XML in Initialize; each new drawing item gets this
		/// value times the caller's scale factor as its filter distance.
		/// </summary>
		public	int		pixelFilterMinimum = 0;
		public	Color	lineColorLaserSpot = Color.Red;
		public	Color	fillColorLaserSpot = Color.Red;
		public	Color	lineColorPrimitive = Color.Red;
		public	bool	laserSpotIndividual = true;

		/// <summary>
		/// When false, the methods that add or fill laser spots return true without changing
		/// anything.
		/// </summary>
		private bool	_CapsEnabled = true;
		/// <summary>
		/// Set to 4 in Initialize when the groups are created; AddAutoScanDrawingItem always adds
		/// to the slot at this index.
		/// </summary>
		private int		_AutoScanCaptureGroupIndex = 0;

		protected	Color			_SelectionColor = Color.Aqua;
		protected	Color			_HighlightColor = Color.White;
		protected	Color			_CaptureColor = Color.Violet;
		protected	Color			_CutColor = Color.Blue;	

		/// <summary>
		/// Both sizes are cast to int and used as pixel distances by ClosePrimitive,
		/// SnapNearestDrawingItem and the eraser.
		/// </summary>
		protected	pixelSizes		_SnapToEndSize = pixelSizes.medium;
		protected	pixelSizes		_EraserSize = pixelSizes.medium;


		/// <summary>
		/// The flag picks the settings subclass here, and later it picks which settings file name
		/// to use and how the settings are cast when saved.
		/// </summary>
		public captureGroupManager(bool enhLaser)
		{
			if(enhLaser)
			{
				this.isEnhLaser = enhLaser;
				this.cutCaptureSettings = new EnhCutCaptureSettings();
			}
			else
				this.cutCaptureSettings = new CutCaptureSettings();
		}

		/// <summary>
		/// Maps indexes 0–3 to the letters A–D; every other value, including the AutoScanXT index
		/// 4, gives "?".
		/// </summary>
		public static string CaptureGroupName(int index)
		{
			switch(index)
			{
				case 0: return "A";
				case 1: return "B";
				case 2: return "C";
				case 3: return "D";
				default:   return "?";
			}
		}

		[BrowsableAttribute(false)]
		public bool CapsEnabled
		{
			get
			{
				return this._CapsEnabled;
			}
			set
			{
				this._CapsEnabled = value;
			}
		}

		/// <summary>
		/// Read-only; only Initialize assigns the backing field, and only when it creates the
		/// groups.
		/// </summary>
		[BrowsableAttribute(false),
		 DescriptionAttribute("The capture group index for autoscan items"),
		 CategoryAttribute("Attributes")]
		public int AutoScanCaptureGroupIndex
		{
			get
			{
				return this._AutoScanCaptureGroupIndex;
			}
		}

		[DescriptionAttribute("The color used to select drawing items"),
		 CategoryAttribute("Attributes")]
		public Color SelectionColor
		{
			get
			{
				return this._SelectionColor;
			}
			set
			{
				this._SelectionColor = value;
			}
		}

		[DescriptionAttribute("The color used to highlight drawing items in the drawing list"),
		 CategoryAttribute("Attributes")]
		public Color HighlightColor
		{
			get
			{
				return this._HighlightColor;
			}
			set
			{
				this._HighlightColor = value;
			}
		}

		[DescriptionAttribute("The color drawing items are drawn in after they are captured"),
		 CategoryAttribute("Attributes")]
		public Color CaptureColor
		{
			get
			{
				return this._CaptureColor;
			}
			set
			{
				this._CaptureColor = value;
			}
		}

		[DescriptionAttribute("The color drawing items are drawn in after they are cut"),
		 CategoryAttribute("Attributes")]
		public Color CutColor
		{
			get
			{
				return this._CutColor;
			}
			set
			{
				this._CutColor = value;
			}
		}

		/// <summary>
		/// ClosePrimitive passes the enum's int value unchanged, while SnapNearestDrawingItem
		/// multiplies it by a microns-per-pixel factor.
		/// </summary>
		[DescriptionAttribute("The distance in pixels used in either closing a drawing item or leaving it open"),
		 CategoryAttribute("Attributes")]
		public pixelSizes SnapToEndSize
		{
			get
			{
				return this._SnapToEndSize;
			}
			set
			{
				this._SnapToEndSize = value;
			}
		}

		[DescriptionAttribute("The size of the eraser in pixels used when erasing objects"),
		 CategoryAttribute("Attributes")]
		public pixelSizes EraserSize
		{
			get
			{
				return this._EraserSize;
			}
			set
			{
				this._EraserSize = value;
			}
		}

		//********************************************************
		// Function : Initialize
		// Description :  Initialize the objects in the class
		//********************************************************
		public bool Initialize(out string errormsg)
		{
			// Order matters: file names first, then the cut/capture settings, then the groups,
			// then the default colors, then the saved attributes that may override those colors.
			// files must be non-null. The method returns true or throws; errormsg is always left
			// empty.
			bool ok = true;

    		drawingitemsfilename = this.files.GetFilename(BinaryFile.DrawingItems, false);
    		cgafilename = this.files.GetFilename(BinaryFile.CaptureGroupAttributes, false);

			if(isEnhLaser)
				cutncapturefilename = this.files.GetFilename(BinaryFile.EnhCutCaptureSettings, false);
			else
				cutncapturefilename = this.files.GetFilename(BinaryFile.CutCaptureSettings, false);

			// Reads only file names and cutCaptureSettings, so it can run before any capture group
			// exists.
			DeserializeCutnCaptureSettings();

			errormsg = "";
			// Groups are created only when slot 0 is empty, so a repeated Initialize call does not
			// append a second set. Because AddCaptureGroup appends at numberCaptureGroups, IDs 0–4
			// land at indexes 0–4 and each ID equals its index.
			if(captureGroups[0] == null)
			{
				AddCaptureGroup(0, "Capture group A", "Default capture group");
				AddCaptureGroup(1, "Capture group B", "Default capture group");
				AddCaptureGroup(2, "Capture group C", "Default capture group");
				AddCaptureGroup(3, "Capture group D", "Default capture group");
				this._AutoScanCaptureGroupIndex = 4;
				AddCaptureGroup(this._AutoScanCaptureGroupIndex, "AutoScanXT Items", "AutoScanXT Items");
			}

			// Looks up ID 0, which the creation order above places at index 0.
			SetActiveCaptureGroup(0);
			// Default primitive colors per group. DeserializeCaptureGroupAttributes runs
			// afterwards, so saved colors, when present, replace these.
			captureGroups[0].lineColorPrimitive = Color.Red;
			captureGroups[1].lineColorPrimitive = Color.Green;
			captureGroups[2].lineColorPrimitive = Color.Blue;
			captureGroups[3].lineColorPrimitive = Color.Yellow;

			DeserializeCaptureGroupAttributes();


			// FileMode.Open throws if the file is missing, and that exception escapes before the
			// try block. Errors during deserialization close the stream and are rethrown to the
			// caller.
			string xmlfilename = this.files.GetXMLFilename(XMLFile.SoftParms, false);
			FileStream fsparms = new FileStream(xmlfilename, FileMode.Open);
			SoftwareParameters swparams;
			try
			{
				XmlSerializer s = new XmlSerializer(typeof(FileManager.SoftwareParameters));
				swparams = (SoftwareParameters)s.Deserialize(fsparms);
				fsparms.Close();
			}
			catch(Exception e)
			{
				fsparms.Close();
				throw e;
			}

			this.pixelFilterMinimum = swparams.pixelDistanceMinimumFilter;;

			return ok;
		}

		//********************************************************
		// Function : Shutdown
		// Description :  Saves the current data to a file
		//********************************************************
    	public bool Shutdown(out string errormsg)
    	{
    		// Returns false without saving anything when the groups were never created; otherwise
    		// it always returns true.
    		bool ok = true;
			errormsg = "";

    		if(captureGroups[0] == null)
    			return false;

			// save any captures items to xml
			for(int i = 0;i < NumCaptureGroups;i++)
			{
    			// Only groups 0–3 that hold items get an XML file, named by index, for example
    			// "CaptureGroupInfo2.xml" for group C.
    			if(captureGroups[i].NumberItems > 0 && this.files != null)
    				this.files.Write(captureGroups[i], typeof(CaptureGroup),"CaptureGroupInfo" + i.ToString() + ".xml");
			}


    		// These three binary writes replace the current files, so their contents reflect the
    		// groups as they are at shutdown.
    		SerializeDrawingItems (drawingitemsfilename);
    		SerializeCutnCaptureSettings();
    		SerializeCaptureGroupAttributes();

    		return ok;
    	}		

		//********************************************************
		// Function : UserLogin
		// Description : Call this function after ever logout an before
		// login for a new user
		//********************************************************
		public bool UserLogin()
		{
			// Re-resolves the three binary file names for the user now logged in and reloads
			// settings and attributes. Drawing items are not loaded and groups are not recreated,
			// so Initialize must have run earlier. Always returns true.
			bool ok = true;

			// redetermine the files for serialization
    		drawingitemsfilename = files.GetFilename(BinaryFile.DrawingItems, false);
    		cgafilename = files.GetFilename(BinaryFile.CaptureGroupAttributes, false);
			if(isEnhLaser)
				cutncapturefilename = this.files.GetFilename(BinaryFile.EnhCutCaptureSettings, false);
			else
				cutncapturefilename = this.files.GetFilename(BinaryFile.CutCaptureSettings, false);

			DeserializeCutnCaptureSettings();
    		DeserializeCaptureGroupAttributes();

			// The result is ignored; if no group has ID 0 the previous active index stays.
			SetActiveCaptureGroup(0);
		
			return ok;
		}
		//********************************************************
		// Function : UserLogoff
		// Description : Call this function before logging off
		//********************************************************
		public bool UserLogoff()
		{
			// Saving comes before RemoveAllDrawingItems. With the steps reversed, the
			// drawing-items file would be written with zero items per group. Always returns true.
			bool ok = true;

			// save any captures items to xml
			for(int i = 0;i < NumCaptureGroups;i++)
			{
    			if(captureGroups[i].NumberItems > 0 && this.files != null)
    				this.files.Write(captureGroups[i], typeof(CaptureGroup),"CaptureGroupInfo" + i.ToString() + ".xml");
			}

			// serialize and remove all the drawing items
    		SerializeDrawingItems (drawingitemsfilename);	
			SerializeCutnCaptureSettings();
    		SerializeCaptureGroupAttributes();

			// Clears groups 0–3 and recomputes their area totals so the totals match the now-empty
			// groups.
			for(int i = 0;i < NumCaptureGroups;i++)
			{
				captureGroups[i].RemoveAllDrawingItems();
				captureGroups[i].CalcCaptureAreaTotal();
				captureGroups[i].CalcCutAreaTotal();
			}

			return ok;
		}

	//********************************************************
	// Function : SerializeDrawingItems
	// Description :  Saves the current drawing items to a file
	//********************************************************
    public void SerializeDrawingItems (string itemsfilename)
    {
    	// Existing file is deleted and recreated. Layout per group 0–3: primitive line color,
    	// laser-spot line color, item count, then the items. Both DeserializeDrawingItems
    	// overloads read in exactly this order.
    	if(System.IO.File.Exists(itemsfilename))
    		System.IO.File.Delete(itemsfilename);

    	FileStream fs = new FileStream(itemsfilename, FileMode.Create);
    	BinaryFormatter formatter = new BinaryFormatter();

		try
		{
			// serialize the number of items, the color and the items themselves
			DrawingItem di;
			for(int i = 0;i < NumCaptureGroups;i++)
			{
				// Colors are stored here as well as in the attributes file, so loading drawing
				// items also restores each group's two line colors.
				formatter.Serialize(fs, captureGroups[i].lineColorPrimitive);
				formatter.Serialize(fs, captureGroups[i].lineColorLaserSpot);
				formatter.Serialize(fs, captureGroups[i].NumberItems);
				for(int j = 0;j < captureGroups[i].NumberItems;j++)
				{
					di = captureGroups[i].GetDrawingItem(j);
					if(di != null)
					{
						formatter.Serialize(fs, di);
					}
				}
			}
		}
		catch (SerializationException ex)
		{
			throw ex;
		} 
		finally
		{
			fs.Close();
		}
	}


	//********************************************************
	// Function : SerializeCaptureGroupAttributes
	// Description :  Saves the current capture group attributes to a file
	//********************************************************
    public void SerializeCaptureGroupAttributes()
    {
    	// Layout per group 0–3: primitive line color, laser-spot line color, then the
    	// fillIRLaserSpot yes/no value. DeserializeCaptureGroupAttributes reads the same three
    	// values in the same order.
    	if(System.IO.File.Exists(cgafilename))
    		System.IO.File.Delete(cgafilename);

    	FileStream fs = new FileStream(cgafilename, FileMode.Create);
    	BinaryFormatter formatter = new BinaryFormatter();

		try
		{
			for(int i = 0;i < NumCaptureGroups;i++)
			{
				formatter.Serialize(fs, captureGroups[i].lineColorPrimitive);
				formatter.Serialize(fs, captureGroups[i].lineColorLaserSpot);
				formatter.Serialize(fs, captureGroups[i].fillIRLaserSpot);
			}
		}
		catch (SerializationException ex)
		{
			throw ex;
		} 
		finally
		{
			fs.Close();
		}
	}

	//********************************************************
	// Function : SerializeCutnCaptureSettings
	// Description :  Saves the cut and capture settings to a file
	//********************************************************
	private void SerializeCutnCaptureSettings()
	{
		// Writes the current cutCaptureSettings object as a single graph. BinaryFormatter records
		// the object's runtime type, so the reader's cast to CutCaptureSettings also accepts the
		// EnhCutCaptureSettings subclass.
		if(System.IO.File.Exists(cutncapturefilename))
			System.IO.File.Delete(cutncapturefilename);

		FileStream fs = new FileStream(cutncapturefilename, FileMode.Create);
		BinaryFormatter formatter = new BinaryFormatter();

		try
		{
			if(this.isEnhLaser)
				formatter.Serialize(fs, (EnhCutCaptureSettings)this.cutCaptureSettings);
			else
				formatter.Serialize(fs, this.cutCaptureSettings);
		}
		catch (SerializationException ex)
		{
			throw ex;
		} 
		finally
		{
			fs.Close();
		}
	}

	//********************************************************
	// Function : DeserializeDrawingItems
	// Description :  Loads the drawing items from a file
	//********************************************************
    public void DeserializeDrawingItems ()
    {
		// Tries the resolved per-user file first, then the name fileManager returns when its
		// second argument is true. It returns quietly when neither exists.
		string filename = this.drawingitemsfilename;
		if(!System.IO.File.Exists(drawingitemsfilename))
		{
			filename = this.files.GetFilename(BinaryFile.DrawingItems, true);
			if(!System.IO.File.Exists(filename))
				return;
		}

    	FileStream fs = new FileStream(filename, FileMode.Open);
    	BinaryFormatter formatter = new BinaryFormatter();
    	try
    	{
			// Loaded items are appended to whatever the groups already hold; the groups are not
			// cleared first.
			if(this.points != null)
				this.points.Clear();


			// deserialize the color and num ber of items
			DrawingItem di = null;
			int i;
			// Reads groups 0–3 in the order SerializeDrawingItems wrote them. A stream that ends
			// early or holds another type throws, and groups read before the failure keep what
			// they received.
			for(i = 0;i < NumCaptureGroups;i++)
			{
				captureGroups[i].lineColorPrimitive = (Color)formatter.Deserialize(fs);
				captureGroups[i].lineColorLaserSpot = (Color)formatter.Deserialize(fs);
				int num_items = (int)formatter.Deserialize(fs);
				for(int j = 0;j < num_items;j++)
				{
					di = (DrawingItem)formatter.Deserialize(fs);
					captureGroups[i].AddDrawingItem(di);
				}
			}
    	}
		catch(Exception e)
		{
			// Errors are shown to the user and swallowed, so callers cannot tell a failed load
			// from a successful one.
			string str = "Error opening markup file [{0}].\nError description: {1}";
			MessageBox.Show(String.Format(str, filename, e.Message));
		}


    	finally
    	{
    		fs.Close();
    	}
    }


	//********************************************************
	// Function : DeserializeDrawingItems
	// Description :  Loads the drawing items from a file
	//********************************************************
	public void DeserializeDrawingItems (string itemsfilename)
	{
		// Loads items from a caller-chosen file and returns quietly if it does not exist. The
		// binder set below lets a SerializationBinder decide which type each stored type name
		// resolves to.
		if(!System.IO.File.Exists(itemsfilename))
			return;

		FileStream fs = new FileStream(itemsfilename, FileMode.Open);
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new DrawingItemsBinder();
		try
		{
			// deserialize the color and num ber of items
			for(int i = 0;i < NumCaptureGroups;i++)
			{
				captureGroups[i].lineColorPrimitive = (Color)formatter.Deserialize(fs);
				captureGroups[i].lineColorLaserSpot = (Color)formatter.Deserialize(fs);
				int num_items = (int)formatter.Deserialize(fs);
				for(int j = 0;j < num_items;j++)
				{
					DrawingItem di = (DrawingItem)formatter.Deserialize(fs);
					// All three statuses are reset so items loaded from this file start as newly
					// created, with no cut or capture state carried over.
					di.Status = drawingItemStatus.JustCreated;
					di.CutStatus = drawingItemStatus.JustCreated;
					di.CaptureStatus = drawingItemStatus.JustCreated;
					captureGroups[i].AddDrawingItem(di);
				}
			}
		}
		catch(Exception e)
		{
			string str = "Error opening markup file [{0}].\nError description: {1}";
			MessageBox.Show(String.Format(str, itemsfilename, e.Message));
		}


		finally
		{
			fs.Close();
		}
	}


	//********************************************************
	// Function : DeserializeCaptureGroupAttributes
	// Description :  Loads the capture group attributes from a file
	//********************************************************
    public void DeserializeCaptureGroupAttributes ()
    {
		// Same fallback lookup as DeserializeDrawingItems. Any read error is swallowed, leaving
		// the groups read so far updated and the rest unchanged.
		string filename = this.cgafilename;
		if(!System.IO.File.Exists(cgafilename))
		{
			filename = this.files.GetFilename(BinaryFile.CaptureGroupAttributes, true);
			if(!System.IO.File.Exists(filename))
				return;
		}

		FileStream fs = new FileStream(filename, FileMode.Open);
    	BinaryFormatter formatter = new BinaryFormatter();
    	try
    	{
    		// deserialize the color and num ber of items
    		for(int i = 0;i < NumCaptureGroups;i++)
    		{
    			captureGroups[i].lineColorPrimitive = (Color)formatter.Deserialize(fs);
    			captureGroups[i].lineColorLaserSpot = (Color)formatter.Deserialize(fs);
    			captureGroups[i].fillIRLaserSpot = (yesnoType)formatter.Deserialize(fs);
			}
    	}
    	catch{}

    	finally
    	{
			fs.Close();
    	}
    }

	//********************************************************
	// Function : DeserializeCutnCaptureSettings
	// Description :  Loads the cut and capture settings file
	//********************************************************
	private void DeserializeCutnCaptureSettings()
	{
		// Loads settings from the resolved per-user file, or from the fallback name when that file
		// is missing. If no file exists or deserialization throws, status stays false and the
		// instrument XML supplies the spot values instead.
		bool status = false;

		string filename = this.cutncapturefilename;
		if(!System.IO.File.Exists(cutncapturefilename))
		{
			if(this.isEnhLaser)
				filename= this.files.GetFilename(BinaryFile.EnhCutCaptureSettings, true);
			else
				filename= this.files.GetFilename(BinaryFile.CutCaptureSettings, true);

		}

		if(System.IO.File.Exists(filename))
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(filename, FileMode.Open);
				BinaryFormatter formatter = new BinaryFormatter();
				// On failure this assignment never happens, so cutCaptureSettings keeps the object
				// the constructor or an earlier load left in place.
				this.cutCaptureSettings = (CutCaptureSettings)formatter.Deserialize(fs);
				status = true;
			}
			catch{}

			finally
			{
				if(fs != null)
					fs.Close();
			}
		}

		if(!status)
			status = this.ReadInstrumentSettingsFromXML();
	}

	public bool ReadInstrumentSettingsFromXML()
	{
		// Copies each default spot size from the instrument XML into cutCaptureSettings. Setting
		// is assigned the loop index cast to IRLaserSettings before the radius, bias, duration and
		// power of entry i are assigned. Any exception returns false, leaving entries already
		// applied in place.
		bool status = true;
		try
		{
			string xmlfilename = this.files.GetXMLFilename(XMLFile.InstrumentSet, false);
			FileManager.InstrumentSettings instrumentSettings = new InstrumentSettings(xmlfilename);
			for(int i = 0;i < instrumentSettings.Values.DefaultSpotSizes.Length;i++)
			{
				this.cutCaptureSettings.Setting = (IRLaserSettings)i; 
				this.cutCaptureSettings.SpotRadius = instrumentSettings.Values.DefaultSpotSizes[i].Radius;
				this.cutCaptureSettings.IRBias = instrumentSettings.Values.DefaultSpotSizes[i].Bias;
				this.cutCaptureSettings.IRDuration = instrumentSettings.Values.DefaultSpotSizes[i].Duration;
				this.cutCaptureSettings.IRPower = instrumentSettings.Values.DefaultSpotSizes[i].Power;
			}
		}
		catch{status = false;}
	
		return status;
	}


	//********************************************************
	// Function : SetActiveCaptureGroup
	// Description :  sets the current capture group index
	//********************************************************
	public bool SetActiveCaptureGroup(int id)
	{
		// Matches by ID, not by slot. On success the active index becomes the matching slot;
		// otherwise the previous index stays and the method returns false.
		bool ok = false;

		for(int i = 0;i < this.numberCaptureGroups;i++)
		{
			if(captureGroups[i].ID == id)
			{
				this.ActiveCaptureGroupIndex = i;
				ok = true;
				break;
			}
		}

		return ok;
	}

	public int GetActiveCaptureGroup()
	{
		return this.ActiveCaptureGroupIndex;
	}

	//********************************************************
	// Function : AddCaptureGroup
	// Description :  adds a capture group with the specified id
	//********************************************************
	public bool AddCaptureGroup(int id, string name, string annotation)
	{
		// Appends the new group at slot numberCaptureGroups and then increments the count. IDs are
		// not checked for uniqueness, and the method always returns true. The array has 10 slots,
		// so an eleventh call throws IndexOutOfRangeException.
		bool ok = true;

		CaptureGroup captureact = new CaptureGroup();
		captureact.ID = id;
		captureact.Name = name;
		captureact.Annotation = annotation;

		captureGroups[this.numberCaptureGroups] = new CaptureGroup();
		captureGroups.SetValue(captureact, this.numberCaptureGroups++);

		return ok;
	}



	//********************************************************
	// Function : RemoveCaptureGroup
	// Description :  Removes the capture group with the specified id
	//********************************************************
	public bool RemoveCaptureGroup(int id)
	{
		// Sets the matching slot to null and decrements the count without shifting later groups.
		// Example: removing ID 1 from five groups leaves slot 1 null, count 4, and the group that
		// was at slot 4 still at slot 4.
		bool ok = false;

		for(int i = 0;i < this.numberCaptureGroups;i++)
		{
			if(captureGroups[i].ID == id)
			{
				Array.Clear(captureGroups, i, 1);
				this.numberCaptureGroups--;
				ok = true;
				break;
			}
		}

		return ok;
	}

	public bool AddAutoScanDrawingItem(DrawingItem di, out int itemIndex, out string errorstr)
	{
		// Always targets the AutoScanXT slot, whatever the active group is. Exceptions become a
		// false result plus their message, and itemIndex stays 0.
		bool ok = true;
		itemIndex = 0;
		errorstr = "";
		try
		{
			itemIndex = this.captureGroups[this._AutoScanCaptureGroupIndex].AddDrawingItem(di);
		}
		catch(Exception exp)
		{
			errorstr = exp.Message;
			ok = false;
		}

		return ok;
	}

	//********************************************************
	// Function : AddDrawingItem
	// Description :  Adds a drawing itemto the current capture group
	//********************************************************
	public int AddDrawingItem(drawingPrimitiveTypes type, PointF pStart, PointF pEnd, float scalefactor, bool LcmOnly)
	{
		// The item takes the active group's primitive color for both line and fill, and that
		// group's laser-spot colors. Its filter distance is pixelFilterMinimum times scalefactor,
		// for example 4 × 0.5 = 2.0.
		int	itemIndex = 0;
		// use the correct color values
		// default the line colors and fill colors, so its not set to null

        if (captureGroups[ActiveCaptureGroupIndex] == null)
		{
			throw new Exception("Capture group has not been created");
		}

		DrawingItem di;
		try
		{
			di = new DrawingItem(type,
								pStart, pEnd,
								captureGroups[ActiveCaptureGroupIndex].lineColorPrimitive,
								captureGroups[ActiveCaptureGroupIndex].lineColorPrimitive,
								captureGroups[ActiveCaptureGroupIndex].lineColorLaserSpot,
								captureGroups[ActiveCaptureGroupIndex].fillColorLaserSpot,
								this.pixelFilterMinimum * scalefactor);

			di.LCMOnlyItem = LcmOnly;
		}
		catch(Exception e)
		{
			throw e;
		}
		itemIndex = captureGroups[ActiveCaptureGroupIndex].AddDrawingItem(di);
		// Passes the new item's index so the status pass skips it; the pass does nothing unless a
		// status change is pending.
		this.SetCutCapturedStatusAllGrpsItems(itemIndex, false);
		return itemIndex;
	}

	public bool AddDrawingItem(drawingPrimitiveTypes type,
								float scalefactor, bool LcmOnly, bool CheckDup,
								PointF pTop, PointF pEnd,
								ArrayList uvPoints, ArrayList lcmSpots)
	{
		// Returns false for an empty point list, a missing active group, or, when CheckDup is set,
		// an item the group already considers a duplicate. Exceptions are rethrown.
		if(uvPoints.Count == 0)
			return false;

        if (captureGroups[ActiveCaptureGroupIndex] == null)
		{
			return false;
		}

		if(CheckDup && captureGroups[ActiveCaptureGroupIndex].FindDuplicateDrawingItem(uvPoints, lcmSpots))
			return false;

		try
		{
			// The first point is both start and end when the item is constructed; points 1..n-1
			// are appended below. Example: three points give one constructor point and two
			// AddPoint calls.
			PointF	p = (PointF)uvPoints[0];

			DrawingItem di = new DrawingItem(type,
				p, p,
				captureGroups[ActiveCaptureGroupIndex].lineColorPrimitive,
				captureGroups[ActiveCaptureGroupIndex].lineColorPrimitive,
				captureGroups[ActiveCaptureGroupIndex].lineColorLaserSpot,
				captureGroups[ActiveCaptureGroupIndex].fillColorLaserSpot,
				this.pixelFilterMinimum * scalefactor);

			di.LCMOnlyItem = LcmOnly;
			int i;
			for(i = 1;i < uvPoints.Count;i++)
			{
				p = (PointF)uvPoints[i];
				di.Primitive.AddPoint(p);
			}

			di.Primitive.StartBoundary = pTop;
			di.Primitive.EndBoundary = pEnd;
			// Each LCM spot gets the current IRSpotRadius as both inner and outer radius, plus the
			// current power, duration and UV power scale.
			float spotSize = (float)cutCaptureSettings.IRSpotRadius;
			for(i = 0;i < lcmSpots.Count;i++)
			{
				p = (PointF)lcmSpots[i];
				di.AddLaserSpot(p.X, p.Y, spotSize, spotSize, 
					captureGroups[ActiveCaptureGroupIndex].lineColorLaserSpot,
				captureGroups[ActiveCaptureGroupIndex].fillColorLaserSpot,
					this.cutCaptureSettings.IRPower,
					this.cutCaptureSettings.IRDuration,
					this.cutCaptureSettings.FirmwareUVPowerScale,
					false);
			}


			// Item areas are computed before the item is added, so the group totals computed
			// afterwards include it.
			di.CalcCaptureArea();
			di.Primitive.CalcCutArea();
			int itemIndex = captureGroups[ActiveCaptureGroupIndex].AddDrawingItem(di);
			this.SetCutCapturedStatusAllGrpsItems(itemIndex, false);
			captureGroups[ActiveCaptureGroupIndex].CalcCaptureAreaTotal();
			captureGroups[ActiveCaptureGroupIndex].CalcCutAreaTotal();
		}
		catch(Exception e)
		{
			throw e;
		}
		return true;
    }

	//********************************************************
	// Function : AddDrawingPoint
	// Description :  Adds a drawing point to a drawing item
	//********************************************************
	public bool AddDrawingPoint(int drawingItemIndex, PointF p)
	{
		// Adds to an item of the active group; returns false when GetDrawingItem yields null for
		// the index.
		bool ok = false;
		DrawingItem di = null;
		
		if((di = captureGroups[ActiveCaptureGroupIndex].GetDrawingItem(drawingItemIndex)) != null)
		{
			di.Primitive.AddPoint(p);
			ok = true;
		}
		
		return ok;
	}

	public void SetCutCapturedStatusAllGrpsItems(int excIndex, bool afterMove)
	{
		// Runs only while a status change is pending. It visits every item in groups 0–3 except
		// the one at excIndex in the active group and turns recorded cut or capture states into
		// displayed Closed or Captured states.
		if(!this.diStatusTransfer)
			return;
		DrawingItem di = null;
		for(int i = 0;i < NumCaptureGroups;++i)
		{
			for(int j = 0; j < this.captureGroups[i].NumberItems;++j)
			{
				if( !(i == this.ActiveCaptureGroupIndex && j == excIndex) )
				{
					di = this.captureGroups[i].GetDrawingItem(j);
					if(di != null)
					{
						if(afterMove)
						{
							// After a move, only items that have spots and either a non-initial
							// capture status or a non-initial cut status are touched. All their
							// spots are marked Captured and their primitive Closed.
							if(di.NumberLaserSpots > 0 &&
								(di.CaptureStatus != drawingItemStatus.JustCreated || di.CutStatus != drawingItemStatus.JustCreated))
							{
								for(int k = 0;k < di.NumberLaserSpots;++k)
									this.captureGroups[i].SetDrawingItemCCStatus1Item(j, k, drawingItemStatus.Captured, this.CaptureColor, this.CutColor, drawingPointType.Spot);
								this.captureGroups[i].SetDrawingItemCCStatus1Item(j, 0, drawingItemStatus.Closed, this.CaptureColor, this.CutColor, drawingPointType.Primitive);
							}
						}
						else
						{
							// Otherwise the two states are handled separately: a cut item gets its
							// primitive Closed, and a captured item with spots gets every spot
							// marked Captured.
							if(di.CutStatus != drawingItemStatus.JustCreated)
								this.captureGroups[i].SetDrawingItemCCStatus1Item(j, 0, drawingItemStatus.Closed, this.CaptureColor, this.CutColor, drawingPointType.Primitive);

							if(di.NumberLaserSpots > 0)
							{
								if(di.CaptureStatus != drawingItemStatus.JustCreated)
								{
									for(int k = 0;k < di.NumberLaserSpots;++k)
										this.captureGroups[i].SetDrawingItemCCStatus1Item(j, k, drawingItemStatus.Captured, this.CaptureColor, this.CutColor, drawingPointType.Spot);
								}
							}
						}
					}
				}
			}
		}

		// Only the non-move pass clears the flag, so after a move pass a later pass can still
		// apply the pending statuses.
		if(!afterMove)
			this.diStatusTransfer = false;
	}

	//********************************************************
	// Function : ClosePrimitive
	// Description :  Closes the primitive of a drawing item
	//********************************************************
	public bool ClosePrimitive(int drawingItemIndex, float reversescale)
	{
		// The snap distance is the int value of SnapToEndSize; reversescale is passed through to
		// the primitive unchanged.
		bool ok = false;
		DrawingItem di = null;
		
		if((di = captureGroups[ActiveCaptureGroupIndex].GetDrawingItem(drawingItemIndex)) != null)
		{
			di.Primitive.ClosePrimitive((int)SnapToEndSize, reversescale);
			ok = true;
		}
		
		return ok;
	}

	//********************************************************
	// Function : GetDrawingItem
	// Description :  returns a specific item
	//********************************************************
	public DrawingItem GetDrawingItem(int index)
	{
		return captureGroups[ActiveCaptureGroupIndex].GetDrawingItem(index);
	}

	public DrawingItem GetDrawingItem(int cgindex, int index)
	{
		// Accepts group indexes 0–3 only, so the AutoScanXT group is not reachable here.
		if(cgindex < 0 || cgindex >3)
			return null;
		return captureGroups[cgindex].GetDrawingItem(index);
	}

	//********************************************************
	// Function : GetDrawingItemStatus
	// Description :  gets the drawing item status
	//********************************************************
	public bool GetDrawingItemStatus(int cgindex, int itemIndex, out drawingItemStatus status)
	{
		// A cgindex of -1 means the active group. The range check uses numberCaptureGroups, so
		// index 4 is accepted here. status stays JustCreated when the method returns false.
		status = drawingItemStatus.JustCreated;
		if(cgindex == -1)
			cgindex = this.ActiveCaptureGroupIndex;

		if(cgindex < 0 || cgindex >= numberCaptureGroups)
			return false;
		return captureGroups[cgindex].GetDrawingItemStatus(itemIndex, out status);
	}
	//********************************************************
	// Function : GetDrawingItemIndexesInRectangle
	// Description :  Gets all the drawing items inside the rectangular area
	//********************************************************
	public int GetDrawingItemIndexesInRectangle(int index, float startx, float starty, float endx, float endy, out int[] indexes)
	{
		// Out-of-range indexes give a count of 0 and a null array.
		indexes = null;
		if(index < 0 || index > 3)
			return 0;
		return captureGroups[index].GetDrawingItemIndexesInRectangle(startx, starty, endx, endy, out indexes);
	}

	//********************************************************
	// Function : GetDrawingItemColor
	// Description :  gets the drawing item colors
	//********************************************************
	public string GetDrawingItemColors()
	{
		// Builds one line for groups 0–3 from each group's name and primitive color, separated by
		// ", ". Example: "(0) Capture group A: Color [Red], (1) Capture group B: Color [Green],
		// ...".
		string	strreturn = "";

		string	strFormat = "({0}) {1}: {2}";
		for(int i = 0;i < NumCaptureGroups;++i)
		{
			strreturn += String.Format(strFormat, i, captureGroups[i].Name, captureGroups[i].lineColorPrimitive.ToString());
			strreturn += (i != (NumCaptureGroups - 1)) ? ", " : "";
		}
		return strreturn;
	}

	//********************************************************
	// Function : SetDrawingItemColor
	// Description :  Sets the drawing item colors
	//********************************************************
	public bool SetDrawingItemColor(int cgindex, int index, Color lineColor, Color fillColor)
	{
		if(cgindex < 0 || cgindex > 3)
			return false;
		captureGroups[cgindex].SetDrawingItemColor(index, lineColor, fillColor);
		return true;
	}

	//********************************************************
	// Function : SetDrawingItemColor
	// Description :  Sets the drawing item colors
	//********************************************************
    public bool SetDrawingItemColor(Color lineColor, Color fillColor)
    {
		// Updates the manager-level colors and recolors every item of the active group. Only the
		// line color is stored on the group, and AddDrawingItem uses it as both line and fill for
		// new items.
		lineColorPrimitive = lineColor;
		fillColorPrimitive = fillColor;

		captureGroups[ActiveCaptureGroupIndex].SetDrawingItemsColor(lineColor, fillColor);
		captureGroups[ActiveCaptureGroupIndex].lineColorPrimitive = lineColor;
		return true;
    }

	public bool SetCutCapturedStatus1Group(int cgIndex, ArrayList points,
		drawingItemStatus status, drawingPointType dpType, ArrayList itemsExcluded)
	{
		// Raises the pending flag before applying the status, so the next AddDrawingItem call
		// carries recorded cut and capture states over to items in all groups.
		if(cgIndex < 0 || cgIndex >= this.numberCaptureGroups)
			return false;

		this.diStatusTransfer = true;
		captureGroups[cgIndex].SetDrawingItemCCStatusAllPoints(points, status, CaptureColor, CutColor, dpType, itemsExcluded);
		return true;
	}

	//********************************************************
	// Function : SetLaserSpotsColor
	// Description :  Sets the laser spot colors
	//********************************************************
	public bool SetLaserSpotsColor(Color lineColor, Color fillColor)
	{
		// Recolors the spots of the active group and stores the colors in the manager-level
		// fields.
		lineColorLaserSpot = lineColor;
		fillColorLaserSpot = fillColor;

		captureGroups[ActiveCaptureGroupIndex].SetLaserSpotsColor(lineColor, fillColor);

		return true;
	}

    public bool SetLaserSpotSize(float radius, float scalefactor)
    {
		// The stored radius is already scaled. Example: radius 10 with scalefactor 0.5 stores 5,
		// and later calls read IRSpotRadius without scaling again.
		cutCaptureSettings.IRSpotRadius = radius*scalefactor;
		captureGroups[ActiveCaptureGroupIndex].SetLaserSpotSize(radius*scalefactor);
       return true;
    }

    public bool SetLaserSpotOuterRadius(float outerradius, float scalefactor)
    {
		this.cutCaptureSettings.IRSpotOuterRadius = outerradius*scalefactor;
		captureGroups[ActiveCaptureGroupIndex].SetLaserSpotOuterRadius(outerradius*scalefactor);
       return true;
    }

	public bool GetLaserSpotInfo(int cgindex, out float radius, out Color lineColor, out Color fillColor, float scalefactor)
	{
		// Out-of-range indexes give radius 0 and red colors. The radius comes from the shared
		// settings, not from the group, and is returned as stored.
		if(cgindex < 0 || cgindex > 3)
		{
			radius = 0;
			lineColor = Color.Red;
			fillColor = Color.Red;
			return false;
		}

		radius = (float)this.cutCaptureSettings.IRSpotRadius;
		lineColor = captureGroups[cgindex].lineColorLaserSpot;
		fillColor = captureGroups[cgindex].fillColorLaserSpot;
		return true;
	}

	public bool GetLaserSpots(int itemIndex,
							out ArrayList pointsL,
							out string errorstr, float scalefactor,
							float offsetx, float offsety)
	{
		return captureGroups[this.ActiveCaptureGroupIndex].GetLaserSpots(itemIndex,
			out pointsL, out errorstr, scalefactor, offsetx, offsety);
	}

	//********************************************************
	// Function : AddTackingSpots
	// Description :  Adds a tacking spots to a item
	//********************************************************
    public bool AddTackingSpots(int itemIndex, float scalefactor)
    {
		// When spot creation is disabled, the method reports success without adding spots. Spot
		// sizes, tacking count, dash lengths and laser parameters all come from
		// cutCaptureSettings.
		if(!this._CapsEnabled)
			return true;

		return captureGroups[this.ActiveCaptureGroupIndex].AddTackingSpots(itemIndex, (float)this.cutCaptureSettings.IRSpotRadius, this.cutCaptureSettings.IRSpotOuterRadius,
			this.cutCaptureSettings.NumberTackingSpots, this.cutCaptureSettings.DashedCutLength, this.cutCaptureSettings.DashedSkipLength, captureGroups[ActiveCaptureGroupIndex].lineColorLaserSpot, 
			captureGroups[ActiveCaptureGroupIndex].fillColorLaserSpot, this.cutCaptureSettings.IRPower, this.cutCaptureSettings.IRDuration, 
			this.cutCaptureSettings.FirmwareUVPowerScale);
    }

    public bool AddTackingSpots(int groupIndex, int itemIndex, float scalefactor)
    {
		if(!this._CapsEnabled)
			return true;

		// The range check uses numberCaptureGroups, so the AutoScanXT group at index 4 can receive
		// tacking spots through this overload.
		if(groupIndex < 0 || groupIndex >= this.numberCaptureGroups)
			return false;

		return captureGroups[groupIndex].AddTackingSpots(itemIndex, (float)this.cutCaptureSettings.IRSpotRadius, this.cutCaptureSettings.IRSpotOuterRadius,
			this.cutCaptureSettings.NumberTackingSpots, this.cutCaptureSettings.DashedCutLength, this.cutCaptureSettings.DashedSkipLength, captureGroups[groupIndex].lineColorLaserSpot, 
			captureGroups[groupIndex].fillColorLaserSpot, this.cutCaptureSettings.IRPower, this.cutCaptureSettings.IRDuration, 
			this.cutCaptureSettings.FirmwareUVPowerScale);
    }

	//********************************************************
	// Function : FillLaserSpotsInItem
	// Description :  Fills a drawing item with laser spots
	//********************************************************
    public bool FillLaserSpotsInItem(int itemIndex, float scalefactor)
    {
		if(!this._CapsEnabled)
			return true;

		return captureGroups[this.ActiveCaptureGroupIndex].FillLaserSpotsInItem(itemIndex, (float)this.cutCaptureSettings.IRSpotRadius,
			(float)this.cutCaptureSettings.IRSpotOuterRadius, captureGroups[ActiveCaptureGroupIndex].lineColorLaserSpot, 
			captureGroups[ActiveCaptureGroupIndex].fillColorLaserSpot, this.cutCaptureSettings.IRPower, this.cutCaptureSettings.IRDuration, 
			this.cutCaptureSettings.FirmwareUVPowerScale);
    }

	//********************************************************
	// Function : AddLaserSpot
	// Description :  Adds a single laser spot
	//********************************************************
	public bool AddLaserSpot(float xcenter, float ycenter, float radius, float scalefactor)
	{
		if(!this._CapsEnabled)
			return true;
		// The scaled radius is used for both inner and outer radius. Example: radius 4 with
		// scalefactor 2 gives a spot with both radii 8.
		return captureGroups[this.ActiveCaptureGroupIndex].AddLaserSpot(xcenter, ycenter, radius*scalefactor, radius*scalefactor, 
			captureGroups[ActiveCaptureGroupIndex].lineColorLaserSpot, 
			captureGroups[ActiveCaptureGroupIndex].fillColorLaserSpot, this.cutCaptureSettings.IRPower, this.cutCaptureSettings.IRDuration, 
			this.cutCaptureSettings.FirmwareUVPowerScale);

	}

	//********************************************************
	// Function : CreateLaserSpot
	// Description :  Adds a single laser spot
	//********************************************************
	public bool CreateLaserSpot(int itemIndex, float xcenter, float ycenter, float radius, float scalefactor)
	{
		if(!this._CapsEnabled)
			return true;
		// Unlike AddLaserSpot, the outer radius comes from the settings' IRSpotOuterRadius times
		// scalefactor.
		return captureGroups[this.ActiveCaptureGroupIndex].CreateLaserSpot(itemIndex, xcenter, ycenter, radius*scalefactor, 
			this.cutCaptureSettings.IRSpotOuterRadius*scalefactor,
			captureGroups[ActiveCaptureGroupIndex].lineColorLaserSpot, 
			captureGroups[ActiveCaptureGroupIndex].fillColorLaserSpot, this.cutCaptureSettings.IRPower, this.cutCaptureSettings.IRDuration, 
			this.cutCaptureSettings.FirmwareUVPowerScale);

	}

	public void FillLaserSpotsInAllItems(float radius)
	{
		// Fills every item of the active group at scale 1.
		for(int i = 0;i < captureGroups[this.ActiveCaptureGroupIndex].NumberItems;i++)
			FillLaserSpotsInItem(i, 1);
   	}

	//********************************************************
	// Function : GetCuttingPoints
	// Description :  Gets the cutting points
	//********************************************************

	public bool GetCuttingPoints(int captureGroupIndex,
								float upperBoundX, float upperBoundY,
								float lowerBoundX, float lowerBoundY,
								float cutLengthPixels, float skipLengthPixels,
								out ArrayList pointsL,
								out string errorstr,
								float scalefactor, float offsetx, float offsety)
	{
		// For the active group, points come from the items whose status is JustCreated. If there
		// are none, the group is asked for all its cutting points with zero bounds. For any other
		// group, points come from the selected items. Each item's points pass through the shared
		// points list before being appended to pointsL.
		bool ok = false;
		pointsL = null;
		errorstr = "";
		if(captureGroupIndex < 0 || captureGroupIndex >= this.numberCaptureGroups)
			return false;

		if(this.ActiveCaptureGroupIndex == captureGroupIndex)
		{
			int[] indexes = null;
			int total = this.captureGroups[captureGroupIndex].GetNumberDrawingItemsWithStatus(drawingItemStatus.JustCreated, out indexes);

			if(total > 0)
			{

				if(this.points != null)
					this.points.Clear();

				if(pointsL == null)
					pointsL = new ArrayList();

				for(int i = 0;i < total;i++)
				{
					// The out argument reassigns the shared points field, so what was collected
					// must be copied into pointsL before the list is cleared for the next item.
					if(GetCuttingPoints(captureGroupIndex, indexes[i], cutLengthPixels, skipLengthPixels, out points, out errorstr, scalefactor, offsetx, offsety, true))
					{
						for(int j = 0;j < points.Count;++j)
						{
							pointsL.Add(points[j]);
						}
					}
					points.Clear();
				}
				ok = true;
			}
			else
			{
				if(pointsL == null)
					pointsL = new ArrayList();

				ok = this.captureGroups[captureGroupIndex].GetCuttingPoints(0, 0, 0, 0, cutLengthPixels, skipLengthPixels, out pointsL, out errorstr, scalefactor, offsetx, offsety, true);
			}
		}
		else
		{
			int[] indexes = null;
			int	total = this.captureGroups[captureGroupIndex].GetSelectedDrawingItemIndexes(out indexes);
			if(this.points != null)
				this.points.Clear();

			pointsL = new ArrayList();
			for(int i = 0;i < total;i++)
			{
				if(GetCuttingPoints(captureGroupIndex, indexes[i], cutLengthPixels, skipLengthPixels, out points, out errorstr, scalefactor, offsetx, offsety, true))
				{
					for(int j = 0;j < points.Count;++j)
					{
						pointsL.Add(points[j]);
					}
				}
				points.Clear();
			}
			ok = true;
		}

		return ok;
	}

	public bool GetCuttingPoints(int captureGroupIndex, 
									float upperBoundX, float upperBoundY,
									float lowerBoundX, float lowerBoundY,
									float cutLengthPixels, float skipLengthPixels,
									out ArrayList pointsL,
									out string errorstr,
									float scalefactor, float offsetx, float offsety,
									lcmCutMode lcmode)
	{
		// The mode chooses the items. All uses the group's cut items, Group asks the group as a
		// whole only when it is selectedGroupIndex, and any other mode uses the selected items. An
		// out-of-range index returns false with pointsL null.
		bool	ok = false;
		pointsL = null;
		errorstr = "";

		if(captureGroupIndex < 0 || captureGroupIndex >= this.numberCaptureGroups)
			return false;

		if(lcmode == lcmCutMode.All)
		{
			int[] indexes = null;
			int total = this.captureGroups[captureGroupIndex].GetNumberCutDrawingItems(out indexes);
			if(total > 0)
			{
				if(this.points != null)
					this.points.Clear();

				if(pointsL == null)
					pointsL = new ArrayList();

				for(int i = 0;i < total;i++)
				{
					if(GetCuttingPoints(captureGroupIndex, indexes[i], cutLengthPixels, skipLengthPixels, out points, out errorstr, scalefactor, offsetx, offsety, true))
					{
						for(int j = 0;j < points.Count;++j)
						{
							pointsL.Add(points[j]);
						}
					}
					points.Clear();
				}
				// In All mode success means at least one cut item existed, even if no item
				// produced points. When the count is 0, the result is false and pointsL stays
				// null.
				ok = true;
			}
		}
		else if(lcmode == lcmCutMode.Group)
		{
			// only do the active group
			if(captureGroupIndex == this.selectedGroupIndex)
			{
				if(pointsL == null)
					pointsL = new ArrayList();

				ok = this.captureGroups[captureGroupIndex].GetCuttingPoints(0, 0, 0, 0, cutLengthPixels, skipLengthPixels, out pointsL, out errorstr, scalefactor, offsetx, offsety, true);
			}
			else
				ok = true;
		}
		else
		{
			int[] indexes = null;
			int	total = this.captureGroups[captureGroupIndex].GetSelectedDrawingItemIndexes(out indexes);
			if(this.points != null)
				this.points.Clear();

			pointsL = new ArrayList();
			for(int i = 0;i < total;i++)
			{
				if(GetCuttingPoints(captureGroupIndex, indexes[i], cutLengthPixels, skipLengthPixels, out points, out errorstr, scalefactor, offsetx, offsety, true))
				{
					for(int j = 0;j < points.Count;++j)
					{
						pointsL.Add(points[j]);
					}
				}
				if(points != null)
					this.points.Clear();
			}
			// For selected items, success requires at least one collected point.
			ok = pointsL.Count > 0;
		}

		return ok;
	}

	public bool GetCuttingPoints(int captureGroupIndex, int itemIndex,
								float cutLengthPixels, float skipLengthPixels,
								out ArrayList pointsL, 
								out string errorstr,
								float scalefactor, float offsetx, float offsety, bool checkTypes)
	{
		// Checks the group index against numberCaptureGroups and hands the rest to the group;
		// checkTypes is passed through unchanged.
		pointsL = null;
		errorstr = "";

		if(captureGroupIndex < 0 || captureGroupIndex >= this.numberCaptureGroups)
			return false;

		return captureGroups[captureGroupIndex].GetCuttingPoints(itemIndex, cutLengthPixels, skipLengthPixels,
			out pointsL, out errorstr, scalefactor, offsetx, offsety, checkTypes);
	}

	public bool GetFirstCuttingPoint(int captureGroupIndex, int itemIndex,
									out ArrayList pointsL, 
									out string errorstr,
									float scalefactor, float offsetx, float offsety)
	{
		pointsL = null;
		errorstr = "";
		if(captureGroupIndex < 0 || captureGroupIndex >= this.numberCaptureGroups)
			return false;
		return captureGroups[captureGroupIndex].GetFirstCuttingPoint(itemIndex,
			out pointsL, out errorstr, scalefactor, offsetx, offsety);
	}
	
	public bool GetCapturingPoints(int captureGroupIndex,
									float upperBoundX, float upperBoundY,
									float lowerBoundX, float lowerBoundY,
									out ArrayList pointsL,
									out string errorstr,
									lcmCutMode lcmode)
	{
		// Same three modes as the lcmCutMode overload of GetCuttingPoints, but asks each group for
		// capturing points. Here the All mode also succeeds only when at least one point is
		// gathered.
		pointsL = null;
		errorstr = "";
		bool	ok = false;

		if(captureGroupIndex < 0 || captureGroupIndex >= this.numberCaptureGroups)
			return false;

		if(lcmode == lcmCutMode.All)
		{
			int[] indexes = null;
			int total = this.captureGroups[captureGroupIndex].GetNumberCaptureDrawingItems(out indexes);
			if(total > 0)
			{
				if(this.points != null)
					this.points.Clear();

				if(pointsL == null)
					pointsL = new ArrayList();

				for(int i = 0;i < total;i++)
				{
					if(this.captureGroups[captureGroupIndex].GetCapturingPoints(indexes[i], out points, out errorstr))
					{
						for(int j = 0;j < points.Count;++j)
						{
							pointsL.Add(points[j]);
						}
					}
					points.Clear();
				}
				ok = pointsL.Count > 0;
			}

		}
		else if(lcmode == lcmCutMode.Group)
		{
			if(captureGroupIndex == this.selectedGroupIndex)
			{
				if(pointsL == null)
					pointsL = new ArrayList();

				ok = this.captureGroups[captureGroupIndex].GetCapturingPoints(0, 0, 0, 0, out pointsL, out errorstr);
			}
			else
				ok = true;
		}
		else
		{
			int[] indexes = null;
			int	total = this.captureGroups[captureGroupIndex].GetSelectedDrawingItemIndexes(out indexes);
			if(this.points != null)
				this.points.Clear();

			// A fresh list is assigned before the loop, although each GetCapturingPoints call
			// replaces it through its out argument.
			points = new ArrayList();
			if(pointsL == null)
				pointsL = new ArrayList();
			for(int i = 0;i < total;i++)
			{
				if(this.captureGroups[captureGroupIndex].GetCapturingPoints(indexes[i], out points, out errorstr))
				{
					for(int j = 0;j < points.Count;++j)
					{
						pointsL.Add(points[j]);
					}
				}
				points.Clear();
			}
			ok = pointsL.Count > 0;
		}
		return ok;
    }

	//********************************************************
	// Function : EraseLaserSpots
	// Description :  Deletes laser spots
	//********************************************************
	public bool EraseLaserSpots(ArrayList erasedSpots)
	{
		// Both erase methods act on the active group only.
		return captureGroups[this.ActiveCaptureGroupIndex].EraseLaserSpots(erasedSpots);
	}

	//********************************************************
	// Function : EraseCuttingPoints
	// Description :  Deletes cutting points
	//********************************************************
	public bool EraseCuttingPoints(ArrayList erasedPoints)
	{
		return captureGroups[this.ActiveCaptureGroupIndex].EraseCuttingPoints(erasedPoints);
	}

	//********************************************************
	// Function : SnapNearestDrawingItem
	// Description :  Snaps to the nearest drawing item
	//********************************************************
	public bool SnapNearestDrawingItem(ref int drawingItemIndex, float micronperpixel)
	{
		// The snap distance is the int value of SnapToEndSize times micronperpixel. Example: an
		// enum value of 10 with 0.5 microns per pixel gives 5.
		return this.captureGroups[this.ActiveCaptureGroupIndex].SnapNearestDrawingItem(ref drawingItemIndex, ((int)this._SnapToEndSize)* micronperpixel);
	}


	//********************************************************
	// Function : IsDrawingItemClosed
	// Description :  returns if the drawing item is opened or closed
	//********************************************************
	public bool IsDrawingItemClosed(int cgIndex, int drawingItemIndex)
	{
		if(cgIndex < 0 || cgIndex > 3)
			return false;

		return this.captureGroups[cgIndex].IsDrawingItemClosed(drawingItemIndex);
	}

	public bool IsDrawingItemClosed(int drawingItemIndex)
	{
		return this.captureGroups[this.ActiveCaptureGroupIndex].IsDrawingItemClosed(drawingItemIndex);
	}

	public int TotalItemsSelected(int groupIndex)
	{
		// Counts items whose Status is Selected in one of groups 0–3; other indexes give 0.
		if(groupIndex < 0 || groupIndex > 3)
			return 0;
		int	total = 0;
		DrawingItem di = null;
		for(int i = 0;i < this.captureGroups[groupIndex].NumberItems;++i)
		{
			di = this.captureGroups[groupIndex].GetDrawingItem(i);
			if(di != null && di.Status == drawingItemStatus.Selected)
				total++;
		}
		return total;
	}

	//********************************************************
	// Function : FindLaserSpotIndexNearPoint
	// Description :  finds the index of the closest laser spot
	//********************************************************
	public int	FindLaserSpotIndexNearPoint(int index, PointF p)
	{

		// Returns -1 for indexes outside 0–3; otherwise the group's own result.
		if(index < 0 || index > 3)
		return -1;

		return captureGroups[index].FindLaserSpotIndexNearPoint(p);
	}

	public int NumberItems(int cgindex)
	{
		if(cgindex < 0 || cgindex > 3)
			return 0;
		return captureGroups[cgindex].GetNumberDrawingItems();
	}

	public DrawingItem FindDrawingItemNearPoint(int cgindex, PointF p)
	{
		if(cgindex < 0 || cgindex >= this.numberCaptureGroups)
			return null;
		return captureGroups[cgindex].FindDrawingItemNearPoint(p);
	}

	public int FindDrawingItemIndexNearPoint(int cgindex, PointF p)
	{
		if(cgindex < 0 || cgindex >= this.numberCaptureGroups)
			return -1;
		return captureGroups[cgindex].FindDrawingItemIndexNearPoint(p);
	}

	public void GetLineColors(int cgindex, out Color primitiveColor, out Color laserSpotColor)
	{
		// Out-of-range indexes leave both outputs black.
		primitiveColor = Color.Black;
		laserSpotColor = Color.Black;
		if(cgindex < 0 || cgindex > 3)
			return;

		primitiveColor = captureGroups[cgindex].lineColorPrimitive;
		laserSpotColor = captureGroups[cgindex].lineColorLaserSpot;
	}

	public bool GetIRSpotFillColor(int cgindex, out Color laserSpotFillColor)
	{
		// The return value says whether the group fills its spots. The color given back is the
		// group's spot line color, and it is set even when the result is false.
		laserSpotFillColor = Color.Black;
		if(cgindex < 0 || cgindex > 3)
			return false;

		bool	ok = this.captureGroups[cgindex].fillIRLaserSpot == yesnoType.yes;
		laserSpotFillColor = captureGroups[cgindex].lineColorLaserSpot;
		return ok;
	}

	public int GetSelectedDrawingItemIndexes(int cgindex, out int[] indexes)
	{
		// An invalid index yields a count of 0 with a one-element array rather than null.
		if(cgindex < 0 || cgindex >= this.numberCaptureGroups)
		{
			indexes = new int[1];
			return 0;
		}
		return captureGroups[cgindex].GetSelectedDrawingItemIndexes(out indexes);
	}

	public int GetSelectedDrawingItemPoints(int cgindex, float cutLengthPixels, float skipLengthPixels,
		out ArrayList points, out string errorstr, float reversescale, float offsetx, float offsety, bool checkTypes)
	{
		// cgindex is used without a range check, so the caller must pass a valid index.
		return captureGroups[cgindex].GetSelectedDrawingItemPoints(cutLengthPixels, skipLengthPixels,
						out points, out errorstr, reversescale, offsetx, offsety, checkTypes);
	}

	public bool GetLaserSpots(int cgindex, int itemIndex,
		out ArrayList pointsL,
		out string errorstr, float scalefactor, float offsetx, float offsety)
	{
		// Invalid indexes give an empty list and an error message instead of throwing.
		if(cgindex < 0 || cgindex >= this.numberCaptureGroups)
		{
			pointsL = new ArrayList();
			errorstr = "Incorrect index for capture group";
			return false;
		}
		return captureGroups[cgindex].GetLaserSpots(itemIndex,
			out pointsL, out errorstr, scalefactor, offsetx, offsety);
	}

	public void SetDrawingItemColorHighlighted(int cgindex, int index, Color HighlightColor)
	{
		if(cgindex < 0 || cgindex > 3)
			return;

		captureGroups[cgindex].SetDrawingItemColorHighlighted(index, HighlightColor);
	}

	public CaptureGroup GetCaptureGroup(int cgindex)
	{
		// Returns the stored group object itself, so changes made through it affect the manager's
		// data.
		if(cgindex < 0 || cgindex >= this.numberCaptureGroups)
			return null;
		return this.captureGroups[cgindex];
	}
	public int GetCaptureGroupItems(int cgindex, out ArrayList items)
	{
		items = null;
		if(cgindex < 0 || cgindex > 3)
			return 0;

		return this.captureGroups[cgindex].GetDrawingItemsInfo(out items);
	}

	public void CalcCaptureArea(int cgindex, int itemindex)
	{
		// The four area helpers index the array directly, so cgindex must name an existing group.
		this.captureGroups[cgindex].CalcCaptureArea(itemindex);
	}

	public void CalcCaptureArea(int cgindex)
	{
		this.captureGroups[cgindex].CalcCaptureAreaTotal();
	}

	public void CalcCutArea(int cgindex, int itemindex)
	{
		this.captureGroups[cgindex].CalcCutArea(itemindex);
	}

	public void CalcCutArea(int cgindex)
	{
		this.captureGroups[cgindex].CalcCutAreaTotal();
	}

	public int GetItemsInfo(ArrayList itemsInfo)
	{
		// Sets the fields of each DrawItemInfo entry from the item it names and returns how many
		// entries named an invalid group or a missing item. Those entries are skipped unchanged.
		int		errorCount = 0;
		int		groupsLength = this.numberCaptureGroups;
		for(int i = 0;i < itemsInfo.Count;++i)
		{
			DrawItemInfo	item = (DrawItemInfo)itemsInfo[i];
			if(item.GroupIndex < 0 || item.GroupIndex >= groupsLength)
			{
				++errorCount;
				continue;
			}

			DrawingItem di = this.captureGroups[item.GroupIndex].GetDrawingItem(item.ItemIndex);
			if(di == null)
			{
				++errorCount;
				continue;
			}

			item.ID = di.ID;
			
			// Bounds are origin plus size. Example: StartBoundary (10,20) and EndBoundary (40,50)
			// give boundX 10, boundY 20, boundW 30 and boundH 30.
			item.boundX = di.Primitive.StartBoundary.X;
			item.boundY = di.Primitive.StartBoundary.Y;
			item.boundW = di.Primitive.EndBoundary.X - di.Primitive.StartBoundary.X;
			item.boundH = di.Primitive.EndBoundary.Y - di.Primitive.StartBoundary.Y;

			item.TotalPoints = di.Primitive.Points.Count;
			item.TotalLaserSpots = di.LaserSpots.Count;
			item.CutArea = di.CutArea;
			// Vision-detected states count the same as manual ones for both the Cut and Captured
			// flags.
			item.Cut = (di.CutStatus == drawingItemStatus.Closed || di.CutStatus == drawingItemStatus.ClosedByVision);
			item.CaptureArea = di.CaptureArea;
			item.Captured = (di.CaptureStatus == drawingItemStatus.Captured || di.CaptureStatus == drawingItemStatus.CapturedByVision);
		}
		
		return errorCount;
	}

	public void GetCaptureGroupsInfo(ArrayList groupsInfo)
	{
		for(int i = 0;i < groupsInfo.Count;++i)
		{
			CaptureGroupDetails	cg = (CaptureGroupDetails)groupsInfo[i];
			// Each entry's GroupIndex is used without a range check.
			cg.CaptureGroupName = captureGroups[cg.GroupIndex].Name;
		}
	}
	public void GetCaptureGroupsInfo(int groupIndex, CaptureGroup cg)
	{
		// Copies the name, annotation and the four color/fill attributes into the caller's object;
		// drawing items are not copied. A null target is ignored.
		if(cg == null)
			return;
		cg.Name = this.captureGroups[groupIndex].Name;
		cg.Annotation = this.captureGroups[groupIndex].Annotation;
		cg.lineColorPrimitive = this.captureGroups[groupIndex].lineColorPrimitive;
		cg.lineColorLaserSpot = this.captureGroups[groupIndex].lineColorLaserSpot;
		cg.fillColorLaserSpot = this.captureGroups[groupIndex].fillColorLaserSpot;
		cg.fillIRLaserSpot = this.captureGroups[groupIndex].fillIRLaserSpot;
	}
	public void SetCaptureGroupsInfo(int groupIndex, CaptureGroup cg)
	{
		// Reverse of the previous method. ID and items of the stored group are kept, and
		// groupIndex is not range-checked.
		if(cg == null)
			return;
		this.captureGroups[groupIndex].Name = cg.Name;
		this.captureGroups[groupIndex].Annotation = cg.Annotation;
		this.captureGroups[groupIndex].lineColorPrimitive = cg.lineColorPrimitive ;
		this.captureGroups[groupIndex].lineColorLaserSpot = cg.lineColorLaserSpot;
		this.captureGroups[groupIndex].fillColorLaserSpot = cg.fillColorLaserSpot;
		this.captureGroups[groupIndex].fillIRLaserSpot = cg.fillIRLaserSpot;
	}

	public bool GetWeightedCenter(int newGroupIndex, int newItemIndex, out float micronX, out float micronY)
	{
		// Averages the bounding-box centers of the chosen items in the active group only; other
		// groups in the range are skipped. Example: boxes (0,0)-(10,10) and (20,0)-(40,10) have
		// centers (5,5) and (30,5), giving (17.5, 5). Returns false with zeros when nothing is
		// counted.
		bool	retVal = false;
		micronX = micronY = 0;
		int		start_group = 0;
		int		end_group = NumCaptureGroups;

		int		numItemsSelected = 0;
		float	sumMicronX = 0.0f, sumMicronY = 0.0f;

		int		i, j;
		int		numSelected;
		int[]	indices;

		if(newGroupIndex != -1)
		{
			start_group = newGroupIndex;
			end_group = start_group + 1;
		}

		for(i = start_group;i < end_group;++i)
		{
			if(i == ActiveCaptureGroupIndex)
			{
				numSelected = 0;
				// A specific item index replaces the current selection as the set to average, and
				// that item is also marked selected.
				if(newItemIndex != -1)
				{
					numSelected = 1;
					indices = new int[1];
					indices[0] = newItemIndex;
                    this.SelectItemsInGroup(newGroupIndex, newItemIndex);
				}
				else
					numSelected = captureGroups[i].GetSelectedDrawingItemIndexes(out indices);
				if(indices != null && indices.Length > 0)
				{
					for(j = 0;j < numSelected;++j)
					{
						DrawingItem di = captureGroups[i].GetDrawingItem(indices[j]);
						if(di != null)
						{
							sumMicronX += ((di.Primitive.StartBoundary.X + di.Primitive.EndBoundary.X) / 2.0f);
							sumMicronY += ((di.Primitive.StartBoundary.Y + di.Primitive.EndBoundary.Y) / 2.0f);
							++numItemsSelected;
						}
					}
				}
			}
		}
		if(numItemsSelected > 0)
		{
			micronX = sumMicronX / numItemsSelected;
			micronY = sumMicronY / numItemsSelected;
			retVal = true;
		}

		return retVal;
	}

	public void PasteItemsToGroup(int newGroupIndex, int newItemIndex, bool copyItems, float offsetX, float offsetY)
	{
		// Works only on the active group and only copies when copyItems is true. The group's items
		// are first reset to its own primitive color. Each chosen item is then rebuilt with the
		// same type, bounds, filter distance, points, spots and areas, added, marked selected and
		// shifted by the offsets.
		int[]		indices = null;
		int			numSelected = 0;
		DrawingItem	di = null;
		int			start_group = 0;
		int			end_group = NumCaptureGroups;

		if(newGroupIndex != -1)
		{
			start_group = newGroupIndex;
			end_group = start_group + 1;
		}

		for(int i = start_group;i < end_group;++i)
		{
			if(i == ActiveCaptureGroupIndex)
			{
				numSelected = 0;
				if(newItemIndex != -1)
				{
					numSelected = 1;
					indices = new int[1];
					indices[0] = newItemIndex;
                    this.SelectItemsInGroup(newGroupIndex, newItemIndex);
				}
				else
					numSelected = captureGroups[i].GetSelectedDrawingItemIndexes(out indices);
				
				if(numSelected > 0)
				{
					if(copyItems)
					{
						captureGroups[i].SetDrawingItemsColor(captureGroups[i].lineColorPrimitive,
							captureGroups[i].lineColorPrimitive);
					}
				}
				for(int j = 0;j < numSelected;++j)
				{
					di = captureGroups[i].GetDrawingItem(indices[j]);
					if(di != null)
					{
						if(copyItems)
						{
							DrawingItem newdi = new DrawingItem(di.Primitive.Type,
								di.Primitive.StartBoundary,
								di.Primitive.EndBoundary,
								captureGroups[i].lineColorPrimitive,
								captureGroups[i].lineColorPrimitive,
								captureGroups[i].lineColorLaserSpot,
								captureGroups[i].lineColorLaserSpot,
								di.Primitive.pixelFilterDistance);
							// A copy of the point list is taken so adding or removing points on
							// one item does not change the other's list.
							newdi.Primitive.Points = (ArrayList)di.Primitive.Points.Clone();
							newdi.Primitive.NumberPoints = di.Primitive.NumberPoints;

							if(this.points != null)
								points.Clear();
							float	reversescale = 1;
							int		offsetx = 0;
							int		offsety = 0;
							string	error;
							// Reads the original's spots unscaled and without offset, so the
							// copied spots keep the same centers, radii and laser values.
							if(captureGroups[i].GetLaserSpots(indices[j], out points, out error,
								reversescale, offsetx, offsety))
							{
								DrawingPrimitive	dp = null;
								for(int k = 0;k < points.Count;++k)
								{
									dp = (DrawingPrimitive)points[k];
									if(dp != null)
									{
										newdi.AddLaserSpot(dp.CenterPoint.X, dp.CenterPoint.Y, dp.Radius, dp.OuterRadius,
											captureGroups[i].lineColorLaserSpot,
											captureGroups[i].lineColorLaserSpot,
											dp.IRPower,
											dp.IRDuration,
											dp.UVPower,
											false);
									}
								}
							}
							newdi.CaptureArea = di.CaptureArea;
							newdi.Primitive.Area = di.CutArea;
							captureGroups[i].AddDrawingItem(newdi);
							captureGroups[i].SetDrawingItemColorSelected(newdi, this.SelectionColor);
							// The offset is applied after the copy is added and selected, moving
							// its points and spots together.
							newdi.AdjustPointsAndSpots(offsetX, offsetY);
							newdi.LCMOnlyItem = di.LCMOnlyItem;
						}
					}
				}
				captureGroups[i].CalcCaptureAreaTotal();
				captureGroups[i].CalcCutAreaTotal();
			}
		}

	}

	public void DeleteAllItemsInGroup(int delGroupIndex)
	{
		if(delGroupIndex >= 0 && delGroupIndex < this.numberCaptureGroups)
			this.captureGroups[delGroupIndex].RemoveAllDrawingItems();
	}

	public void DeleteItemsInGroup(int newGroupIndex, int newItemIndex)
	{
		// With both indexes given, that one item is removed at once. Otherwise the selected items
		// of the active group are removed, scanning all groups or only newGroupIndex.
		int[]		indices = null;
		int			numSelected = 0;
		DrawingItem	di = null;

		int			deletedItems = 0;
		int			start_group = 0;
		int			end_group = NumCaptureGroups;

		if(newGroupIndex != -1 && newItemIndex != -1)
		{
			this.captureGroups[newGroupIndex].RemoveDrawingItem(newItemIndex);
			this.captureGroups[newGroupIndex].CalcCaptureAreaTotal();
			this.captureGroups[newGroupIndex].CalcCutAreaTotal();
			return;
		}
			
		if(newGroupIndex != -1)
		{
			start_group = newGroupIndex;
			end_group = start_group + 1;
		}

		for(int i = start_group;i < end_group;++i)
		{
			if(i == ActiveCaptureGroupIndex)
			{
				numSelected = captureGroups[i].GetSelectedDrawingItemIndexes(out indices);

				deletedItems = 0;
				for(int j = 0;j < numSelected;++j)
				{
					// Each removal shifts later items down by one, and the subtraction assumes the
					// selected indexes come in ascending order. Example: selected [1,3,4] removes
					// index 1, then 3-1 = 2, then 4-2 = 2.
					di = captureGroups[i].GetDrawingItem(indices[j] - deletedItems);
					if(di != null)
					{
						captureGroups[i].RemoveDrawingItem(indices[j] - deletedItems);
						++deletedItems;
					}
				}
				if(deletedItems > 0)
				{
					captureGroups[i].CalcCaptureAreaTotal();
					captureGroups[i].CalcCutAreaTotal();
				}
			}
		}

	}

	public void MoveItemsToGroup(int newGroupIndex, int oldGroup, int newItemIndex)
	{
		// Moves the chosen items from each source group into newGroupIndex; a source equal to the
		// target is skipped. oldGroup -1 scans groups 0–3. A given newItemIndex is used as the
		// single item in each group scanned.
		int[]		indices = null;
		int			numSelected = 0;
		DrawingItem	di = null;

		int			deletedItems = 0;
		int			start_group = 0;
		int			end_group = NumCaptureGroups;

		if(oldGroup != -1)
		{
			start_group = oldGroup;
			end_group = start_group + 1;
		}

		for(int i = start_group;i < end_group;++i)
		{
			numSelected = 0;
			if(newItemIndex != -1)
			{
				numSelected = 1;
				indices = new int[1];
				indices[0] = newItemIndex;
                this.SelectItemsInGroup(oldGroup, newItemIndex);
			}
			else
				numSelected = captureGroups[i].GetSelectedDrawingItemIndexes(out indices);
			if(numSelected > 0 && i != newGroupIndex)
			{
				for(int j = 0;j < numSelected;++j)
				{
					// Items are recolored to the target group's primitive color before they leave,
					// so they match the group they join.
					captureGroups[i].SetDrawingItemColor(indices[j],
						captureGroups[newGroupIndex].lineColorPrimitive,
						captureGroups[newGroupIndex].lineColorPrimitive);
				}
			}
			deletedItems = 0;
			for(int j = 0;j < numSelected;++j)
			{
				di = captureGroups[i].GetDrawingItem(indices[j] - deletedItems);
				if(di != null && i != newGroupIndex)
				{
					captureGroups[i].RemoveDrawingItem(indices[j] - deletedItems);
					++deletedItems;
					captureGroups[newGroupIndex].AddDrawingItem(di);
				}
			}
			if(deletedItems > 0)
			{
				captureGroups[i].CalcCaptureAreaTotal();
				captureGroups[i].CalcCutAreaTotal();
			}
		}
		
		// Target totals are recomputed once at the end, after every source group has moved its
		// items.
		this.captureGroups[newGroupIndex].CalcCaptureAreaTotal();
		this.captureGroups[newGroupIndex].CalcCutAreaTotal();
	}

	public void SelectItemsInGroup(int newGroupIndex, int newItemIndex)
	{
		// Both indexes given marks one item as selected. A group alone marks all of that group's
		// items. -1 for the group marks every item in groups 0–3.
		int			start_group = 0;
		int			end_group = NumCaptureGroups;

		if(newGroupIndex != -1 && newItemIndex != -1)
		{
			captureGroups[newGroupIndex].SetDrawingItemColorSelected(newItemIndex, this.SelectionColor);
			return;
		}

		if(newGroupIndex != -1)
		{
			start_group = newGroupIndex;
			end_group = start_group + 1;
		}

		for(int i = start_group;i < end_group;++i)
		{
			captureGroups[i].SetDrawingItemsColorSelected(this.SelectionColor);
		}
	}

	public void SelectItemsInGroup(int groupIndex, int[] indexList, bool unselFirst)
	{
		// Clears the group's selection first only when unselFirst is set; out-of-range groups are
		// ignored.
		if(groupIndex >= 0 && groupIndex < this.numberCaptureGroups)
		{
			if(unselFirst)
				this.captureGroups[groupIndex].UnselectAllItems();
			this.captureGroups[groupIndex].SelectItemsInGroup(indexList);
		}
	}
	public void UnselectAllItemsInGroup(int groupIndex)
	{
		if(groupIndex >= 0 && groupIndex < this.numberCaptureGroups)
			this.captureGroups[groupIndex].UnselectAllItems();
	}
	public void UnselectItemsInGroup(int newGroupIndex, int newItemIndex)
	{
		// Same index rules as SelectItemsInGroup, but items get the group's primitive color back
		// instead of the selection color.
		int			numSelected;
		int[]		indices = null;
		int			total = 0;
		int			start_group = 0;
		int			end_group = NumCaptureGroups;

		if(newGroupIndex != -1 && newItemIndex != -1)
		{
			captureGroups[newGroupIndex].SetDrawingItemColor(newItemIndex,
				captureGroups[newGroupIndex].lineColorPrimitive,
				captureGroups[newGroupIndex].lineColorPrimitive);
			return;
		}

		if(newGroupIndex != -1)
		{
			start_group = newGroupIndex;
			end_group = start_group + 1;
		}

		for(int i = start_group;i < end_group;++i)
		{
			total = captureGroups[i].GetSelectedDrawingItemIndexes(out indices);

			if(total > 0)
			{
				for(numSelected = 0;numSelected < total;++numSelected)
				{
					captureGroups[i].SetDrawingItemColor(indices[numSelected],
						captureGroups[i].lineColorPrimitive,
						captureGroups[i].lineColorPrimitive);
				}
			}
		}
	}

	public void CaptureItemsInGroup(int newGroup)
	{
		// SetActiveCaptureGroup matches by ID, so a value of 4 makes the AutoScanXT group active.
		// Values from AllCaptureGroups up mark items in groups 0–3 selected; smaller values mark
		// one group and restore the others' colors.
		this.SetActiveCaptureGroup(newGroup);
		if(newGroup < AllCaptureGroups)
		{
			captureGroups[newGroup].SetDrawingItemsColorSelected(this.SelectionColor);

			for(int i = 0;i < NumCaptureGroups;++i)
			{
				if(i != newGroup)
					captureGroups[i].SetDrawingItemsColor(this.captureGroups[i].lineColorPrimitive,
						this.captureGroups[i].lineColorPrimitive);
			}
		}
		else
		{
			for(int i = 0;i < NumCaptureGroups;++i)
				captureGroups[i].SetDrawingItemsColorSelected(this.SelectionColor);
		}

	}

	public void CutItemsInGroup(int newGroup)
	{
		// Same selection and coloring rules as CaptureItemsInGroup.
		this.SetActiveCaptureGroup(newGroup);
		if(newGroup < AllCaptureGroups)
		{
			captureGroups[newGroup].SetDrawingItemsColorSelected(this.SelectionColor);
			for(int i = 0;i < NumCaptureGroups;++i)
			{
				if(i != newGroup)
					captureGroups[i].SetDrawingItemsColor(this.captureGroups[i].lineColorPrimitive,
						this.captureGroups[i].lineColorPrimitive);
			}
		}
		else
		{
			for(int i = 0;i < NumCaptureGroups;++i)
				captureGroups[i].SetDrawingItemsColorSelected(this.SelectionColor);
		}
	}

	public void FindSelectedBoundaries(int newGroupIndex, int newItemIndex, int width, int height,
		out float startx, out float starty, out float endx, out float endy)
	{
		// With nothing found, the result stays start (width, height) and end (0, 0). A single
		// named item gives its bounds. Otherwise the first item with Selected status across groups
		// 0–3 gives its bounds, and the scan stops there.
		endx = endy = 0;
		startx = width;
		starty = height;
		int			start_group = 0;
		int			end_group = NumCaptureGroups;
		DrawingItem	di;

		// If the named item does not exist, the code falls through to the scan for the first
		// selected item.
		if(newGroupIndex != -1 && newItemIndex != -1)
		{
			di = captureGroups[newGroupIndex].GetDrawingItem(newItemIndex);
			if(di != null)
			{
				startx = di.Primitive.StartBoundary.X;
				starty = di.Primitive.StartBoundary.Y;
				endx = di.Primitive.EndBoundary.X;
				endy = di.Primitive.EndBoundary.Y;
				return;
			}
		}

		int i;
		int j;
		bool	done = false;
		for(i = start_group;i < end_group;++i)
		{
			for(j = 0;j < captureGroups[i].NumberItems;++j)
			{
				di = captureGroups[i].GetDrawingItem(j);
				if(di != null)
				{
					if(di.Status == drawingItemStatus.Selected)
					{
						startx = di.Primitive.StartBoundary.X;
						starty = di.Primitive.StartBoundary.Y;
						endx = di.Primitive.EndBoundary.X;
						endy = di.Primitive.EndBoundary.Y;
						done = true;
						break;
					}
				}
			}
			if(done)
				break;
		}
	}

}
}
