/*
 * Checks the FileUtility helpers against data that node 1 stores on the bus: CSV export,
 * thresholds read from a stored file, formatted channel values, and the minimum-index helper. Each
 * test starts from the factory configuration that the constructor restores. Tests change channel
 * settings through bus commands, and where a file is needed they record one and use the newest
 * index, which is the file count minus one.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ObmeZo;
using Xunit;
using static OblaZa.AltaroBusAPI;
using static OblaZa.Tests.BusFixture;

namespace OblaZa.Tests
{
    [Collection("bus")]
    public class FileUtilityTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this reset runs before each one and
        /// undoes channel changes left by earlier tests in the shared bus collection.
        /// </summary>
        public FileUtilityTests(BusFixture bus)
        {
            Ok(SendResetFactoryConfigurationCmd(1, Mode));
        }

        private static ChannelConfiguration_t Channel(byte index)
        {
            var cfg = new ChannelConfiguration_t();
            Ok(SendGetChannelConfigurationCmd(1, index, Mode, ref cfg));
            return cfg;
        }

        /// <summary>
        /// The export takes the path as ASCII bytes ending in a NUL terminator, so "a.csv" becomes
        /// its five character bytes followed by a zero byte.
        /// </summary>
        private static byte[] Path0(string path) => Encoding.ASCII.GetBytes(path + "\0");

        [Fact]
        public void ExportWritesTheFileAsCsvWithTheDistributedChannels()
        {
            // Channel 3 is disabled before recording, so the header skips it and goes from Channel
            // 2 straight to Channel 4.
            ChannelConfiguration_t third = Channel(3);
            third.u8IsEnabled = 0;
            Ok(SendSetChannelConfigurationCmd(1, Mode, third));
            Acquire(0, new FileMarkerInfo_t { u32rawTimeStamp = 1700000000, u32startNodeID = 1 }, 350);
            uint files = 0;
            Ok(SendGetFileRecordCountCmd(1, Mode, ref files));
            var info = new AltaroBusAPI.FileInfo();
            Ok(SendGetFileRecordInfoCmd(1, files - 1, Mode, ref info));

            string path = Path.GetTempFileName();
            // A return of 0 means the CSV was written; with a last argument of 0, only this node's
            // channels are exported.
            Assert.Equal(0, FileUtility.ExportFileContentToFile_C(1, files - 1, Path0(path), 0));
            string[] lines = File.ReadAllLines(path);
            Assert.Equal("DateTime;Channel 1;Channel 2;Channel 4", lines[0]);
            // The file holds one header line plus one line per sample.
            Assert.Equal((int)info.u64SampleCount + 1, lines.Length);
            string[] row = lines[1].Split(';');
            // The year field counts from 1900, so 2000 + u8Years - 100 is the calendar year that
            // begins the DateTime column.
            Assert.Equal(2000 + info.cStartTimeStamp.u8Years - 100, int.Parse(row[0].Substring(0, 4)));
            Assert.All(row.Skip(1), v => Assert.InRange(uint.Parse(v), 1u, 0xffffffu));

            // With a last argument of 1, the header also carries node 2's channels as "Node 2
            // Channel n" columns.
            Assert.Equal(0, FileUtility.ExportFileContentToFile_C(1, files - 1, Path0(path), 1));
            Assert.StartsWith("DateTime;Channel 1;Channel 2;Channel 4;Node 2 Channel 1;Node 2 Channel 2", File.ReadAllLines(path)[0]);

            // An index equal to the file count is past the last file, and an unwritable folder
            // also makes the export fail; both return a negative code.
            Assert.True(FileUtility.ExportFileContentToFile_C(1, files, Path0(path), 0) < 0);
            Assert.True(FileUtility.ExportFileContentToFile_C(1, files - 1, Path0("/nonexistent/folder/out.csv"), 0) < 0);
        }

        [Fact]
        public void ThresholdsComeFromTheFilesChannelConfiguration()
        {
            ChannelConfiguration_t first = Channel(1);
            first.f32RelativeThresholdMax = 1.5f;
            first.f32RelativeThresholdMin = -1.5f;
            first.f32AbsoluteThresholdMax = 9f;
            first.f32AbsoluteThresholdMin = -9f;
            Ok(SendSetChannelConfigurationCmd(1, Mode, first));
            Acquire(1, new FileMarkerInfo_t(), 120);
            uint files = 0;
            Ok(SendGetFileRecordCountCmd(1, Mode, ref files));

            // The call fills one entry per channel, with index 0 for channel 1, taken from file
            // files - 1.
            var thresholds = new FileUtility.ChannelThreshold_t[4];
            FileUtility.GetChannelThresholdFromFile(1, files - 1, ref thresholds);
            Assert.Equal(new[] { 1.5f, 9f, -1.5f, -9f }, new[] { thresholds[0].f32RelativeThresholdMax, thresholds[0].f32AbsoluteThresholdMax, thresholds[0].f32RelativeThresholdMin, thresholds[0].f32AbsoluteThresholdMin });
            // Channel 2 was left at its factory thresholds, which read back as 0.
            Assert.Equal(0f, thresholds[1].f32AbsoluteThresholdMax);
        }

        [Fact]
        public void ValueTextFollowsPresetCustomTypeAndStoredZero()
        {
            // The scale below is raw / (2^23 - 1) * 25, so raw 8388607, which is 2^23 - 1, gives
            // 25.00 [mm] under channel 1's factory preset.
            Assert.Equal(25.0f.ToString("F2") + " [mm]", FileUtility.GetChannelValueString(1, 1, 8388607));

            ChannelConfiguration_t custom = Channel(2);
            // This sets up a custom voltage sensor with the given calibration points and unit
            // characters; the number is compared only to two decimals, and these unit characters
            // must render as " [°C]".
            custom.eCfgPreset = ChannelCfgPreset_t.CFG_CUSTOM;
            custom.cCustomSensorCfg.eElectricalType = CustomSensorElectricalType_t.EL_VOLTAGE;
            custom.cCustomSensorCfg.CustomCalibrationPointA = new CustomCalibrationPoint_t { f32ElectricalValue = 1, f32PhysicalValue = 10 };
            custom.cCustomSensorCfg.CustomCalibrationPointB = new CustomCalibrationPoint_t();
            custom.cCustomSensorCfg.s8UdmString_ch0 = 1;
            custom.cCustomSensorCfg.s8UdmString_ch1 = (byte)'C';
            custom.cCustomSensorCfg.s8UdmString_ch2 = custom.cCustomSensorCfg.s8UdmString_ch3 = custom.cCustomSensorCfg.s8UdmString_ch4 = 32;
            Ok(SendSetChannelConfigurationCmd(1, Mode, custom));
            Assert.Equal((100.30120f).ToString("F2"), double.Parse(FileUtility.GetChannelValueString(1, 2, 8388607).Split(' ')[0]).ToString("F2"));
            Assert.EndsWith(" [°C]", FileUtility.GetChannelValueString(1, 2, 8388607));

            // Once a zero is stored, the value is (raw - zero) * scale with a " (*)" mark; raw
            // zero + 1000 gives 1000 * 25 / 8388607, about 0.003, shown as "0.00 [mm] (*)".
            Ok(SendSetZeroCmd(1, Mode, 3));
            uint zero = Channel(3).u32zeroValue;
            float scale = 1.0f / (float)(System.Math.Pow(2, 23) - 1) * 25.0f;
            Assert.Equal((((float)(zero + 1000) - (float)zero) * scale).ToString("F2") + " [mm] (*)", FileUtility.GetChannelValueString(1, 3, zero + 1000));

            ChannelConfiguration_t off = Channel(4);
            off.u8IsEnabled = 0;
            Ok(SendSetChannelConfigurationCmd(1, Mode, off));
            // A disabled channel reads "disabled", and node 9, which is not one of the bus nodes 1
            // to 3, reads "(N/A)".
            Assert.Equal("disabled", FileUtility.GetChannelValueString(1, 4, 5));
            Assert.Equal("(N/A)", FileUtility.GetChannelValueString(9, 4, 5));
        }

        [Fact]
        public void DisplacementValueSwitchesTheChannelToCustomDisplacement()
        {
            // EL_VOLTAGE gives "(N/A)". EL_DISPLACEMENT returns a number in the current culture
            // and, as the reads below show, also rewrites channel 2 as a custom displacement
            // sensor.
            Assert.Equal("(N/A)", FileUtility.GetChannelCustumValueString(1, 2, CustomSensorElectricalType_t.EL_VOLTAGE));
            double value = double.Parse(FileUtility.GetChannelCustumValueString(1, 2, CustomSensorElectricalType_t.EL_DISPLACEMENT), CultureInfo.CurrentCulture);
            Assert.InRange(value, 0.0, 2.4);
            ChannelConfiguration_t cfg = Channel(2);
            Assert.Equal(ChannelCfgPreset_t.CFG_CUSTOM, cfg.eCfgPreset);
            Assert.Equal(CustomSensorElectricalType_t.EL_DISPLACEMENT, cfg.cCustomSensorCfg.eElectricalType);
            Assert.Equal("(N/A)", FileUtility.GetChannelCustumValueString(9, 2, CustomSensorElectricalType_t.EL_DISPLACEMENT));
        }

        [Fact]
        public void MinimumIndexKeepsTheFirstOfEqualMinimums()
        {
            // The minimum 3 appears at indices 1 and 2, and the lower index is returned.
            Assert.Equal(1, FileUtility.u8GetMinimumIndex(new ulong[] { 5, 3, 3, 7 }));
        }
    }
}
