/*
 * Holds software settings that Json.NET reads and writes under the keys com-port and demo, set by
 * the attributes below.
 */
using Newtonsoft.Json;
using System;

namespace MimeNix.Data.Settings
{
    [Serializable]
    public class SoftwareSettingData
    {
        public SoftwareSettingData()
        {

        }

        [JsonProperty(PropertyName = "com-port")]
        public string COMPort { get; set; }

        [JsonProperty(PropertyName = "demo")]
        public bool Demo { get; set; }
    }
}
