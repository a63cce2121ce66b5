using System.Runtime.InteropServices;

namespace OblaZa
{
    public static partial class AltaroBusAPI
    {
        /// <summary>
        /// Custom calibration struct
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CustomCalibrationPoint_t
        {
            /// <summary>
            /// Electrical value
            /// </summary>
            public float f32ElectricalValue;
            /// <summary>
            /// Physical value
            /// </summary>
            public float f32PhysicalValue;
        };
    }
}
