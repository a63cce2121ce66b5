/*
 * Holds one measurement channel's settings as a bindable model and converts them to and from the
 * device structure ChannelConfiguration_t. NewChannelConfiguration owns a
 * CustomSensorConfiguration, which owns two CustomCalibrationPoint objects. The constructors
 * create that whole chain, so it is non-null until a setter replaces part of it. The GetStruct
 * extension copies the settings into a new structure and packs the unit text into five byte slots.
 * GetClass builds a new model from a structure and unpacks those slots. Neither conversion carries
 * ChannelName, LastValueRecorded, LastValueRecordedHR or LastCustomCalibrationValue.
 */
using System;
using System.Text;
using GalaSoft.MvvmLight;
using static OblaZa.AltaroBusAPI;
using System.ComponentModel.DataAnnotations;

namespace MimeNix.Data
{
    /// <summary>
    /// <see cref="ChannelConfiguration_t"/>
    /// </summary>
    public class NewChannelConfiguration : ObservableObject
    {
        /// <summary>
        /// Fields and properties both stay public because the conversion extensions below read and
        /// write some raw fields directly and others through properties.
        /// </summary>
        public byte eChannelIndex;
        public byte u8IsEnabled;
        public ChannelCfgPreset_t eCfgPreset;
        public ChannelMode_t eMode;

        private byte u8SensorsPowerSupplyEnabled;
        public ulong u64LowFrequencySamplingPeriod;
        private SamplingUnit_t eLowFrequencySamplingUnit;
        private UInt64 u64HighFrequencySamplingPeriod;
        /// <summary>
        /// All four limits start at 0. Each has its own enable byte further down, and the
        /// conversions copy limits and enable bytes separately. A limit therefore keeps its number
        /// in the structure even while its enable byte is 0.
        /// </summary>
        private float f32RelativeThresholdMin = 0.0f;
        private float f32RelativeThresholdMax = 0.0f;
        private float f32AbsoluteThresholdMin = 0.0f;
        private float f32AbsoluteThresholdMax = 0.0f;
        /// <summary>
        /// eMode, u32PreTriggerStorageTime and u32PostTriggerStorageTime have no property at all,
        /// so both conversions copy them as fields, and changing them never raises a notification.
        /// </summary>
        public uint u32PreTriggerStorageTime;
        public uint u32PostTriggerStorageTime;
        public byte u8SensorValueIsInverted;

        private CustomSensorConfiguration cCustomSensorCfg;

        /// <summary>
        /// GetClass leaves these three at their defaults (null, 0, null), so a caller that rebuilds
        /// the model from a structure must restore them itself.
        /// </summary>
        private string channelName;
        private uint lastValueRecorded;
        private string lastValueRecordedHR;

        /// <summary>
        /// GetClass sets these four through their properties, so each raises a notification, and
        /// GetStruct reads them through the same properties.
        /// </summary>
        private byte u8RelativeThresholdMinEnabled;  
        private byte u8RelativeThresholdMaxEnabled;
        private byte u8AbsoluteThresholdMaxEnabled;
        private byte u8AbsoluteThresholdMinEnabled;

        /// <summary>
        /// The custom sensor block is created up front so that bindings and GetStruct can reach its
        /// calibration points without a null check.
        /// </summary>
        public NewChannelConfiguration()
        {
            this.CCustomSensorCfg = new CustomSensorConfiguration();                                         
        }
        public byte U8IsEnabled
        {
            get => u8IsEnabled;
            set => u8IsEnabled = value;
        }

        /// <summary>
        /// Both conversions write eChannelIndex as a raw field, and this property adds no
        /// notification.
        /// </summary>
        public byte EChannelIndex
        {
            get => eChannelIndex;
            set => eChannelIndex = value;
        }

        /// <summary>
        /// Raises a change notification, so the UI reacts when a preset is chosen. Setters without
        /// RaisePropertyChanged update bound views only on a full refresh.
        /// </summary>
        public ChannelCfgPreset_t ECfgPreset
        {
            get => eCfgPreset;
            set
            {
                eCfgPreset = value;
                RaisePropertyChanged("ECfgPreset");
            }               
            }        

