/*
 * Holds the cutting and spot parameters edited in a property grid: dashed UV cut geometry, IR spot
 * settings, tacking spots, and UV laser power, speed and frequency. Per-setting IR values live in
 * three parallel arrays. The IR properties read and write the slot picked by the public Setting
 * field, so changing Setting switches all of them together. The radius, spacing and tacking
 * setters recompute the derived outer-radius fields, the UV setters clamp their input, and the UV
 * getters depend on UVLaserType. EnhCutCaptureSettings re-exposes the hidden UV power and
 * frequency as visible properties and adds a range-checked section thickness.
 */
using System;
using System.ComponentModel;
using CommonTypesParms;
using System.Windows.Forms;
using FormsUtils;
using DisplayNameAttribute = FormsUtils.DisplayNameAttribute;
namespace CaptureGroupManager
{
    [TypeConverter(typeof(FormsUtils.PropertiesDeluxeTypeConverter))]
    [Serializable]
    public class CutCaptureSettings
    {
        //UV Settings
        private float _DashedCutLength = 10f; //How many microns between each lineto segment, excluding the tab
        private float _DashedSkipLength = 2; // The skip between dashed cuts in imicrons
        //IR Settings
        private float _IRSpotRadius = 25; //ir spot radius
        /// <summary>
        /// Percentage by which the outer radius exceeds IRSpotRadius; IRSpotSpacing is the property
        /// that reads and writes it.
        /// </summary>
        private int _IROuterRadiusPercentage = (int)110; //100 percent is no overlap, monominoes
        //Tacking Settings
        private int _NumberTackingSpots = 2; //how many IR spots during a UV 'skip'
        private CommonTypesParms.laserSpotSizes _TackingSpotSize = CommonTypesParms.laserSpotSizes.spot25; //typically the same size as the ir spots (25um)
        private int _TackingSpotOuterRadiusPercentage = (int)110; //typically leaves some overlap, as it prevents flash burns in the middle of the skips
        //UV Settings
        protected eUVLaserType _UVLaserType = eUVLaserType.Std;
        /// <summary>
        /// Raw stored power: for Enh it is ten times the uvPower value, for Std it is the clamped
        /// uvPower as given.
        /// </summary>
        private int _FirmwareUVPowerScale = 100; // UV Power default is 100%
        private int _UVCuttingSpeed = 100; // UV Cutting Speed default is 100
        private int _MaxCutSpeed = 1000; // UV Max Cutting Speed default is 1000
        /// <summary>
        /// 050 is plain decimal 50, since C# has no octal literals; together with _MaxCutSpeed it
        /// bounds UVCuttingSpeed.
        /// </summary>
        private int _MinCutSpeed = 050; // UV Min Cutting Speed default is 50

        /// <summary>
        /// Parallel per-setting arrays indexed by (int)Setting; the constructor fills the laserSet1
        /// to laserSet3 slots, and none of them is tied to _IRSpotRadius.
        /// </summary>
        private float[] spotRadius = new float[3];
        private int[] power = new int[3];
        private int[] bias = new int[3];
        private int[] duration = new int[3];
        /// <summary>
        /// Picks the array slot every per-setting IR property uses; being a field, assigning it
        /// refreshes neither IRSpotRadius nor IRSpotOuterRadius.
        /// </summary>
        public IRLaserSettings Setting = IRLaserSettings.laserSet1;
        /// <summary>
        /// Derived value; only the IRSpotRadius and IRSpotSpacing setters keep it in step, and the
        /// default 27.5 is the default radius 25 at the default 110 percent.
        /// </summary>
        public float IRSpotOuterRadius = (float)27.5; //ir spot outer radius
        /// <summary>
        /// Derived from TackingSpotSize and its percentage; the starting 27.5 is the default spot25
        /// at the default 110 percent.
        /// </summary>
        public float TackingSpotOuterRadius = (float)27.5; // tacking spot outer radius
        public enum eUVLaserType
        {
            Std,
            Enh
        }
        
