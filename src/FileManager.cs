using System;
using System.IO;
using System.Xml.Serialization;

namespace FileManager
{
	/// <summary>
	/// The library's binary files, one set per user.
	/// </summary>
	public enum BinaryFile
	{
		DrawingItems,
		CaptureGroupAttributes,
		CutCaptureSettings,
		EnhCutCaptureSettings
	}

	/// <summary>
	/// The instrument's XML settings files.
	/// </summary>
	public enum XMLFile
	{
		SoftParms,
		InstrumentSet
	}

	/// <summary>
	/// Where the library's files live: the current user's folder, the folder of default copies to
	/// fall back on, and the folder of the instrument's XML settings (the Settings folder shipped
	/// beside the library). The program makes one for the user who logs in.
	/// </summary>
	public class fileManager
	{
		public string UserFolder;
		public string DefaultFolder;
		public string SettingsFolder;

		private static readonly string[] binaryNames = { "drawingitems.bin", "capturegroupattributes.bin", "cutncapture.bin", "enhcutncapture.bin" };
		private static readonly string[] xmlNames = { "SoftwareParameters.xml", "InstrumentSettings.xml" };

		public fileManager(string userFolder, string defaultFolder, string settingsFolder)
		{
			UserFolder = userFolder;
			DefaultFolder = defaultFolder;
			SettingsFolder = settingsFolder;
			Directory.CreateDirectory(userFolder);
		}

		/// <summary>
		/// The current user's file, or with defaultCopy the default copy to fall back on.
		/// </summary>
		public string GetFilename(BinaryFile file, bool defaultCopy)
		{
			return Path.Combine(defaultCopy ? DefaultFolder : UserFolder, binaryNames[(int)file]);
		}

		/// <summary>
		/// The instrument's settings file, or with defaultCopy its default copy.
		/// </summary>
		public string GetXMLFilename(XMLFile file, bool defaultCopy)
		{
			return Path.Combine(defaultCopy ? DefaultFolder : SettingsFolder, xmlNames[(int)file]);
		}

		/// <summary>
		/// Writes the object as XML under that name in the current user's folder.
		/// </summary>
		public void Write(object obj, Type type, string name)
		{
			using (FileStream fs = new FileStream(Path.Combine(UserFolder, name), FileMode.Create))
			{
				new XmlSerializer(type).Serialize(fs, obj);
			}
		}
	}

	/// <summary>
	/// The software parameters the library reads (SoftwareParameters.xml).
	/// </summary>
	public class SoftwareParameters
	{
		/// <summary>
		/// A drawn point closer than this many pixels to the last one is dropped.
		/// </summary>
		public int pixelDistanceMinimumFilter = 0;
	}

	/// <summary>
	/// The instrument's settings (InstrumentSettings.xml), read when it is made.
	/// </summary>
	public class InstrumentSettings
	{
		public InstrumentValues Values;

		public InstrumentSettings(string xmlFile)
		{
			using (FileStream fs = new FileStream(xmlFile, FileMode.Open))
			{
				Values = (InstrumentValues)new XmlSerializer(typeof(InstrumentValues)).Deserialize(fs);
			}
		}
	}

	public class InstrumentValues
	{
		/// <summary>
		/// One default IR spot per IR laser set, in the order of IRLaserSettings.
		/// </summary>
		public SpotSize[] DefaultSpotSizes;
	}

	public class SpotSize
	{
		public float Radius;
		public int Bias;
		public int Duration;
		public int Power;
	}
}
