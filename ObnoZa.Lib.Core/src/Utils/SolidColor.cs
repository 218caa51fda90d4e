/*
 * Holds an immutable pairing of an LED bit byte with a single MAUI Color.
 */
using Microsoft.Maui.Graphics;

namespace ObnoZa.Lib.Core.Utils
{
    public class SolidColor
    {
        public SolidColor(byte ledBits, Color color)
        {
            LedBits = ledBits;
            Color = color;
        }

        public byte LedBits { get; }
        public Color Color { get; }
    }
}