        /// <summary>
        /// Read back only when UVLaserType is Enh; other types report a fixed 1000 from
        /// uvPulseFrequency.
        /// </summary>
        protected int _UVPulseFrequency = 1000;
        public CutCaptureSettings()
        {
            // Seeds each slot with its own radius, power, duration and bias; the laserSet1 radius
            // of 25 matches the _IRSpotRadius default.
            int i = (int)IRLaserSettings.laserSet1;
            spotRadius[i]=(float)25;
            power[i] = 45;
            duration[i] = 5;
            bias[i] = 10;

            i = (int)IRLaserSettings.laserSet2;
            spotRadius[i] = (float)60;
            power[i] = 82;
            duration[i] = 35;
            bias[i] = 10;
            
            i = (int)IRLaserSettings.laserSet3;
            spotRadius[i] = (float)95;
            power[i] = 99;
            duration[i] = 49;
            bias[i] = 10;

        }

        /// <summary>
        /// No range check is made, so zero or negative lengths are stored as given.
        /// </summary>
        [CategoryAttribute("UV Settings")]
        [DisplayName("UV Cut Length")]
        [DescriptionAttribute("Length of UV cut line (in microns) before tab insertion")]
        public float DashedCutLength
        {
            get { return _DashedCutLength; }
            set
            {
                _DashedCutLength = value;
            }
        }
        [DisplayName("Tab Length")]
        [DescriptionAttribute("Distance (in microns) of space in between each UV cut length")]
        [CategoryAttribute("UV Settings")]

        public float DashedSkipLength
        {
            get { return _DashedSkipLength; }
            set
            {
                _DashedSkipLength = value;
            }
        }

        //IR Settings
        [Browsable(false)]
        public float IRSpotRadius
        {
            get { return _IRSpotRadius; }
            set
            {
                _IRSpotRadius = value;

                //keep in sync
                double scale = ((double)_IROuterRadiusPercentage) / 100.0; //110, the default, is ten percent larger in radius
                // Outer radius is radius times percentage/100, e.g. radius 30 at 110 percent gives
                // 33.
                double output = (double)_IRSpotRadius * scale;
                IRSpotOuterRadius = (float)output;
            }
        }

        [DisplayName("IR SpotSpacing")]
        [DescriptionAttribute("This determines the distance between IR spots, as a percentage of the diameter (100,+)")]
        [PropertyOrder(0)]
        [CategoryAttribute("IR Settings")]
        public int IRSpotSpacing
        {
            get { return _IROuterRadiusPercentage; }
            set
            {
                // Recomputes with the stored _IRSpotRadius, not the active array slot: spacing 120
                // with radius 25 gives outer radius 30.
                _IROuterRadiusPercentage = value;

                //keep in sync
                double scale = ((double)_IROuterRadiusPercentage) / 100.0; //110, the default, is ten percent larger in radius
                double output = (double)IRSpotRadius * scale;
                IRSpotOuterRadius = (float)output;
            }
        }

        [DisplayName("IR SpotDiameter")]
        [DescriptionAttribute("This sets IR spot diameter in micro meter")]
        [CategoryAttribute("IR Settings")]
        [PropertyOrder(1)]
        public float a_ActiveSpotDiameter
        {
            
            // Reports the active slot's radius doubled, so the laserSet2 default of 60 reads as
            // 120.
            get { return (float)spotRadius[(int)Setting]*2; }
            // Setting the diameter also sets IRSpotRadius, which keeps IRSpotOuterRadius in step;
            // a diameter of 50 gives radius 25 in the active slot.
            set { spotRadius[(int)Setting] = (float)value/2;  IRSpotRadius = spotRadius[(int)Setting];}
        }

        [DisplayName("IR SpotPower")]
        [DescriptionAttribute("This sets IR spot power")]
        [CategoryAttribute("IR Settings")]
        [PropertyOrder(2)]
       
        public int b_ActiveSpotPower
        {

            // Shares its slot with IRPower, so each of the two sees the other's writes.
            get { return power[(int)Setting]; }
            set { power[(int)Setting] = value; }
        }

        [DisplayName("IR SpotDuration")]
        [DescriptionAttribute("This sets IR spot duration")]
        [CategoryAttribute("IR Settings")]
        [PropertyOrder(3)]

        
        public int c_ActiveSpotDuration
        {

            // Shares its slot with IRDuration.
            get { return duration[(int)Setting]; }
            set { duration[(int)Setting] = value; }
        }

