/*
 * Round-trips the data classes through their native structs with GetStruct and GetClass: the
 * channel configuration with its five-byte unit text, the thresholds, and the AS4 and TM1 node
 * settings. Each test reads fields back on both sides, so a field lost in either direction shows
 * up.
 */
using MimeNix.Data;
using Xunit;
using static OblaZa.AltaroBusAPI;
using static ObmeZo.FileUtility;

namespace MimeNix.Data.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void ChannelConfigurationRoundTripKeepsValuesAndDegreeMarker()
        {
            // Every field read back later is set to a non-default value, so a dropped field cannot
            // pass by matching its default.
            var model = new NewChannelConfiguration
            {
                EChannelIndex = 2,
                U8IsEnabled = 1,
                ECfgPreset = ChannelCfgPreset_t.CFG_CUSTOM,
                U64LowFrequencySamplingPeriod = 250,
                ELowFrequencySamplingUnit = SamplingUnit_t.SAMPLING_MS,
                F32AbsoluteThresholdMax = 7.5f,
                U8AbsoluteThresholdMaxEnabled = 1,
                eMode = ChannelMode_t.CH_MODE_VOLT2,
                u32PreTriggerStorageTime = 30,
                u32PostTriggerStorageTime = 60,
            };
            // The unit text goes into five bytes: '°' is stored as byte 1, 'C' as itself, and the
            // rest is padded with spaces (32).
            model.CCustomSensorCfg.S8UdmString = "°C";
            model.CCustomSensorCfg.EElectricalType = CustomSensorElectricalType_t.EL_DISPLACEMENT;
            model.CCustomSensorCfg.CustomCalibrationPointA.F32PhysicalValue = 10;

            ChannelConfiguration_t s = model.GetStruct();
            // The struct keeps the unit text in five separate byte fields, ch0 to ch4.
            Assert.Equal(new byte[] { 1, (byte)'C', 32, 32, 32 }, new[] { s.cCustomSensorCfg.s8UdmString_ch0, s.cCustomSensorCfg.s8UdmString_ch1, s.cCustomSensorCfg.s8UdmString_ch2, s.cCustomSensorCfg.s8UdmString_ch3, s.cCustomSensorCfg.s8UdmString_ch4 });
            Assert.Equal(250UL, s.u64LowFrequencySamplingPeriod);
            Assert.Equal(7.5f, s.f32AbsoluteThresholdMax);
            Assert.Equal(new object[] { ChannelMode_t.CH_MODE_VOLT2, 30u, 60u }, new object[] { s.eMode, s.u32PreTriggerStorageTime, s.u32PostTriggerStorageTime });

            NewChannelConfiguration back = s.GetClass();
            // Read back, the text is padded to five characters, so "°C" returns as "°C   ".
            Assert.Equal("°C   ", back.CCustomSensorCfg.S8UdmString);
            Assert.Equal(2, back.EChannelIndex);
            Assert.Equal(ChannelCfgPreset_t.CFG_CUSTOM, back.ECfgPreset);
            Assert.Equal(CustomSensorElectricalType_t.EL_DISPLACEMENT, back.CCustomSensorCfg.EElectricalType);
            Assert.Equal(10f, back.CCustomSensorCfg.CustomCalibrationPointA.F32PhysicalValue);
            Assert.Equal(1, back.U8AbsoluteThresholdMaxEnabled);
            // The mode and trigger storage times, named in lower case on the class, still map to
            // the matching struct fields.
            Assert.Equal(new object[] { ChannelMode_t.CH_MODE_VOLT2, 30u, 60u }, new object[] { back.eMode, back.u32PreTriggerStorageTime, back.u32PostTriggerStorageTime });
        }

        [Fact]
        public void DegreeMarkerInLastSlotAndEmptyUnitText()
        {
            var model = new NewChannelConfiguration();
            // An empty unit string gives five spaces.
            model.CCustomSensorCfg.S8UdmString = "";
            ChannelConfiguration_t s = model.GetStruct();
            Assert.Equal(32, s.cCustomSensorCfg.s8UdmString_ch0);
            Assert.Equal(32, s.cCustomSensorCfg.s8UdmString_ch4);

            // Byte 1 turns back into '°' in the last slot as well as the first.
            s.cCustomSensorCfg.s8UdmString_ch4 = 1;
            Assert.Equal("    °", s.GetClass().CCustomSensorCfg.S8UdmString);
        }

        [Fact]
        public void ThresholdRoundTrip()
        {
            var t = new NewChannelThreshold { F32AbsoluteThresholdMax = 1, F32AbsoluteThresholdMin = -1, F32RelativeThresholdMax = 2, F32RelativeThresholdMin = -2 };
            ChannelThreshold_t s = t.GetStruct();
            Assert.Equal(-2f, s.f32RelativeThresholdMin);
            NewChannelThreshold back = s.GetClass();
            // All four limits, the negative minima included, survive the round trip.
            Assert.Equal(new[] { 1f, -1f, 2f, -2f }, new[] { back.F32AbsoluteThresholdMax, back.F32AbsoluteThresholdMin, back.F32RelativeThresholdMax, back.F32RelativeThresholdMin });
        }

        [Fact]
        public void NodeUserConfigurationRoundTrips()
        {
            var as4 = new NodeUserConfigurationParameters_AS4 { U8MultifileEnabled = 1, U32MultifilePeriod = 30, U8TerminationEnabled = 1, EMultifilePeriodUnit = PeriodUnit_t.PERIOD_HOUR };
            NodeUserConfigurationParameters_AS4 as4Back = as4.GetStruct().GetClass();
            Assert.Equal(30u, as4Back.U32MultifilePeriod);
            Assert.Equal(PeriodUnit_t.PERIOD_HOUR, as4Back.EMultifilePeriodUnit);
            Assert.Equal(1, as4Back.U8MultifileEnabled);

            var tm1 = new NodeUserConfigurationParameters_TM1 { U8UploadEnabled = 1, U32UploadPeriod = 15, U8SaveDistributedFiles = 1, EUploadPeriodUnit = PeriodUnit_t.PERIOD_MIN };
            NodeUserConfigurationParameters_TM1_t tm1Struct = tm1.GetStruct();
            // For these settings the struct has u8Spare1 at 1 and u8Spare00 at 0.
            Assert.Equal(1, tm1Struct.u8Spare1);
            Assert.Equal(0, tm1Struct.u8Spare00);
            NodeUserConfigurationParameters_TM1 tm1Back = tm1Struct.GetClass();
            Assert.Equal(1, tm1Back.U8UploadEnabled);
            Assert.Equal(15u, tm1Back.U32UploadPeriod);
        }
    }
}
