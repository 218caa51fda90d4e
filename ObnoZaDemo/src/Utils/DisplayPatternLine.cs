/*
 * Holds one display pattern step as text: the LED bits byte as decimal digits, the color as hex,
 * and speed and delay as integer strings.
 */
namespace ObnoZaDemo.Utils
{
    public class DisplayPatternLine
    {
        public DisplayPatternLine(byte ledBits, Color color, int speed, int delay)
        {
            LedBits = ledBits.ToString();
            Color = color.ToHex();
            Speed = speed.ToString();
            Delay = delay.ToString();
        }
        public string LedBits { get; set; }
        public string Color { get; set; }
        public string Speed { get; set; }
        public string Delay { get; set; }
    }
}