        //Tacking settings
        [DisplayName("IR SpotsPerCutLength")]
        [DescriptionAttribute("Number of IR spots provided per each UV cut length")]
        [CategoryAttribute("UV Settings")]
        public int NumberTackingSpots
        {
            // No check on the count; zero or negative values are stored unchanged.
            get { return _NumberTackingSpots; }
            set
            {
                _NumberTackingSpots = value;
            }
        }

        [Browsable(false)]
        public CommonTypesParms.laserSpotSizes TackingSpotSize
        {
            get { return _TackingSpotSize; }
            set
            {
                _TackingSpotSize = value;

                //keep in sync
                double scale = ((double)_TackingSpotOuterRadiusPercentage) / 100.0; //110, the default, is ten percent larger in radius
                // Casts the enum to int and scales that number as the radius by the percentage.
                double output = (int)_TackingSpotSize * scale;
                TackingSpotOuterRadius = (float)output;
            }
        }

        [Browsable(false)]
        public int TackingSpotOuterRadiusPercentage
        {
            get { return _TackingSpotOuterRadiusPercentage; }
            set
            {
                _TackingSpotOuterRadiusPercentage = value;

                //keep in sync
                double scale = ((double)_TackingSpotOuterRadiusPercentage) / 100.0; //110, the default, is ten percent larger in radius
                // Same formula as the TackingSpotSize setter, so the two can be set in either
                // order and end with the same outer radius.
                double output = (int)TackingSpotSize * scale;
                TackingSpotOuterRadius = (float)output;
            }
        }

        [Browsable(false)]
        public int IRPower
        {
            get { return power[(int)Setting]; }
            set { power[(int)Setting] = value; }
        }

        [Browsable(false)]
        public int IRBias
        {
            // Only reachable through this hidden property; every slot starts at 10.
            get { return bias[(int)Setting]; }
            set { bias[(int)Setting] = value; }
        }


        [Browsable(false)]
        public int IRDuration
        {
            get { return duration[(int)Setting]; }
            set { duration[(int)Setting] = value; }
        }

        [Browsable(false)]
        public float SpotRadius
        {
            get { return spotRadius[(int)Setting]; }
            // Writes the slot directly and leaves IRSpotRadius and IRSpotOuterRadius unchanged,
            // unlike a_ActiveSpotDiameter.
            set { spotRadius[(int)Setting] = value; }
        }

        [Browsable(false)]
        public eUVLaserType UVLaserType
        {
            get { return _UVLaserType; }
            set { _UVLaserType = value; }
        }

        [Browsable(false)]
        public int FirmwareUVPowerScale
        {
            get { return _FirmwareUVPowerScale; }
            set { _FirmwareUVPowerScale = value; }
        }

        [Description("The stage move speed for UV cutting (Default 100, Range: ~50-1000)")]
        [CategoryAttribute("UV Settings")]
        public int UVCuttingSpeed
        {
            get { return _UVCuttingSpeed; }
            set {
                // Lower bound is checked first: with the defaults, 20 becomes 50, 1500 becomes
                // 1000 and 300 is kept.
                if (value < _MinCutSpeed)
                {
                    _UVCuttingSpeed = _MinCutSpeed;
                }
                else
                    if (value > _MaxCutSpeed)
                {
                        _UVCuttingSpeed = _MaxCutSpeed;
                }
                else
                _UVCuttingSpeed = value;
            }
        }

        [Browsable(false)]
        [Description("The maximum speed for UV cutting (default: 1000)")]
        [CategoryAttribute("UV Settings")]
        public int MaxCutSpeed
        {
            // Write-only; changing a bound does not re-clamp an already stored UVCuttingSpeed,
            // only later assignments.
            set { _MaxCutSpeed = value; }
        }

        [Description("The minimum speed for UV cutting (default: 1000)")]
        [CategoryAttribute("UV Settings")]
        [Browsable(false)]
        public int MinCutSpeed
        {
            // Write-only, like MaxCutSpeed; it affects only later UVCuttingSpeed assignments.
            set { _MinCutSpeed = value; }
        }

