// Replacement for PaletteQuantizer of the SimplePaletteQuantizer source library (not on NuGet): a
// popularity quantizer; the palette is the most frequent colours, each pixel maps to the nearest.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PdfPageTools
{
    public class PaletteQuantizer : IColorQuantizer
    {
        private readonly Dictionary<int, int> counts = new Dictionary<int, int>();
        private readonly Dictionary<int, int> indexes = new Dictionary<int, int>();
        private List<Color> palette = new List<Color>();

        public void Clear()
        {
            counts.Clear();
            indexes.Clear();
            palette.Clear();
        }

        public void AddColor(Color color)
        {
            int count;
            counts.TryGetValue(color.ToArgb(), out count);
            counts[color.ToArgb()] = count + 1;
        }

        public List<Color> GetPalette(int colorCount)
        {
            palette = counts.OrderByDescending(c => c.Value).Take(colorCount).Select(c => Color.FromArgb(c.Key)).ToList();
            indexes.Clear();
            return palette;
        }

        public int GetPaletteIndex(Color color)
        {
            int index;
            if (!indexes.TryGetValue(color.ToArgb(), out index))
            {
                int best = int.MaxValue;
                for (int i = 0; i < palette.Count; i++)
                {
                    int r = palette[i].R - color.R, g = palette[i].G - color.G, b = palette[i].B - color.B;
                    if (r * r + g * g + b * b < best)
                    {
                        best = r * r + g * g + b * b;
                        index = i;
                    }
                }
                indexes[color.ToArgb()] = index;
            }
            return index;
        }
    }
}
