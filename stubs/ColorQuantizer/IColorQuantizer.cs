// Replacement for IColorQuantizer of the SimplePaletteQuantizer source library (not on NuGet):
// the members Extend and PdfPageCommand use.
using System.Collections.Generic;
using System.Drawing;

namespace PdfPageTools
{
    public interface IColorQuantizer
    {
        /// <summary>Forgets every colour added so far.</summary>
        void Clear();

        /// <summary>Counts one pixel of the colour.</summary>
        void AddColor(Color color);

        /// <summary>Builds a palette of at most colorCount colours from those added.</summary>
        List<Color> GetPalette(int colorCount);

        /// <summary>The index in the last palette built of the colour nearest to the given one.</summary>
        int GetPaletteIndex(Color color);
    }
}