        [Browsable(false)]
        [Description("The UV laser current (Default 8, Range: 1-100)")]
        [CategoryAttribute("UV Settings")]
        public float uvPower
        {
            get
            {
                float retVal;
                // Std always reports 100 whatever was stored; Enh stores tenths, so a
                // FirmwareUVPowerScale of 82 reads back as 8.2.
                switch (_UVLaserType)
                {
                    case eUVLaserType.Enh:
                        retVal = (float)FirmwareUVPowerScale / 10;
                        break;
                    case eUVLaserType.Std:
                    default:
                        retVal = (float)100;
                        break;
                }
                return retVal;
            }
            set
            {
                float power;
                // Clamps to 0..100 first; for Enh the value is then scaled by 10 and the cast
                // truncates, so setting 8.25 stores 82 and reads back as 8.2.
                if (value > (float)100)
                {
                    power = (float)100;
                }
                else if (value < (float)0)
                {
                    power = (float)0;
                }
                else
                {
                    power = value;
                }

                // Uses the current UVLaserType, so set the type before the power; changing the
                // type afterwards reinterprets the stored number.
                if (_UVLaserType == eUVLaserType.Enh)
                {
                    power = power * 10;
                }
                FirmwareUVPowerScale = (int)power;
            }
        }

        [Browsable(false)]
        [Description("Laser Pulse Frequency (Default 1000, Range: 10-5000Hz)")]
        [CategoryAttribute("UV Settings")]
        public int uvPulseFrequency
        {
            get
            {
                // Std reports a fixed 1000 even though the setter still stores and clamps the
                // value.
                if (_UVLaserType == eUVLaserType.Enh)
                    return (int)this._UVPulseFrequency;
                else
                    return 1000;
            }
            set
            {
                _UVPulseFrequency = value;
                // Clamps after storing: 7000 becomes 5000 and 3 becomes 10.
                if (_UVPulseFrequency > 5000)
                    _UVPulseFrequency = 5000; 
                else if (_UVPulseFrequency < 10)
                    _UVPulseFrequency = 10;
            }
        }
    }

    /// <summary>
    /// Construction adds nothing, so UVLaserType stays Std until it is set; until then UVCurrent
    /// reads 100 and UVPulseFrequency reads 1000.
    /// </summary>
    [TypeConverter(typeof(FormsUtils.PropertiesDeluxeTypeConverter))]
    [Serializable]
    public class EnhCutCaptureSettings : CaptureGroupManager.CutCaptureSettings
    {
        /// <summary>
        /// Default 8 microns; only the UVSectionThickness setter changes it.
        /// </summary>
        private int uvSectionThickness = 8;

        public EnhCutCaptureSettings()
            : base()
        {
        }

        [DescriptionAttribute("The UV laser current (Default 8, Range: 0.0-100.0)")]
        [Browsable(true)]
        [CategoryAttribute("UV Settings")]
        public float UVCurrent
        {
            get
            {
                // Visible counterpart of the hidden uvPower, with the same clamping and Enh
                // scaling on both get and set.
                return base.uvPower; 
            }
            set
            {
                uvPower = value; 
            }
        }

        [CategoryAttribute("UV Settings")]
        [DescriptionAttribute("Laser Pulse Frequency (Default 1000, Range: 10-5000Hz)")]
        [Browsable(true)]
        public int UVPulseFrequency
        {
            get
            {
                // Visible counterpart of the hidden uvPulseFrequency, with its 10..5000 clamp and
                // Std fixed value.
                return base.uvPulseFrequency;
            }
            set
            {
                uvPulseFrequency = value;
            }
        }

        [CategoryAttribute("UV Settings")]
        [DescriptionAttribute("UV Section Thickness (default 8 microns, Range:0-300)")]
        [Browsable(true)]
        public int UVSectionThickness
        {
            get
            {
                return this.uvSectionThickness; 
            }
            set
            {
                // Out-of-range values are ignored rather than clamped: setting 301 or -1 keeps the
                // previous thickness.
                if (value >= 0 && value <= 300)
                {
                    uvSectionThickness = value; 
                }
            }
        }
    }
}
