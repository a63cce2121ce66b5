/*
 * Checks the node factory, the memory percentage and the JSON keys of the settings.
 */
using System;
using MimeNix.Data;
using MimeNix.Data.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MimeNix.Data.Tests
{
    public class NodeDataTests
    {
        [Fact]
        public void GetNewBuildsTheNodeTypeOfTheName()
        {
            Assert.IsType<As4NodeData>(NodeDataBase.GetNew("ALTARO AS4"));
            // GetNew ignores surrounding spaces and letter case; the new node has memory info and
            // an empty file list.
            NodeDataBase tm1 = NodeDataBase.GetNew(" altaro tm1 ");
            Assert.IsType<Tm1NodeData>(tm1);
            Assert.NotNull(tm1.StatusInfo.CMemoryInfo);
            Assert.Empty(tm1.FilesInfo);
            // An unknown type name throws exactly System.Exception.
            Assert.Throws<Exception>(() => NodeDataBase.GetNew("ALTARO XX9"));
        }

        [Fact]
        public void FreeMemoryPercentageIsUsedOverTotal()
        {
            var memory = new NewMemoryInfo { U32TotalMemorySize = 1000, U32UsedMemory = 250 };
            // 250 used of 1000 total gives 25.
            Assert.Equal(25f, memory.FreeMemoryPercentage);
        }

        [Fact]
        public void SettingsUseTheFileKeys()
        {
            // The JSON keys are "com-port" and "demo".
            var settings = JsonConvert.DeserializeObject<SoftwareSettingData>("{\"com-port\":\"/dev/ttyUSB3\",\"demo\":true}");
            Assert.Equal("/dev/ttyUSB3", settings.COMPort);
            Assert.True(settings.Demo);

            JObject written = JObject.Parse(JsonConvert.SerializeObject(new SoftwareSettingData { COMPort = "COM4" }));
            Assert.Equal("COM4", (string)written["com-port"]);
            // Demo defaults to false and is still written out.
            Assert.False((bool)written["demo"]);
        }
    }
}