        /// <summary>
        /// Uses the same storage as the public u64LowFrequencySamplingPeriod field, which both
        /// conversions use instead of this property.
        /// </summary>
        public ulong U64LowFrequencySamplingPeriod
        {
            get => u64LowFrequencySamplingPeriod;
            set => u64LowFrequencySamplingPeriod = value;
        }

        public byte U8SensorValueIsInverted
        {
            get => u8SensorValueIsInverted;
            set => u8SensorValueIsInverted = value;
        }
        
        public byte U8SensorsPowerSupplyEnabled
        {
            get => u8SensorsPowerSupplyEnabled;
            set => u8SensorsPowerSupplyEnabled = value;
        }               

        /// <summary>
        /// GetStruct dereferences this object and its two calibration points without null checks,
        /// so assigning null here makes the next GetStruct call throw NullReferenceException.
        /// </summary>
        public CustomSensorConfiguration CCustomSensorCfg
        {
            get => cCustomSensorCfg;
            set => cCustomSensorCfg = value;
        }

        /// <summary>
        /// Of the four threshold properties, only this one raises a notification.
        /// </summary>
        public float F32RelativeThresholdMin
        {
            get => f32RelativeThresholdMin;
            set
            {
                f32RelativeThresholdMin = value;
                RaisePropertyChanged("F32RelativeThresholdMin");
            }                
        }
        public float F32RelativeThresholdMax
        {
            get => f32RelativeThresholdMax;
            set => f32RelativeThresholdMax = value;
        }
        public float F32AbsoluteThresholdMin
        {
            get => f32AbsoluteThresholdMin;
            set => f32AbsoluteThresholdMin = value;
        }
        public float F32AbsoluteThresholdMax
        {
            get => f32AbsoluteThresholdMax;
            set => f32AbsoluteThresholdMax = value;
        }

        public SamplingUnit_t ELowFrequencySamplingUnit
        {
            get => eLowFrequencySamplingUnit;
            set => eLowFrequencySamplingUnit = value;
        }

        /// <summary>
        /// The backing field is private, so both conversions must go through this property for the
        /// high-frequency period.
        /// </summary>
        public ulong U64HighFrequencySamplingPeriod
        {
            get => u64HighFrequencySamplingPeriod;
            set => u64HighFrequencySamplingPeriod = value;
        }

        public string ChannelName
        {
            get => channelName;
            set
            {
                channelName = value;
                RaisePropertyChanged("ChannelName");
            }
        }
        public uint LastValueRecorded
        {
            get => lastValueRecorded;
            set
            {
                lastValueRecorded = value;
                RaisePropertyChanged("LastValueRecorded");
            }
        }

        public string LastValueRecordedHR
        {
            get => lastValueRecordedHR;
            set
            {
                lastValueRecordedHR = value;
                RaisePropertyChanged("LastValueRecordedHR");
            }
        }

        public byte U8RelativeThresholdMaxEnabled
        {
            get => u8RelativeThresholdMaxEnabled;
            set
            {
                u8RelativeThresholdMaxEnabled = value;
                RaisePropertyChanged("U8RelativeThresholdMaxEnabled");
            }
        }       

        public byte U8RelativeThresholdMinEnabled
        {
            get => u8RelativeThresholdMinEnabled;
            set
            {
                u8RelativeThresholdMinEnabled = value;
                RaisePropertyChanged("U8RelativeThresholdMinEnabled");
            }
        }

        public byte U8AbsoluteThresholdMaxEnabled
        {
            get => u8AbsoluteThresholdMaxEnabled;
            set
            {
                u8AbsoluteThresholdMaxEnabled = value;
                RaisePropertyChanged("U8AbsoluteThresholdMaxEnabled");
            }
        }       

        public byte U8AbsoluteThresholdMinEnabled
        {
            get => u8AbsoluteThresholdMinEnabled;
            set
            {
                u8AbsoluteThresholdMinEnabled = value;
                RaisePropertyChanged("U8AbsoluteThresholdMinEnabled");
            }
        }

    }

    
    /// <summary>
    /// Settings for a user-defined sensor: the electrical input type, a two-point calibration and a
    /// unit-of-measure text of up to five characters.
    /// </summary>
    public class CustomSensorConfiguration : ObservableObject
    {
        /// <summary>
        /// GetStruct carries only the electrical type, both points and the unit text from this
        /// class. LastCustomCalibrationValue stays on the model.
        /// </summary>
        private CustomSensorElectricalType_t eElectricalType;
        private CustomCalibrationPoint customCalibrationPointA;
        private CustomCalibrationPoint customCalibrationPointB;               

