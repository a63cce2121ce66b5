/*
 * Checks that ColorPicker hands out colours in a repeating order shared by all callers, and that
 * Get500 maps a palette entry to its shade.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MimeNix.Utility;
using Xunit;
using static MimeNix.Utility.MaterialDesignColor;

namespace MimeNix.Tests
{
    public class ColorTests
    {
        [Fact]
        public void GetColorAlternatesAndRepeats()
        {
            // The picker's position is shared, so the test works from wherever earlier calls left
            // it: neighbours differ and the next ten calls repeat the first ten.
            var first = new MeterialDesignColors[10];
            for (int i = 0; i < 10; i++) first[i] = ColorPicker.GetColor();
            for (int i = 0; i < 10; i++)
            {
                Assert.NotEqual(first[i], first[(i + 1) % 10]);
                Assert.Equal(first[i], ColorPicker.GetColor());
            }
        }

        [Fact]
        public void ConcurrentCallersEachGetTheNextColor()
        {
            var counts = new int[2];
            Task[] callers = Enumerable.Range(0, 4).Select(t => Task.Factory.StartNew(() =>
            {
                // One million calls from four threads split evenly, so calls alternate between
                // DeepPurple and one other colour with none lost.
                for (int i = 0; i < 250000; i++) Interlocked.Increment(ref counts[ColorPicker.GetColor() == MeterialDesignColors.DeepPurple ? 0 : 1]);
            }, TaskCreationOptions.LongRunning)).ToArray();
            Task.WaitAll(callers);
            Assert.Equal(new[] { 500000, 500000 }, counts);
        }

        [Fact]
        public void Get500GivesTheShadeAndWhiteOutsideThePalette()
        {
            Assert.Equal(System.Drawing.Color.FromArgb(0xff, 0x67, 0x3A, 0xB7), Get500(MeterialDesignColors.DeepPurple));
            // 99 lies outside the enum and gives white.
            Assert.Equal(System.Drawing.Color.FromArgb(0xff, 0xFF, 0xFF, 0xFF), Get500((MeterialDesignColors)99));
        }
    }
}
