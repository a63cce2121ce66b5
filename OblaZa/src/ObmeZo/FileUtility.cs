/*
 * Static helpers built on the AltaroBusAPI wrapper for a node with four channels: they read the
 * alarm thresholds stored in a file's record info, turn a raw channel sample into a display string
 * using the channel's preset, and read a channel's latest sample as a custom displacement value,
 * switching the channel first if needed. Each public bus method fills a configuration struct with
 * fixed defaults, sends one blocking command that fills it by ref, checks only the communication
 * return code, and then computes from the result. No state is kept between calls. In
 * GetChannelCustumValueString the optional set command always goes out before the last-values
 * request. The file also declares a native export entry point and small helpers: a minimum search,
 * a conversion of the sampling period to microseconds, and conversion between DateTime and
 * milliseconds since the Unix epoch.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using OblaZa;


namespace ObmeZo
{
	/// <summary>
	/// Holds no fields, so each method works only on its arguments and on what the bus calls
	/// return.
	/// </summary>
	public static class FileUtility
	{
		/// <summary>
		/// Binds to the ExportFileContentToFile_C export of OblaZa-x86.dll. The caller allocates
		/// u8filename at its required size. Because the parameter is marked Out, whatever the
		/// native side writes into it is seen in the caller's array afterwards.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("OblaZa-x86.dll", EntryPoint = "ExportFileContentToFile_C")]
		public static extern short ExportFileContentToFile_C(
			uint u32NodeIndex,
			uint u32requestFileIndex,
			[System.Runtime.InteropServices.OutAttribute()]
			byte[] u8filename,
			byte boCheckOtherNode
		);

		/// <summary>
		/// Pack = 1 with sequential layout gives four back-to-back 4-byte floats, 16 bytes with no
		/// padding. Reordering the fields changes that layout.
		/// </summary>
		[StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
		public struct ChannelThreshold_t
		{               
			public float f32RelativeThresholdMax;
			public float f32AbsoluteThresholdMax;
			public float f32RelativeThresholdMin;
			public float f32AbsoluteThresholdMin;  
		}

		/// <summary>
		/// Returns the position of the smallest value with a linear scan, taking element 0 as the
		/// first candidate. An empty array throws IndexOutOfRangeException on the first read. For {
		/// 5, 3, 3, 7 } the result is 1.
		/// </summary>
		public static byte u8GetMinimumIndex(UInt64[] u64ValueArray)
		{
			byte i;
			// The length is cast to byte, so an array of 256 elements gives 0 and an array of 300
			// gives 44. Only that many leading elements are scanned.
			byte size = (byte)u64ValueArray.Length; /* calculate size of the array */
			byte returnValue = 0;
			UInt64 minimum = u64ValueArray[0];
			for (i = 1; i < size; i++)
			{                           
				// The comparison is strict, so on ties the earliest index wins. A later element
				// equal to the current minimum never replaces it.
				if (u64ValueArray[i] < minimum)
				{
					minimum = u64ValueArray[i];
					returnValue = i;
				}  
			}  
			return returnValue;
		}
		 
		/// <summary>
		/// Reads the record info of one stored file and copies the four alarm thresholds of each of
		/// its four channels. requestedThreshold must hold at least four elements, and channel 1
		/// lands in element 0. The thresholds are valid only when the returned result is OP_EXE_OK.
		/// </summary>
		public static AltaroBusAPI.OperationResult_t GetChannelThresholdFromFile(uint u32NodeIndex,uint u32requestFileIndex,ref ChannelThreshold_t[] requestedThreshold)
		{
			// The result starts as an undefined error and is replaced in full by the return of the
			// bus call below.
			AltaroBusAPI.OperationResult_t sOpResult;
			sOpResult.boOperationFault = 0;
			sOpResult.eComunicationOpReturnCode = AltaroBusAPI.OpComunicationReturnCode.OP_UNDEFINED_ERROR;
			sOpResult.eGenericMsgResponseCode = AltaroBusAPI.GenericMsgResponseCode.RESP_UNDEFINED;
			AltaroBusAPI.ChannelConfiguration_t[] channelCfg = new AltaroBusAPI.ChannelConfiguration_t[4];

			// Every field of the record info is set before the call, including nested timestamps,
			// the four channel configurations and the file marker. The struct therefore goes out
			// with known values.
			AltaroBusAPI.FileInfo requestedFileInfo = new AltaroBusAPI.FileInfo();

			requestedFileInfo.cStartTimeStamp.u16Milliseconds = 0;
			requestedFileInfo.cStartTimeStamp.u8Seconds = 0;
			requestedFileInfo.cStartTimeStamp.u8Minutes = 0;
			requestedFileInfo.cStartTimeStamp.u8Hours = 0;
			requestedFileInfo.cStartTimeStamp.u8Days = 0;
			requestedFileInfo.cStartTimeStamp.u8Weekday = 0;
			requestedFileInfo.cStartTimeStamp.u8Months = 0;
			requestedFileInfo.cStartTimeStamp.u8Years = 0;
			requestedFileInfo.cStopTimeStamp.u16Milliseconds = 0;
			requestedFileInfo.cStopTimeStamp.u8Seconds = 0;
			requestedFileInfo.cStopTimeStamp.u8Minutes = 0;
			requestedFileInfo.cStopTimeStamp.u8Hours = 0;
			requestedFileInfo.cStopTimeStamp.u8Days = 0;
			requestedFileInfo.cStopTimeStamp.u8Weekday = 0;
			requestedFileInfo.cStopTimeStamp.u8Months = 0;
			requestedFileInfo.cStopTimeStamp.u8Years = 0;
			requestedFileInfo.cChannelConfiguration_1.u64LowFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_1.eChannelIndex = 0;
			requestedFileInfo.cChannelConfiguration_1.u8IsEnabled = 0;
			requestedFileInfo.cChannelConfiguration_1.eCfgPreset = AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
			requestedFileInfo.cChannelConfiguration_1.eMode = AltaroBusAPI.ChannelMode_t.CH_MODE_DISABLED;
			requestedFileInfo.cChannelConfiguration_1.u8SensorsPowerSupplyEnabled = 0;
			requestedFileInfo.cChannelConfiguration_1.u64LowFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_1.eLowFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			requestedFileInfo.cChannelConfiguration_1.u64HighFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_1.eHighFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			requestedFileInfo.cChannelConfiguration_1.f32RelativeThresholdMax = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.f32AbsoluteThresholdMax = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.f32RelativeThresholdMin = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.f32AbsoluteThresholdMin = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.u32PreTriggerStorageTime = 0;
			requestedFileInfo.cChannelConfiguration_1.u32PostTriggerStorageTime = 0;
			requestedFileInfo.cChannelConfiguration_1.u8SensorValueIsInverted = 0;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.eElectricalType = AltaroBusAPI.CustomSensorElectricalType_t.EL_VOLTAGE;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.f32CustomDisplacementSensorLength = 0.0f;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.s8UdmString_ch0 = 0;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.s8UdmString_ch1 = 0;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.s8UdmString_ch2 = 0;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.s8UdmString_ch3 = 0;
			requestedFileInfo.cChannelConfiguration_1.cCustomSensorCfg.s8UdmString_ch4 = 0;
			// u32zeroValue starts with its high byte set. In GetChannelValueString, a set high
			// byte selects the plain scale-and-offset formula rather than the zero-referenced one.
			requestedFileInfo.cChannelConfiguration_1.u32zeroValue = 0xff000000;
			requestedFileInfo.cChannelConfiguration_1.u8RelativeThresholdMaxEnabled = 0;
			requestedFileInfo.cChannelConfiguration_1.u8RelativeThresholdMinEnabled = 0;
			requestedFileInfo.cChannelConfiguration_1.u8AbsoluteThresholdMaxEnabled = 0;
			requestedFileInfo.cChannelConfiguration_1.u8AbsoluteThresholdMinEnabled = 0;
			requestedFileInfo.cChannelConfiguration_1.u8Spare0 = 0;
			requestedFileInfo.cChannelConfiguration_1.u8Spare1 = 0;
			requestedFileInfo.cChannelConfiguration_1.u8Spare2 = 0;
			requestedFileInfo.cChannelConfiguration_1.u8Spare3 = 0;
			requestedFileInfo.cChannelConfiguration_2.u64LowFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_2.eChannelIndex = 0;
			requestedFileInfo.cChannelConfiguration_2.u8IsEnabled = 0;
			requestedFileInfo.cChannelConfiguration_2.eCfgPreset = AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
			requestedFileInfo.cChannelConfiguration_2.eMode = AltaroBusAPI.ChannelMode_t.CH_MODE_DISABLED;
			requestedFileInfo.cChannelConfiguration_2.u8SensorsPowerSupplyEnabled = 0;
			requestedFileInfo.cChannelConfiguration_2.u64LowFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_2.eLowFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			requestedFileInfo.cChannelConfiguration_2.u64HighFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_2.eHighFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			requestedFileInfo.cChannelConfiguration_2.f32RelativeThresholdMax = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.f32AbsoluteThresholdMax = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.f32RelativeThresholdMin = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.f32AbsoluteThresholdMin = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.u32PreTriggerStorageTime = 0;
			requestedFileInfo.cChannelConfiguration_2.u32PostTriggerStorageTime = 0;
			requestedFileInfo.cChannelConfiguration_2.u8SensorValueIsInverted = 0;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.eElectricalType = AltaroBusAPI.CustomSensorElectricalType_t.EL_VOLTAGE;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.f32CustomDisplacementSensorLength = 0.0f;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.s8UdmString_ch0 = 0;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.s8UdmString_ch1 = 0;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.s8UdmString_ch2 = 0;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.s8UdmString_ch3 = 0;
			requestedFileInfo.cChannelConfiguration_2.cCustomSensorCfg.s8UdmString_ch4 = 0;
			requestedFileInfo.cChannelConfiguration_2.u32zeroValue = 0xff000000;
			requestedFileInfo.cChannelConfiguration_2.u8RelativeThresholdMaxEnabled = 0;
			requestedFileInfo.cChannelConfiguration_2.u8RelativeThresholdMinEnabled = 0;
			requestedFileInfo.cChannelConfiguration_2.u8AbsoluteThresholdMaxEnabled = 0;
			requestedFileInfo.cChannelConfiguration_2.u8AbsoluteThresholdMinEnabled = 0;
			requestedFileInfo.cChannelConfiguration_2.u8Spare0 = 0;
			requestedFileInfo.cChannelConfiguration_2.u8Spare1 = 0;
			requestedFileInfo.cChannelConfiguration_2.u8Spare2 = 0;
			requestedFileInfo.cChannelConfiguration_2.u8Spare3 = 0;
			requestedFileInfo.cChannelConfiguration_3.u64LowFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_3.eChannelIndex = 0;
			requestedFileInfo.cChannelConfiguration_3.u8IsEnabled = 0;
			requestedFileInfo.cChannelConfiguration_3.eCfgPreset = AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
			requestedFileInfo.cChannelConfiguration_3.eMode = AltaroBusAPI.ChannelMode_t.CH_MODE_DISABLED;
			requestedFileInfo.cChannelConfiguration_3.u8SensorsPowerSupplyEnabled = 0;
			requestedFileInfo.cChannelConfiguration_3.u64LowFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_3.eLowFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			requestedFileInfo.cChannelConfiguration_3.u64HighFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_3.eHighFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			requestedFileInfo.cChannelConfiguration_3.f32RelativeThresholdMax = 0.0f;
			requestedFileInfo.cChannelConfiguration_3.f32AbsoluteThresholdMax = 0.0f;
			requestedFileInfo.cChannelConfiguration_3.f32RelativeThresholdMin = 0.0f;
			requestedFileInfo.cChannelConfiguration_3.f32AbsoluteThresholdMin = 0.0f;
			requestedFileInfo.cChannelConfiguration_3.u32PreTriggerStorageTime = 0;
			requestedFileInfo.cChannelConfiguration_3.u32PostTriggerStorageTime = 0;
			requestedFileInfo.cChannelConfiguration_3.u8SensorValueIsInverted = 0;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.eElectricalType = AltaroBusAPI.CustomSensorElectricalType_t.EL_VOLTAGE;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue= 0.0f;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.f32CustomDisplacementSensorLength = 0.0f;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.s8UdmString_ch0 = 0;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.s8UdmString_ch1 = 0;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.s8UdmString_ch2 = 0;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.s8UdmString_ch3 = 0;
			requestedFileInfo.cChannelConfiguration_3.cCustomSensorCfg.s8UdmString_ch4 = 0;
			requestedFileInfo.cChannelConfiguration_3.u32zeroValue = 0xff000000;
			requestedFileInfo.cChannelConfiguration_3.u8RelativeThresholdMaxEnabled = 0;
			requestedFileInfo.cChannelConfiguration_3.u8RelativeThresholdMinEnabled = 0;
			requestedFileInfo.cChannelConfiguration_3.u8AbsoluteThresholdMaxEnabled = 0;
			requestedFileInfo.cChannelConfiguration_3.u8AbsoluteThresholdMinEnabled = 0;
			requestedFileInfo.cChannelConfiguration_3.u8Spare0 = 0;
			requestedFileInfo.cChannelConfiguration_3.u8Spare1 = 0;
			requestedFileInfo.cChannelConfiguration_3.u8Spare2 = 0;
			requestedFileInfo.cChannelConfiguration_3.u8Spare3 = 0;
			requestedFileInfo.cChannelConfiguration_4.u64LowFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_4.eChannelIndex = 0;
			requestedFileInfo.cChannelConfiguration_4.u8IsEnabled = 0;
			requestedFileInfo.cChannelConfiguration_4.eCfgPreset = AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
			requestedFileInfo.cChannelConfiguration_4.eMode = AltaroBusAPI.ChannelMode_t.CH_MODE_DISABLED;
			requestedFileInfo.cChannelConfiguration_4.u8SensorsPowerSupplyEnabled = 0;
			requestedFileInfo.cChannelConfiguration_4.u64LowFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_4.eLowFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			requestedFileInfo.cChannelConfiguration_4.u64HighFrequencySamplingPeriod = 0;
			requestedFileInfo.cChannelConfiguration_4.eHighFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			requestedFileInfo.cChannelConfiguration_4.f32RelativeThresholdMax = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.f32AbsoluteThresholdMax = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.f32RelativeThresholdMin = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.f32AbsoluteThresholdMin = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.u32PreTriggerStorageTime = 0;
			requestedFileInfo.cChannelConfiguration_4.u32PostTriggerStorageTime = 0;
			requestedFileInfo.cChannelConfiguration_4.u8SensorValueIsInverted = 0;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.eElectricalType = AltaroBusAPI.CustomSensorElectricalType_t.EL_VOLTAGE;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.f32CustomDisplacementSensorLength = 0.0f;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.s8UdmString_ch0 = 0;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.s8UdmString_ch1 = 0;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.s8UdmString_ch2 = 0;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.s8UdmString_ch3 = 0;
			requestedFileInfo.cChannelConfiguration_4.cCustomSensorCfg.s8UdmString_ch4 = 0;
			requestedFileInfo.cChannelConfiguration_4.u32zeroValue = 0xff000000;
			requestedFileInfo.cChannelConfiguration_4.u8RelativeThresholdMaxEnabled = 0;
			requestedFileInfo.cChannelConfiguration_4.u8RelativeThresholdMinEnabled = 0;
			requestedFileInfo.cChannelConfiguration_4.u8AbsoluteThresholdMaxEnabled = 0;
			requestedFileInfo.cChannelConfiguration_4.u8AbsoluteThresholdMinEnabled = 0;
			requestedFileInfo.cChannelConfiguration_4.u8Spare0 = 0;
			requestedFileInfo.cChannelConfiguration_4.u8Spare1 = 0;
			requestedFileInfo.cChannelConfiguration_4.u8Spare2 = 0;
			requestedFileInfo.cChannelConfiguration_4.u8Spare3 = 0;
			requestedFileInfo.u64SampleCount = 0;
			requestedFileInfo.cFileMarker.u32rawTimeStamp = 0;
			requestedFileInfo.cFileMarker.u32startNodeID = 0;
			requestedFileInfo.cFileMarker.u32multifileCounter = 0;
			requestedFileInfo.cFileMarker.u8Spare0 = 0;
			requestedFileInfo.cFileMarker.u8Spare1 = 0;
			requestedFileInfo.cFileMarker.u8Spare2 = 0;
			// The call is blocking and fills requestedFileInfo by ref. The copying below runs
			// whatever the result is, so the caller's array is written even when the call failed.
			sOpResult = AltaroBusAPI.SendGetFileRecordInfoCmd(u32NodeIndex, u32requestFileIndex, AltaroBusProtocol.LibraryBlockingMode.BLOCKING, ref requestedFileInfo);
			// The four named configuration members go to array slots 0 to 3 in order, so the loop
			// can address channels by index.
			channelCfg [0] = requestedFileInfo.cChannelConfiguration_1;
			channelCfg [1] = requestedFileInfo.cChannelConfiguration_2;
			channelCfg [2] = requestedFileInfo.cChannelConfiguration_3;
			channelCfg [3] = requestedFileInfo.cChannelConfiguration_4;

			// Each element of the caller's array is a struct reached through the array, so these
			// assignments change the caller's elements in place. Exactly four elements are
			// written.
			for (byte i = 0; i < 4; i++)
			{
				requestedThreshold [i].f32RelativeThresholdMax = channelCfg [i].f32RelativeThresholdMax;
				requestedThreshold [i].f32AbsoluteThresholdMax = channelCfg [i].f32AbsoluteThresholdMax;
				requestedThreshold [i].f32RelativeThresholdMin = channelCfg [i].f32RelativeThresholdMin;
				requestedThreshold [i].f32AbsoluteThresholdMin = channelCfg [i].f32AbsoluteThresholdMin;			
			}
			return sOpResult;
		}

		/// <summary>
		/// Converts the channel's low-frequency sampling setting into microseconds between samples.
		/// Periods scale by 1000 per millisecond, 1,000,000 per second, 60,000,000 per minute and
		/// 3,600,000,000 per hour. A frequency in hertz is inverted. Any other unit returns the raw
		/// value unchanged.
		/// </summary>
		private static UInt64 u64CalculteSampligPeriod(AltaroBusAPI.ChannelConfiguration_t cConfiguration)
		{
			UInt64 u64TimeBetweenMeasurement = cConfiguration.u64LowFrequencySamplingPeriod;
			switch (cConfiguration.eLowFrequencySamplingUnit)
			{
			case AltaroBusAPI.SamplingUnit_t.SAMPLING_HZ:
				// Integer division: 100 Hz gives 10000 µs, and 3 Hz gives 333333 after truncation.
				// A frequency of 0 throws DivideByZeroException.
				u64TimeBetweenMeasurement = (1000000 / cConfiguration.u64LowFrequencySamplingPeriod);
				break;
			case AltaroBusAPI.SamplingUnit_t.SAMPLING_MS:
				// Example: a period of 5 ms gives 5000 µs.
				u64TimeBetweenMeasurement = cConfiguration.u64LowFrequencySamplingPeriod * 1000;
				break;
			case AltaroBusAPI.SamplingUnit_t.SAMPLING_S:
				u64TimeBetweenMeasurement = cConfiguration.u64LowFrequencySamplingPeriod * 1000000;
				break;
			case AltaroBusAPI.SamplingUnit_t.SAMPLING_MIN:
				// Example: 1 minute gives 60 × 1,000,000 = 60,000,000 µs. These ulong products
				// wrap rather than throw once they pass ulong's range, in the default unchecked
				// context.
				u64TimeBetweenMeasurement = cConfiguration.u64LowFrequencySamplingPeriod * 60 * 1000000;
				break;
			case AltaroBusAPI.SamplingUnit_t.SAMPLING_HOUR:
				u64TimeBetweenMeasurement = cConfiguration.u64LowFrequencySamplingPeriod * 3600 * 1000000;
				break;
			default:
				u64TimeBetweenMeasurement = cConfiguration.u64LowFrequencySamplingPeriod;
				break;
			}
			return u64TimeBetweenMeasurement;
		}

		/// <summary>
		/// Reads the channel configuration from the node (blocking), then formats one raw sample
		/// with the preset's scale, offset, unit and number of decimals. The number uses the
		/// current culture's decimal separator. A failed read gives "(N/A)".
		/// </summary>
		public static string GetChannelValueString(UInt32 u32NodeIndex, byte u8channelIndex, UInt32 u32sampleValue)
		{
			// Every configuration field is preset before the blocking read, so the struct passed
			// by ref holds known values.
			AltaroBusAPI.ChannelConfiguration_t cChannelConfiguration = new AltaroBusAPI.ChannelConfiguration_t();
			AltaroBusAPI.OperationResult_t sOpResult;
			sOpResult.boOperationFault = 0;
			sOpResult.eComunicationOpReturnCode = AltaroBusAPI.OpComunicationReturnCode.OP_UNDEFINED_ERROR;
			sOpResult.eGenericMsgResponseCode = AltaroBusAPI.GenericMsgResponseCode.RESP_UNDEFINED;
			cChannelConfiguration.eChannelIndex = 0;
			cChannelConfiguration.u8IsEnabled = 0;
			cChannelConfiguration.eCfgPreset = AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
			cChannelConfiguration.eMode = AltaroBusAPI.ChannelMode_t.CH_MODE_DISABLED;
			cChannelConfiguration.u8SensorsPowerSupplyEnabled = 0;
			cChannelConfiguration.u64LowFrequencySamplingPeriod = 0;
			cChannelConfiguration.eLowFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			cChannelConfiguration.u64HighFrequencySamplingPeriod = 0;
			cChannelConfiguration.eHighFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			cChannelConfiguration.f32RelativeThresholdMax = 0.0f;
			cChannelConfiguration.f32RelativeThresholdMin = 0.0f;
			cChannelConfiguration.f32AbsoluteThresholdMax = 0.0f;
			cChannelConfiguration.f32AbsoluteThresholdMin = 0.0f;
			cChannelConfiguration.u32PreTriggerStorageTime = 0;
			cChannelConfiguration.u32PostTriggerStorageTime = 0;
			cChannelConfiguration.u8SensorValueIsInverted = 0;
			cChannelConfiguration.cCustomSensorCfg.eElectricalType = AltaroBusAPI.CustomSensorElectricalType_t.EL_VOLTAGE;
			cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.f32CustomDisplacementSensorLength = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch0 = 0;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch1 = 0;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch2 = 0;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch3 = 0;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch4 = 0;
			// The preset high byte is overwritten by the read on success, and only a successful
			// read reaches the formatting below.
			cChannelConfiguration.u32zeroValue = 0xff000000;
			cChannelConfiguration.u8RelativeThresholdMaxEnabled = 0;
			cChannelConfiguration.u8RelativeThresholdMinEnabled = 0;
			cChannelConfiguration.u8AbsoluteThresholdMaxEnabled = 0;
			cChannelConfiguration.u8AbsoluteThresholdMinEnabled = 0;
			cChannelConfiguration.u8Spare0 = 0;
			cChannelConfiguration.u8Spare1 = 0;
			cChannelConfiguration.u8Spare2 = 0;
			cChannelConfiguration.u8Spare3 = 0;
			sOpResult = AltaroBusAPI.SendGetChannelConfigurationCmd(u32NodeIndex, u8channelIndex, AltaroBusProtocol.LibraryBlockingMode.BLOCKING, ref cChannelConfiguration);
			// Only the communication code is checked here. eGenericMsgResponseCode and
			// boOperationFault are not consulted.
			if (sOpResult.eComunicationOpReturnCode != AltaroBusAPI.OpComunicationReturnCode.OP_EXE_OK)
				return "(N/A)";
			float s, o;
			string udmstring, valuestring, sensstring;
			// Each branch sets a slope s, an offset o, a unit label and a numeric format string.
			// The value shown later is sample × s + o, or the zero-referenced variant.
			switch (cChannelConfiguration.eCfgPreset)
			{
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_CUSTOM:
				// Straight line through calibration points A and B: sens is the physical change
				// per electrical unit, and con is the physical value at electrical zero. With A =
				// (10, 100) and B = (0, 0) as (electrical, physical), sens = 10 and con = 0. Equal
				// electrical values make this float division give infinity or NaN instead of
				// throwing.
				float sens = (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue - cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue) / (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue - cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue);
				float con = (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue - ((sens) * cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue));
				float totalFactor = 1.0f;
				float totalOffset = 0.0f;
				// The unit label is built from five character codes. A code of 1 becomes a degree
				// sign and any other code is converted as a character. Trim removes whitespace at
				// the end before the closing bracket, so 'm','m',' ',' ',' ' yields "[mm]".
				udmstring = "[";
				if (cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch0 == 1)
					udmstring = udmstring + "°";
				else
					udmstring = udmstring + Convert.ToChar(cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch0).ToString();
				if (cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch1 == 1)
					udmstring = udmstring + "°";
				else
					udmstring = udmstring + Convert.ToChar(cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch1).ToString();
				if (cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch2 == 1)
					udmstring = udmstring + "°";
				else
					udmstring = udmstring + Convert.ToChar(cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch2).ToString();
				if (cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch3 == 1)
					udmstring = udmstring + "°";
				else
					udmstring = udmstring + Convert.ToChar(cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch3).ToString();
				if (cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch4 == 1)
					udmstring = udmstring + "°";
				else
					udmstring = udmstring + Convert.ToChar(cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch4).ToString();
				udmstring = udmstring.Trim();
				udmstring = udmstring + "]";
				// If the electrical type matches none of the three cases below, totalFactor stays
				// 1 and the format stays empty. An empty format string formats the number in
				// general format.
				valuestring = "";
				if (cChannelConfiguration.cCustomSensorCfg.eElectricalType == AltaroBusAPI.CustomSensorElectricalType_t.EL_VOLTAGE)
				{
					// totalFactor converts a raw count into the electrical value. Combined with
					// sens at the end, the count maps straight to the physical unit.
					totalFactor = (2.5f / (float)(Math.Pow(2, 23) - 1)) * 4.0120482f;
					totalOffset = 0.0f;
					valuestring = "F4";
				}
				else if (cChannelConfiguration.cCustomSensorCfg.eElectricalType == AltaroBusAPI.CustomSensorElectricalType_t.EL_CURRENT)
				{
					totalFactor = (2.5f / (float)(Math.Pow(2, 23) - 1)) / 27.4f * 1000.0f;
					totalOffset = 0.0f;
					valuestring = "F3";
				}
				else if (cChannelConfiguration.cCustomSensorCfg.eElectricalType == AltaroBusAPI.CustomSensorElectricalType_t.EL_DISPLACEMENT)
				{
					// For displacement, the calibration electrical values are rescaled by (2^23 −
					// 1) / 2.4 into raw counts. sens then becomes physical units per count and
					// totalFactor stays 1. Only this local copy of the configuration changes.
					cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue = cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue * (float)(Math.Pow(2, 23) - 1) / 2.4f;
					cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue = cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue * (float)(Math.Pow(2, 23) - 1) / 2.4f;
					if (cChannelConfiguration.u8SensorValueIsInverted == 0)
					{
						sens = (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue - cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue) / (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue - cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue);
						con = (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue - ((sens) * cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue));
					}
					else
					{
						// Inverted sensors swap the physical values, which flips the sign of the
						// slope. Example with A = (1.2 scaled to 4194303.5 counts, physical 10)
						// and B = (0, 0). Not inverted: sens ≈ 2.384e-6 and con = 0. Inverted:
						// sens ≈ −2.384e-6 and con = 10, so zero counts read 10 and A's count
						// reads 0.
						sens = (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue - cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue) / (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue - cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue);
						con = (cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue - ((sens) * cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue));
					}
					totalFactor = 1.0f;
					totalOffset = 0.0f;
					valuestring = "F3";
				}
				// Folding the factors gives s = totalFactor × sens and o = totalOffset × sens +
				// con. totalOffset is 0 in every custom branch, so o is simply con.
				s = totalFactor * sens; // end of displacement pre-calibration
				o = totalOffset * sens + con;
				break;
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM:
				if (cChannelConfiguration.u8SensorValueIsInverted == 0)
				{
					// Full scale is 2^23 − 1 counts. A sample of 8388607 shows "25.00 [mm]" and 0
					// shows "0.00 [mm]".
					s = 1.0f / (float)(Math.Pow(2, 23) - 1) * 25.0f;
					o = (0.0f);
				}
				else
				{
					// Inverted: the negative slope plus an offset of 25 maps 0 counts to 25.00 and
					// full scale to 0.00. The 50 mm and 100 mm presets below follow the same
					// pattern with their own span.
					s = (-1.0f / (float)(Math.Pow(2, 23) - 1) * 25.0f);
					o = (25.0f);
				}
				udmstring = "[mm]";
				valuestring = "F2";
				break;
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_50MM:
				if (cChannelConfiguration.u8SensorValueIsInverted == 0)
				{
					s = 1.0f / (float)(Math.Pow(2, 23) - 1) * 50.0f;
					o = (0.0f);
				}
				else
				{
					s = (-1.0f / (float)(Math.Pow(2, 23) - 1) * 50.0f);
					o = (50.0f);
				}
				udmstring = "[mm]";
				valuestring = "F2";
				break;
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_100MM:
				if (cChannelConfiguration.u8SensorValueIsInverted == 0)
				{
					s = 1.0f / (float)(Math.Pow(2, 23) - 1) * 100.0f;
					o = (0.0f);
				}
				else
				{
					s = (-1.0f / (float)(Math.Pow(2, 23) - 1) * 100.0f);
					o = (100.0f);
				}
				udmstring = "[mm]";
				valuestring = "F2";
				break;
			// The remaining presets use fixed slopes and offsets over the same 2^23 − 1 count
			// scale. They differ only in their constants, unit label and number of decimals.
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_PT100:
				s = (4990.0f / (float)(Math.Pow(2, 23) - 1) / 0.385f);
				o = (-259.74026f);
				udmstring = "[deg C]";
				valuestring = "F1";
				break;
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_RION_HCA520T_5V1:
				s = (4.0120482f * (2.5f / (float)(Math.Pow(2, 23) - 1)) * 2.0f);
				o = (-5.0f);
				udmstring = "[deg]";
				valuestring = "F3";
				break;
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_4_20MA:
				s = (2.5f / (float)(Math.Pow(2, 23) - 1) / 27.4f * 1000.0f);
				o = (0.0f);
				udmstring = "[mA]";
				valuestring = "F2";
				break;
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_RESISTOR:
				s = (4990.0f / (float)(Math.Pow(2, 23) - 1));
				o = (0.0f);
				udmstring = "[ohm]";
				valuestring = "F2";
				break;
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_ALTARO_RHT_T:
				s = (4.0120482f * (2.5f / (float)(Math.Pow(2, 23) - 1)) * 43.75f);
				o = (-66.875f);
				udmstring = "[deg C]";
				valuestring = "F1";
				break;
			case AltaroBusAPI.ChannelCfgPreset_t.CFG_ALTARO_RHT_RH:
				s = (4.0120482f * (2.5f / (float)(Math.Pow(2, 23) - 1)) * 25.0f);
				o = (-12.5f);
				udmstring = "[% RH]";
				valuestring = "F1";
				break;
			// Unknown presets pass the raw sample through unchanged: slope 1, offset 0, general
			// format. The unit is empty, so the string ends in a single space.
			default:
				s = (1.0f);
				o = (0.0f);
				udmstring = "";
				valuestring = "";
				break;
			}
			// Without braces, the else under the inner if pairs with the zeroValue test, and the
			// last else pairs with the enabled test. The enabled flag must be exactly 1; any other
			// value shows "disabled".
			if (cChannelConfiguration.u8IsEnabled == 1)
				if ((cChannelConfiguration.u32zeroValue & 0xff000000) != 0)
					valuestring = ((float)u32sampleValue * s + o).ToString(valuestring) + " " + udmstring;
				else
					valuestring = (((float)(u32sampleValue) - (float)(cChannelConfiguration.u32zeroValue & 0x00ffffff)) * s).ToString(valuestring) + " " + udmstring + " (*)";
			else
				valuestring = "disabled";
			return valuestring;
		}

		/// <summary>
		/// Returns the latest sample of a channel scaled to the displacement range. When
		/// EL_DISPLACEMENT is requested and the channel is not yet custom displacement, it first
		/// switches the channel on the node. A failed read, switch or last-values request gives
		/// "(N/A)". Here u8channelIndex is 1-based against the four-entry sample array. A value of 0
		/// that the node does not refuse gives index -1 and anything above 4 runs past the end;
		/// both throw IndexOutOfRangeException.
		/// </summary>
		public static string GetChannelCustumValueString(UInt32 u32NodeIndex, byte u8channelIndex, AltaroBusAPI.CustomSensorElectricalType_t selectedElectricalType)
		{
			string valuestring;
			AltaroBusAPI.ChannelConfiguration_t cChannelConfiguration = new AltaroBusAPI.ChannelConfiguration_t();
			AltaroBusAPI.OperationResult_t sOpResult;
			sOpResult.boOperationFault = 0;
			sOpResult.eComunicationOpReturnCode = AltaroBusAPI.OpComunicationReturnCode.OP_UNDEFINED_ERROR;
			sOpResult.eGenericMsgResponseCode = AltaroBusAPI.GenericMsgResponseCode.RESP_UNDEFINED;
			// factor and offset are doubles, but factor is computed from float constants before
			// the widening.
			double factor, offset;
			// Receives one last value per channel from SendGetLastValuesCmd. It is indexed by
			// u8channelIndex − 1.
			uint[] tempSampleValues = new uint[4];

			cChannelConfiguration.eChannelIndex = 0;
			cChannelConfiguration.u8IsEnabled = 0;
			cChannelConfiguration.eCfgPreset = AltaroBusAPI.ChannelCfgPreset_t.CFG_LINEAR_POSITION_25MM;
			cChannelConfiguration.eMode = AltaroBusAPI.ChannelMode_t.CH_MODE_DISABLED;
			cChannelConfiguration.u8SensorsPowerSupplyEnabled = 0;
			cChannelConfiguration.u64LowFrequencySamplingPeriod = 0;
			cChannelConfiguration.eLowFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			cChannelConfiguration.u64HighFrequencySamplingPeriod = 0;
			cChannelConfiguration.eHighFrequencySamplingUnit = AltaroBusAPI.SamplingUnit_t.SAMPLING_MS;
			cChannelConfiguration.f32RelativeThresholdMax = 0.0f;
			cChannelConfiguration.f32RelativeThresholdMin = 0.0f;
			cChannelConfiguration.f32AbsoluteThresholdMax = 0.0f;
			cChannelConfiguration.f32AbsoluteThresholdMin = 0.0f; 
			cChannelConfiguration.u32PreTriggerStorageTime = 0;
			cChannelConfiguration.u32PostTriggerStorageTime = 0;
			cChannelConfiguration.u8SensorValueIsInverted = 0;
			cChannelConfiguration.cCustomSensorCfg.eElectricalType = AltaroBusAPI.CustomSensorElectricalType_t.EL_VOLTAGE;
			cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32ElectricalValue = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointA.f32PhysicalValue = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32ElectricalValue = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.CustomCalibrationPointB.f32PhysicalValue = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.f32CustomDisplacementSensorLength = 0.0f;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch0 = 0;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch1 = 0;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch2 = 0;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch3 = 0;
			cChannelConfiguration.cCustomSensorCfg.s8UdmString_ch4 = 0;
			cChannelConfiguration.u32zeroValue = 0xff000000;
			cChannelConfiguration.u8RelativeThresholdMaxEnabled = 0;
			cChannelConfiguration.u8RelativeThresholdMinEnabled = 0;
			cChannelConfiguration.u8AbsoluteThresholdMaxEnabled = 0;
			cChannelConfiguration.u8AbsoluteThresholdMinEnabled = 0;
			cChannelConfiguration.u8Spare0 = 0;
			cChannelConfiguration.u8Spare1 = 0;
			cChannelConfiguration.u8Spare2 = 0;
			cChannelConfiguration.u8Spare3 = 0;
			// The configuration read here is the base for any set command below, so every other
			// setting is sent back exactly as read.
			sOpResult = AltaroBusAPI.SendGetChannelConfigurationCmd(u32NodeIndex, u8channelIndex, AltaroBusProtocol.LibraryBlockingMode.BLOCKING, ref cChannelConfiguration);
			if (sOpResult.eComunicationOpReturnCode != AltaroBusAPI.OpComunicationReturnCode.OP_EXE_OK)
				return "(N/A)";
			if (selectedElectricalType == AltaroBusAPI.CustomSensorElectricalType_t.EL_DISPLACEMENT)
			{
				// The switch happens if either the preset or the electrical type differs from
				// custom displacement. A channel that already has both skips the set command.
				if (cChannelConfiguration.cCustomSensorCfg.eElectricalType != AltaroBusAPI.CustomSensorElectricalType_t.EL_DISPLACEMENT || cChannelConfiguration.eCfgPreset != AltaroBusAPI.ChannelCfgPreset_t.CFG_CUSTOM)
				{
					cChannelConfiguration.eCfgPreset = AltaroBusAPI.ChannelCfgPreset_t.CFG_CUSTOM;
					cChannelConfiguration.cCustomSensorCfg.eElectricalType = AltaroBusAPI.CustomSensorElectricalType_t.EL_DISPLACEMENT;
					// The set command takes no separate channel argument. It sends the whole
					// edited configuration, in which only the preset and the electrical type were
					// changed.
					sOpResult = AltaroBusAPI.SendSetChannelConfigurationCmd(u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode.BLOCKING, cChannelConfiguration);
					if (sOpResult.eComunicationOpReturnCode != AltaroBusAPI.OpComunicationReturnCode.OP_EXE_OK)
						return "(N/A)";
				}
			}
			// The last values of all channels are fetched after any mode switch above, so the
			// returned reading is the one sampled under the configuration it is scaled for.
			sOpResult = AltaroBusAPI.SendGetLastValuesCmd(u32NodeIndex, AltaroBusProtocol.LibraryBlockingMode.BLOCKING, tempSampleValues);
			if (sOpResult.eComunicationOpReturnCode != AltaroBusAPI.OpComunicationReturnCode.OP_EXE_OK)
				return "(N/A)";
			// The test uses the local copy, so a successful switch above makes it pass. With any
			// other requested type, a channel that is not already custom displacement yields
			// "(N/A)".
			if (cChannelConfiguration.eCfgPreset == AltaroBusAPI.ChannelCfgPreset_t.CFG_CUSTOM && cChannelConfiguration.cCustomSensorCfg.eElectricalType == AltaroBusAPI.CustomSensorElectricalType_t.EL_DISPLACEMENT)
			{
				// The masked low 24 bits are scaled linearly so that 8388607 counts read 2.40000.
				// The calibration points are not applied. Example: a raw value of 0x01400000 masks
				// to 4194304, which shows as "1.20000".
				factor = (2.4f / (float)(Math.Pow(2, 23) - 1));
				offset = 0.0f;
				valuestring = ((tempSampleValues [u8channelIndex - 1] & 0x00ffffff) * factor + offset).ToString("F5");
			}
			else
				valuestring = "(N/A)";
			return valuestring;
		}

		/// <summary>
		/// Converts between DateTime and milliseconds since 1970-01-01 UTC. These are the only
		/// helpers here that make no bus call.
		/// </summary>
		private struct Date
		{
			/// <summary>
			/// ToUniversalTime treats a DateTime of Unspecified kind as local before the
			/// subtraction. One second after the epoch in UTC returns 1000.
			/// </summary>
			public static double GetTime(DateTime dateTime)
			{
				return (dateTime.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalMilliseconds;
			}

			/// <summary>
			/// Inverse of GetTime: the milliseconds are added to the UTC epoch and the result is
			/// returned as local time, so 1000 gives the local time of 00:00:01 UTC on the epoch
			/// day.
			/// </summary>
			public static DateTime DateTimeParse(double milliseconds)
			{
				DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				dateTime = dateTime.AddMilliseconds(milliseconds);
				return dateTime.ToLocalTime();
			}
		}
	}
}
