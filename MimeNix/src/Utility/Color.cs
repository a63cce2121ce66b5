/*
 * Hands out display colours in turn and maps colour names to opaque ARGB values. ColorPicker steps
 * through a fixed ten-entry array under a lock, so successive calls alternate between DeepPurple
 * and DeepOrange. MaterialDesignColor turns any of its nineteen enum members into a
 * System.Drawing.Color through a switch. The enum value that GetColor returns can be passed
 * straight to Get500.
 */
namespace MimeNix.Utility
{
    public static class ColorPicker
    {
        /// <summary>
        /// The ten entries alternate between two members, so the index wraps every ten calls but
        /// the colours returned repeat every two.
        /// </summary>
        static MaterialDesignColor.MeterialDesignColors[] _colors = {
            MaterialDesignColor.MeterialDesignColors.DeepPurple,
            MaterialDesignColor.MeterialDesignColors.DeepOrange,
            MaterialDesignColor.MeterialDesignColors.DeepPurple,
            MaterialDesignColor.MeterialDesignColors.DeepOrange,
            MaterialDesignColor.MeterialDesignColors.DeepPurple,
            MaterialDesignColor.MeterialDesignColors.DeepOrange,
            MaterialDesignColor.MeterialDesignColors.DeepPurple,
            MaterialDesignColor.MeterialDesignColors.DeepOrange,
            MaterialDesignColor.MeterialDesignColors.DeepPurple,
            MaterialDesignColor.MeterialDesignColors.DeepOrange
        };

        /// <summary>
        /// Index of the next entry to return; it stays in the range 0 to 9 because every update
        /// wraps it while _lock is held.
        /// </summary>
        static int _i = 0;

        /// <summary>
        /// Guards _i so that the read, the increment and the wrap happen as one step for concurrent
        /// callers.
        /// </summary>
        static object _lock = new object();

        /// <summary>
        /// Returns the current entry and advances the index, wrapping to zero after the last one.
        /// The read-increment-wrap runs under the lock, so concurrent callers each get the next
        /// entry.
        /// </summary>
        public static MaterialDesignColor.MeterialDesignColors GetColor()
        {
            lock (_lock)
            {
                // Post-increment keeps the old index for the return value. For example, with _i at
                // 9, i becomes 9 and _i becomes 10 before the wrap below.
                int i = _i++;

                // Brings _i back into range; in the example above, 10 % 10 leaves 0, so the call
                // after the last entry starts again at the first.
                _i %= _colors.Length;

                return _colors[i];
            }
        }
    }


    public static class MaterialDesignColor
    {
        public enum MeterialDesignColors
        {
            Red,
            Pink,
            Purple,
            DeepPurple,
            Indigo,
            Blue,
            LightBlue,
            Cyan,
            Teal,
            Green,
            LightGreen,
            Lime,
            Yellow,
            Amber,
            Orange,
            DeepOrange,
            Brown,
            Grey,
            BlueGrey,
        }

        /// <summary>
        /// Every case passes alpha 0xff, which is fully opaque, followed by the red, green and blue
        /// bytes; each of the nineteen named members has its own case.
        /// </summary>
        public static System.Drawing.Color Get500(MeterialDesignColors color)
        {
            switch(color)
            {
                case MeterialDesignColors.Red: return System.Drawing.Color.FromArgb(0xff, 0xF4, 0x43, 0x36);
                case MeterialDesignColors.Pink: return System.Drawing.Color.FromArgb(0xff, 0xE9, 0x1E, 0x63);
                case MeterialDesignColors.Purple: return System.Drawing.Color.FromArgb(0xff, 0x9C, 0x27, 0xB0);
                case MeterialDesignColors.DeepPurple: return System.Drawing.Color.FromArgb(0xff, 0x67, 0x3A, 0xB7);
                case MeterialDesignColors.Indigo: return System.Drawing.Color.FromArgb(0xff, 0x3F, 0x51, 0xB5);
                case MeterialDesignColors.Blue: return System.Drawing.Color.FromArgb(0xff, 0x21, 0x96, 0xF3);
                case MeterialDesignColors.LightBlue: return System.Drawing.Color.FromArgb(0xff, 0x03, 0xA9, 0xF4);
                case MeterialDesignColors.Cyan: return System.Drawing.Color.FromArgb(0xff, 0x00, 0xBC, 0xD4);
                case MeterialDesignColors.Teal: return System.Drawing.Color.FromArgb(0xff, 0x00, 0x96, 0x88);
                case MeterialDesignColors.Green: return System.Drawing.Color.FromArgb(0xff, 0x4C, 0xAF, 0x50);
                case MeterialDesignColors.LightGreen: return System.Drawing.Color.FromArgb(0xff, 0x8B, 0xC3, 0x4A);
                case MeterialDesignColors.Lime: return System.Drawing.Color.FromArgb(0xff, 0xCD, 0xDC, 0x39);
                case MeterialDesignColors.Yellow: return System.Drawing.Color.FromArgb(0xff, 0xFF, 0xEB, 0x3B);
                case MeterialDesignColors.Amber: return System.Drawing.Color.FromArgb(0xff, 0xFF, 0xC1, 0x07);
                case MeterialDesignColors.Orange: return System.Drawing.Color.FromArgb(0xff, 0xFF, 0x98, 0x00);
                case MeterialDesignColors.DeepOrange: return System.Drawing.Color.FromArgb(0xff, 0xFF, 0x57, 0x22);
                case MeterialDesignColors.Brown: return System.Drawing.Color.FromArgb(0xff, 0x79, 0x55, 0x48);
                case MeterialDesignColors.Grey: return System.Drawing.Color.FromArgb(0xff, 0x9E, 0x9E, 0x9E);
                case MeterialDesignColors.BlueGrey: return System.Drawing.Color.FromArgb(0xff, 0x60, 0x7D, 0x8B);
                // Reached only for a value outside the named members, such as an integer cast to
                // the enum, and returns opaque white.
                default: return System.Drawing.Color.FromArgb(0xff, 0xFF, 0xFF, 0xFF);

            }
        }
    }

}