        /// <summary>
        /// Defaults to five spaces, which matches what GetStruct writes for unused unit slots (byte
        /// 32).
        /// </summary>
        private string s8UdmString = "     ";
      
        private string lastCustomCalibrationValue;

        /// <summary>
        /// Both points start with electrical and physical values of 0, so a fresh model converts to
        /// a structure whose calibration is all zeros.
        /// </summary>
        public CustomSensorConfiguration()
        {
            this.CustomCalibrationPointA = new CustomCalibrationPoint();
            this.CustomCalibrationPointB = new CustomCalibrationPoint();
                           
        }
        public CustomSensorElectricalType_t EElectricalType
        {
            get => eElectricalType;
            set => eElectricalType = value;
        }
      

        public CustomCalibrationPoint CustomCalibrationPointA
        {
            get => customCalibrationPointA;
            set => customCalibrationPointA = value;
        }
        public CustomCalibrationPoint CustomCalibrationPointB
        {
            get => customCalibrationPointB;
            set => customCalibrationPointB = value;
        }

        /// <summary>
        /// The annotation only reports validation errors. GetStruct silently drops any characters
        /// beyond the fifth.
        /// </summary>
        [MaxLength(5, ErrorMessage ="Max Length is 5")]
        public string S8UdmString
        {
            // This is a plain setter with no notification. GetStruct reads this value, and
            // GetClass overwrites it with five decoded characters.
            get => s8UdmString;
            set => s8UdmString = value;
        }

        public string LastCustomCalibrationValue
        {
            get => lastCustomCalibrationValue;
            set
            {
                lastCustomCalibrationValue = value;
                RaisePropertyChanged("LastCustomCalibrationValue");
            }
        }
    }

    /// <summary>
    /// One calibration pair mapping an electrical reading to the physical value it represents.
    /// Points A and B together define the custom sensor's conversion.
    /// </summary>
    public class CustomCalibrationPoint
    {
        private float f32ElectricalValue;
        private float f32PhysicalValue;

        /// <summary>
        /// Both conversions copy A and B value for value, so any float, including a negative value
        /// or NaN, reaches the structure unchanged.
        /// </summary>
        public float F32ElectricalValue
        {
            get => f32ElectricalValue;
            set => f32ElectricalValue = value;
        }
        public float F32PhysicalValue
        {
            get => f32PhysicalValue;
            set => f32PhysicalValue = value;
        }              
    }

