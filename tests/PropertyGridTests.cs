using System;
using System.ComponentModel;
using System.Linq;
using CaptureGroupManager;
using FormsUtils;
using Xunit;

// What a property grid shows of the settings and of a capture group, through the converter they name.
public class PropertyGridTests
{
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
		Assert.Equal(new[] { "IR SpotsPerCutLength", "Tab Length", "UV Cut Length", "UVCuttingSpeed" }, settings.Skip(4).OrderBy(s => s));
		Assert.Contains("UVSectionThickness", Shown(new EnhCutCaptureSettings()));

		string[] group = Shown(new CaptureGroup());
		Assert.Equal(new[] { "Name", "Annotation", "IR SpotColor", "UV CutColor", "Fill IR Spot" }, group.Take(5));
		Assert.Equal(new[] { "Area_Capture", "Area_Cut", "Area_Total" }, group.Skip(5).OrderBy(s => s));
	}
}
