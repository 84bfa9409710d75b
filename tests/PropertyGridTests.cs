/*
 * Xunit tests that read the property grid's view of the settings classes and of CaptureGroup
 * through the type converter those types report. They also check that the spot values are kept
 * separately for each IR laser set, and that UV speed, current, frequency and section thickness
 * are held within limits.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CaptureGroupManager;
using CommonTypesParms;
using FormsUtils;
using Xunit;

// What a property grid shows of the settings and of a capture group, through the converter they name.
public class PropertyGridTests
{
	/// <summary>
	/// Returns the display names of the browsable properties, in the order the converter gives
	/// them, after confirming the converter's type.
	/// </summary>
	static string[] Shown(object value)
	{
		TypeConverter converter = TypeDescriptor.GetConverter(value);
		Assert.IsType<PropertiesDeluxeTypeConverter>(converter);
		return converter.GetProperties(null, value, new Attribute[] { BrowsableAttribute.Yes })
			.Cast<PropertyDescriptor>().Select(p => p.DisplayName).ToArray();
	}

	[Fact]
	public void PropertiesAreOrderedByPropertyOrderUnderTheirDisplayNames()
	{
		string[] settings = Shown(new CutCaptureSettings());
		Assert.Equal(new[] { "IR SpotSpacing", "IR SpotDiameter", "IR SpotPower", "IR SpotDuration" }, settings.Take(4));
		// The last four are sorted before comparing, so only which names they are is checked, not
		// their order; eight names are shown in all.
		Assert.Equal(new[] { "IR SpotsPerCutLength", "Tab Length", "UV Cut Length", "UVCuttingSpeed" }, settings.Skip(4).OrderBy(s => s));
		Assert.Contains("UVSectionThickness", Shown(new EnhCutCaptureSettings()));

		string[] group = Shown(new CaptureGroup());
		Assert.Equal(new[] { "Name", "Annotation", "IR SpotColor", "UV CutColor", "Fill IR Spot" }, group.Take(5));
		Assert.Equal(new[] { "Area_Capture", "Area_Cut", "Area_Total" }, group.Skip(5).OrderBy(s => s));
	}

	[Fact]
	public void EachIRLaserSetKeepsItsOwnSpotValues()
	{
		CutCaptureSettings settings = new CutCaptureSettings();
		settings.Setting = IRLaserSettings.laserSet2;
		// Set 2 starts with diameter 120, power 82 and duration 35.
		Assert.Equal(new[] { 120, 82, 35 }, new[] { (int)settings.a_ActiveSpotDiameter, settings.b_ActiveSpotPower, settings.c_ActiveSpotDuration });
		settings.b_ActiveSpotPower = 70;
		settings.a_ActiveSpotDiameter = 100;

		settings.Setting = IRLaserSettings.laserSet1;
		// Switching sets swaps in each set's own values: set 1 shows 50 and 45, and set 2 keeps
		// the edited 100 and 70. IRPower reads the active set's power.
		Assert.Equal(new[] { 50, 45 }, new[] { (int)settings.a_ActiveSpotDiameter, settings.IRPower });
		settings.Setting = IRLaserSettings.laserSet2;
		Assert.Equal(new[] { 100, 70 }, new[] { (int)settings.a_ActiveSpotDiameter, settings.IRPower });
	}

	[Fact]
	public void UVSpeedCurrentAndFrequencyStayWithinTheirLimits()
	{
		EnhCutCaptureSettings settings = new EnhCutCaptureSettings();
		settings.UVCuttingSpeed = 10;
		// Speed is held between 50 and the maximum, 1000 by default; raising MaxCutSpeed to 2000
		// lets 1500 stand.
		Assert.Equal(50, settings.UVCuttingSpeed);
		settings.UVCuttingSpeed = 5000;
		Assert.Equal(1000, settings.UVCuttingSpeed);
		settings.MaxCutSpeed = 2000;
		settings.UVCuttingSpeed = 1500;
		Assert.Equal(1500, settings.UVCuttingSpeed);

		settings.UVCurrent = 8.7f;
		settings.UVPulseFrequency = 9000;
		Assert.Equal(new[] { 100, 1000 }, new[] { (int)settings.UVCurrent, settings.UVPulseFrequency });
		settings.UVLaserType = CutCaptureSettings.eUVLaserType.Enh;
		// Switching the laser type to Enh sets the frequency to 5000, and its lower limit becomes
		// 10.
		Assert.Equal(5000, settings.UVPulseFrequency);
		settings.UVPulseFrequency = 1;
		Assert.Equal(10, settings.UVPulseFrequency);
		settings.UVCurrent = 8.5f;
		// Under Enh the current keeps 8.5, and the firmware scale reads 85, ten times the current;
		// the current is then held between 0 and 100.
		Assert.Equal(new[] { 8.5f, 85 }, new[] { settings.UVCurrent, settings.FirmwareUVPowerScale });
		settings.UVCurrent = 150;
		Assert.Equal(100f, settings.UVCurrent);
		settings.UVCurrent = -5;
		Assert.Equal(0f, settings.UVCurrent);

		settings.UVSectionThickness = 301;
		Assert.Equal(8, settings.UVSectionThickness);
	}
}