    /// <summary>
    /// These are extension methods, so a caller writes model.GetStruct() or structure.GetClass().
    /// Neither changes its argument, and each returns a newly built object.
    /// </summary>
    public static class NewChannelConfigurationExpand
    {
        /// <summary>
        /// Builds the device structure from the bindable model. Each scalar is copied as is, and
        /// the unit text is packed into five single-byte slots.
        /// </summary>
        public static ChannelConfiguration_t GetStruct(this NewChannelConfiguration classValue)
        {      
            ChannelConfiguration_t struc = new ChannelConfiguration_t();
            // Fields with no notifying property are copied directly. The model's public fields and
            // the structure's fields share names, which keeps each line a plain one-to-one copy.
            struc.eChannelIndex = classValue.eChannelIndex;
            struc.u8IsEnabled = classValue.u8IsEnabled;
            struc.eCfgPreset = classValue.eCfgPreset;
            struc.eMode = classValue.eMode;
            struc.u64LowFrequencySamplingPeriod = classValue.u64LowFrequencySamplingPeriod;
            struc.u32PreTriggerStorageTime = classValue.u32PreTriggerStorageTime;
            struc.u32PostTriggerStorageTime = classValue.u32PostTriggerStorageTime;
                                         
            // Reads through the property, which returns the same public field, so this matches
            // copying u8SensorValueIsInverted directly.
            struc.u8SensorValueIsInverted = classValue.U8SensorValueIsInverted;
            
            
            // Limit values are copied here and their enable bytes at the end. The two groups do
            // not depend on each other.
            struc.f32AbsoluteThresholdMax = classValue.F32AbsoluteThresholdMax;                                           
            struc.f32AbsoluteThresholdMin = classValue.F32AbsoluteThresholdMin;
            struc.f32RelativeThresholdMax = classValue.F32RelativeThresholdMax;
            struc.f32RelativeThresholdMin = classValue.F32RelativeThresholdMin;
            
            // The nested structure and both calibration points are created fresh, so the result
            // never shares references with the model.
            struc.cCustomSensorCfg = new CustomSensorConfiguration_t();
            struc.cCustomSensorCfg.CustomCalibrationPointA = new CustomCalibrationPoint_t();
            struc.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue = classValue.CCustomSensorCfg.CustomCalibrationPointA.F32ElectricalValue;
            struc.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue = classValue.CCustomSensorCfg.CustomCalibrationPointA.F32PhysicalValue;
            struc.cCustomSensorCfg.CustomCalibrationPointB = new CustomCalibrationPoint_t();
            struc.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue = classValue.CCustomSensorCfg.CustomCalibrationPointB.F32ElectricalValue;
            struc.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue = classValue.CCustomSensorCfg.CustomCalibrationPointB.F32PhysicalValue;
            struc.cCustomSensorCfg.eElectricalType = classValue.CCustomSensorCfg.EElectricalType;
            
            // ASCII encoding turns any non-ASCII character, including '°', into '?'. Each slot
            // below therefore checks the original character for '°' and sends byte 1 in its place.
            byte[] stringbytes = Encoding.ASCII.GetBytes(classValue.CCustomSensorCfg.S8UdmString);
            
            // Slots past the end of the text are padded with spaces (32). For example, "mV"
            // becomes 'm','V',32,32,32.
            if(stringbytes.Length != 0)
            {
                // '°' is sent as byte 1. GetClass turns byte 1 back into '°', so both sides must
                // use the same marker.
                if(classValue.CCustomSensorCfg.S8UdmString.Substring(0, 1) == "°")
                {
                    // Example: "°C" sets this slot to 1, slot 1 to 'C' (67) and slots 2 to 4 to
                    // 32.
                    struc.cCustomSensorCfg.s8UdmString_ch0 = 1;
                }
                else
                {
                    // Re-encodes the whole text and takes index 0, which is the same byte as
                    // stringbytes[0]. For "mV" that is 'm' (109).
                    struc.cCustomSensorCfg.s8UdmString_ch0 = Encoding.ASCII.GetBytes(classValue.CCustomSensorCfg.S8UdmString)[0];
                }

            }
            else
            {
                // For empty text every later length test also fails, so all five slots become 32,
                // and GetClass later yields five spaces.
                struc.cCustomSensorCfg.s8UdmString_ch0 = 32;
            }
                        
            // Slots 1 to 4 repeat the slot-0 pattern with the index moved by one. Any change to
            // the marker or the padding must be made in all five blocks and mirrored in GetClass.
            if(stringbytes.Length>1)
            {
                if (classValue.CCustomSensorCfg.S8UdmString.Substring(1, 1) == "°")
                {
                    // Example: "m°" sets this slot to 1, while slot 0 holds 'm' (109).
                    struc.cCustomSensorCfg.s8UdmString_ch1 = 1;
                }
                else
                {
                    // For "mV" this gives 'V' (86).
                    struc.cCustomSensorCfg.s8UdmString_ch1 = Encoding.ASCII.GetBytes(classValue.CCustomSensorCfg.S8UdmString)[1];
                }            
            }
            else
            {
                // Reached for one-character text: "V" becomes 'V',32,32,32,32.
                struc.cCustomSensorCfg.s8UdmString_ch1 = 32;
            }
                        
            if (stringbytes.Length > 2)
            {
                if (classValue.CCustomSensorCfg.S8UdmString.Substring(2, 1) == "°")
                {
                    struc.cCustomSensorCfg.s8UdmString_ch2 = 1;
                }
                else
                {
                    // For "kPa" this gives 'a' (97), the last character.
                    struc.cCustomSensorCfg.s8UdmString_ch2 = Encoding.ASCII.GetBytes(classValue.CCustomSensorCfg.S8UdmString)[2];
                }
            }
            else
            {
                struc.cCustomSensorCfg.s8UdmString_ch2 = 32;
            }
                       
            // For "kPa" (length 3) this test fails, so slots 3 and 4 are padded with 32.
            if (stringbytes.Length > 3)
            {
                if (classValue.CCustomSensorCfg.S8UdmString.Substring(3, 1) == "°")
                {
                    struc.cCustomSensorCfg.s8UdmString_ch3 = 1;
                }
                else
                {
                    struc.cCustomSensorCfg.s8UdmString_ch3 = Encoding.ASCII.GetBytes(classValue.CCustomSensorCfg.S8UdmString)[3];
                }
            }
            else
            {
                struc.cCustomSensorCfg.s8UdmString_ch3 = 32;
            }
            
            if (stringbytes.Length > 4)
            {
                // A '°' here, as in "abcd°", sends 1 in the last slot.
                if (classValue.CCustomSensorCfg.S8UdmString.Substring(4, 1) == "°")
                {
                    struc.cCustomSensorCfg.s8UdmString_ch4 = 1;
                }
                else
                {
                    // With exactly five characters, for example "m/s^2", this takes the '2', and
                    // no slot is padded.
                    struc.cCustomSensorCfg.s8UdmString_ch4 = Encoding.ASCII.GetBytes(classValue.CCustomSensorCfg.S8UdmString)[4];
                }
            }
            else
            {
                struc.cCustomSensorCfg.s8UdmString_ch4 = 32;
            }

            // These assignments come after the unit packing, but they are independent of it, so
            // the order does not matter.
            struc.u64HighFrequencySamplingPeriod = classValue.U64HighFrequencySamplingPeriod;
            // These are read through plain properties whose backing fields are private, unlike the
            // raw fields copied at the start.
            struc.eLowFrequencySamplingUnit = classValue.ELowFrequencySamplingUnit;
            struc.u8SensorsPowerSupplyEnabled = classValue.U8SensorsPowerSupplyEnabled;

            

            // The enable bytes go through their properties, and their order here has no effect on
            // the result.
            struc.u8RelativeThresholdMaxEnabled = classValue.U8RelativeThresholdMaxEnabled;
            struc.u8RelativeThresholdMinEnabled = classValue.U8RelativeThresholdMinEnabled;
            struc.u8AbsoluteThresholdMaxEnabled = classValue.U8AbsoluteThresholdMaxEnabled;
            struc.u8AbsoluteThresholdMinEnabled = classValue.U8AbsoluteThresholdMinEnabled;

            return struc;
        }

