/*
 * Reads and sets color brightness in the HSV model, working in decimal to do the math.
 * GetBrightness takes the largest RGB channel as a percentage. Brighten converts RGB to hue and
 * saturation, replaces the value with the requested brightness, and converts back. The two methods
 * share no state, and Brighten's result is built from RGB alone, so the input's alpha is not
 * carried over.
 */
using System;
using System.Linq;
using Color = Microsoft.Maui.Graphics.Color;

namespace ObnoZaDemo.Utils
{
    public static class ColorUtils
    {
        public static int GetBrightness(Color color)
        {
            var fR = Convert.ToDecimal(color.Red);
            var fG = Convert.ToDecimal(color.Green);
            var fB = Convert.ToDecimal(color.Blue);

            // Channels run from 0 to 1, so the largest times 100 gives 0 to 100; for example (0.2,
            // 0.5, 0.1) gives 50, and Convert.ToInt32 rounds halves to even.
            return Convert.ToInt32(Math.Max(fR, Math.Max(fG, fB)) * 100);
        }
        public static Color Brighten(Color color, int brightness)
        {
            var fR = Convert.ToDecimal(color.Red);
            var fG = Convert.ToDecimal(color.Green);
            var fB = Convert.ToDecimal(color.Blue);

            var min = Math.Min(fR, Math.Min(fG, fB));
            var max = Math.Max(fR, Math.Max(fG, fB));

            var delta = decimal.Subtract(max, min);

            // Hue in degrees is measured from whichever channel is largest, and each branch
            // offsets into that channel's third of the wheel; red-max with green below blue adds
            // 360 to keep the hue non-negative.
            decimal fH = 0;
            if (fR == max) {
                if (fG >= fB) {
                    // Delta is zero only when all channels are equal, and hue then stays 0, which
                    // is harmless because saturation will also be zero.
                    fH = delta == decimal.Zero ? decimal.Zero : decimal.Multiply(60, decimal.Divide(decimal.Subtract(fG, fB), delta));
				} else if (fG < fB) {
                    fH = decimal.Add(60 * decimal.Divide(decimal.Subtract(fG, fB), delta), 360);

				}
			} else if (fG == max) {
                fH = decimal.Add(60 * decimal.Divide(decimal.Subtract(fB, fR), delta), 120);
			} else if (fB == max)
            {
                fH = decimal.Add(60 * decimal.Divide(decimal.Subtract(fR, fG), delta), 240);

			}

            // Saturation is 1 - min/max, and the zero check keeps black from dividing by zero.
            var fS = max == decimal.Zero ? decimal.Zero : decimal.Subtract(decimal.One, decimal.Divide(min, max));
            // The requested brightness replaces the original value rather than scaling it, so 50
            // becomes a value of 0.5 whatever the input's brightness was.
            var fV = decimal.Divide(brightness, 100);

            decimal newR = 0, newG = 0, newB = 0;

            // With no saturation the color is grey, so every channel simply takes the new value
            // and hue is ignored.
            if (fS == decimal.Zero)
            {
                newR = fV;
                newG = fV;
                newB = fV;
			}
            else
            {
                // The index i picks the 60-degree sector, f is the position inside it, and p, q
                // and t are channel levels; for red (1,0,0) at brightness 50, h=0, i=0, f=0, p=0
                // and t=0, which gives (0.5,0,0).
                var h = decimal.Divide(fH, 60);
                int i = decimal.ToInt32(Math.Floor(h));
                var f = decimal.Subtract(h, i);
                var p = decimal.Multiply(fV, decimal.Subtract(decimal.One, fS));
                var q = decimal.Multiply(fV, decimal.Subtract(decimal.One, decimal.Multiply(fS, f)));
                var t = decimal.Multiply(fV, decimal.Subtract(decimal.One, decimal.Multiply(fS, decimal.Subtract(decimal.One, f))));

                switch (i)
                {
                    case 0:
					// Case 6 maps like case 0, so a hue of exactly 360 wraps back to the red
					// sector.
					case 6:
						newR = fV;
                        newG = t;
                        newB = p;
                        break;
                    case 1:
                        newR = q;
                        newG = fV;
                        newB = p;
                        break;
                    case 2:
                        newR = p;
                        newG = fV;
                        newB = t;
                        break;
                    case 3:
                        newR = p;
                        newG = q;
                        newB = fV;
                        break;
                    case 4:
                        newR = t;
                        newG = p;
                        newB = fV;
                        break;
                    case 5:
                        newR = fV;
                        newG = p;
                        newB = q;
                        break;
                }
            }

            return Color.FromRgb(
                Convert.ToDouble(newR),
                Convert.ToDouble(newG),
                Convert.ToDouble(newB)
                );
        }
    }
}
