/*
 * Holds one immutable line of a pattern: a byte of LED bits, a MAUI Color, and integer speed and
 * delay values, all set once in the constructor.
 */
using Microsoft.Maui.Graphics;

namespace ObnoZa.Lib.Core.Utils
{
    public class PatternLine
    {
        public PatternLine(byte ledBits, Color color, int speed, int delay)
        {
            LedBits = ledBits;
            Color = color;
            Speed = speed;
            Delay = delay;
        }

        public byte LedBits { get; }
        public Color Color { get; }
        public int Speed { get; }
        public int Delay { get; }
    }
}