        /// <summary>
        /// Builds a new bindable model from the device structure. The result shares no objects with
        /// any model already in use.
        /// </summary>
        public static NewChannelConfiguration GetClass(this ChannelConfiguration_t structValue)
        {
            // The constructor's custom sensor block is replaced below, so its defaults, such as
            // the five-space unit text, never reach the result.
            NewChannelConfiguration clas = new NewChannelConfiguration();

            // Raw fields are set directly and raise nothing. Values set through notifying
            // properties raise events on this new object before any caller has been able to
            // subscribe.
            clas.eChannelIndex = structValue.eChannelIndex;
            clas.u8IsEnabled = structValue.u8IsEnabled;
            clas.eCfgPreset = structValue.eCfgPreset;
            clas.eMode = structValue.eMode;
            clas.u64LowFrequencySamplingPeriod = structValue.u64LowFrequencySamplingPeriod;
            clas.u32PreTriggerStorageTime = structValue.u32PreTriggerStorageTime;
            clas.u32PostTriggerStorageTime = structValue.u32PostTriggerStorageTime;
            // Written to the field while GetStruct reads the property, and both touch the same
            // storage.
            clas.u8SensorValueIsInverted = structValue.u8SensorValueIsInverted;


            // Threshold limits and enable bytes are restored independently, mirroring GetStruct.
            clas.F32AbsoluteThresholdMax = structValue.f32AbsoluteThresholdMax;
            clas.F32AbsoluteThresholdMin = structValue.f32AbsoluteThresholdMin;
            clas.F32RelativeThresholdMax = structValue.f32RelativeThresholdMax;
            clas.F32RelativeThresholdMin = structValue.f32RelativeThresholdMin;

            clas.CCustomSensorCfg = new CustomSensorConfiguration();
            clas.CCustomSensorCfg.CustomCalibrationPointA = new CustomCalibrationPoint();
            clas.CCustomSensorCfg.CustomCalibrationPointA.F32ElectricalValue = structValue.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue;
            clas.CCustomSensorCfg.CustomCalibrationPointA.F32PhysicalValue = structValue.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue;
            clas.CCustomSensorCfg.CustomCalibrationPointB = new CustomCalibrationPoint();
            clas.CCustomSensorCfg.CustomCalibrationPointB.F32ElectricalValue = structValue.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue;
            clas.CCustomSensorCfg.CustomCalibrationPointB.F32PhysicalValue = structValue.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue;
            // The electrical type is copied after the points, and the order within this block has
            // no effect.
            clas.CCustomSensorCfg.EElectricalType = structValue.cCustomSensorCfg.eElectricalType;

            // The five slots are decoded in order. A byte of 1 decodes to a control character here
            // and is replaced by '°' in the steps below.
            byte[] udmbytes = { structValue.cCustomSensorCfg.s8UdmString_ch0, structValue.cCustomSensorCfg.s8UdmString_ch1, structValue.cCustomSensorCfg.s8UdmString_ch2, structValue.cCustomSensorCfg.s8UdmString_ch3, structValue.cCustomSensorCfg.s8UdmString_ch4 };
            // ASCII decoding of five bytes always gives five characters, so the Substring offsets
            // below stay in range. Space padding is kept as part of the text.
            string s = Encoding.ASCII.GetString(udmbytes);
                        
            // The text is stored first because each replacement below reads the current value back
            // from the property and rewrites it.
            clas.CCustomSensorCfg.S8UdmString = s;

            // Each replacement keeps the string at five characters, which lets the next slot's
            // fixed offsets stay valid. Example: bytes 1,'C',32,32,32 become "°C   ".
            if (structValue.cCustomSensorCfg.s8UdmString_ch0 == 1)
            {
                // Substring(1) keeps characters 1 to 4. Any byte of 1 turns into '°' here, so a
                // text that held U+0001 before GetStruct also comes back as '°'.
                clas.CCustomSensorCfg.S8UdmString = "°"+clas.CCustomSensorCfg.S8UdmString.Substring(1);
            }
            if (structValue.cCustomSensorCfg.s8UdmString_ch1 == 1)
            {
                // The slots are handled left to right on the updated text, so several markers
                // combine: bytes 1,1,32,32,32 become "°°   ".
                clas.CCustomSensorCfg.S8UdmString = clas.CCustomSensorCfg.S8UdmString.Substring(0,1)+"°" + clas.CCustomSensorCfg.S8UdmString.Substring(2);
            }
            if (structValue.cCustomSensorCfg.s8UdmString_ch2 == 1)
            {
                clas.CCustomSensorCfg.S8UdmString = clas.CCustomSensorCfg.S8UdmString.Substring(0, 2) + "°" + clas.CCustomSensorCfg.S8UdmString.Substring(3);
            }
            if (structValue.cCustomSensorCfg.s8UdmString_ch3 == 1)
            {
                clas.CCustomSensorCfg.S8UdmString = clas.CCustomSensorCfg.S8UdmString.Substring(0, 3) + "°" + clas.CCustomSensorCfg.S8UdmString.Substring(4);
            }
            if (structValue.cCustomSensorCfg.s8UdmString_ch4 == 1)
            {
                // The last slot has nothing after it, so only the first four characters are kept
                // before the '°'.
                clas.CCustomSensorCfg.S8UdmString = clas.CCustomSensorCfg.S8UdmString.Substring(0, 4) + "°";
            }

            // These three go through plain properties with no notification.
            clas.U64HighFrequencySamplingPeriod = structValue.u64HighFrequencySamplingPeriod;
            clas.ELowFrequencySamplingUnit = structValue.eLowFrequencySamplingUnit;
            clas.U8SensorsPowerSupplyEnabled = structValue.u8SensorsPowerSupplyEnabled;


            // These are set through notifying properties, like the threshold limits above.
            clas.U8RelativeThresholdMaxEnabled = structValue.u8RelativeThresholdMaxEnabled;
            clas.U8RelativeThresholdMinEnabled = structValue.u8RelativeThresholdMinEnabled;
            clas.U8AbsoluteThresholdMaxEnabled = structValue.u8AbsoluteThresholdMaxEnabled;
            clas.U8AbsoluteThresholdMinEnabled = structValue.u8AbsoluteThresholdMinEnabled;

            return clas;
        }
    }
}
