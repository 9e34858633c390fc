using System.Drawing;
using Newtonsoft.Json.Linq;
using UtilityAki;
namespace _2016._08._28.WireMountain 
{
    /// <summary>
    /// Canvas that maps cell coordinates to pixels by multiplying them by iDrawScale. It owns the
    /// bitmap and the Graphics drawn on it.
    /// </summary>
    public class DrawImage 
    {
        public int iDrawScale = 4;
        public DrawImage (int iCellWidth, int iCellHeight, int _iDrawScale, Color? colorBackground = null) 
        {
            if (!colorBackground.HasValue) 
                colorBackground = Color.LightGray;
            iDrawScale = _iDrawScale;
            // The bitmap is cell size times scale, e.g. 600 x 600 cells at scale 1 gives 600 x 600
            // pixels, or 2400 x 2400 at scale 4.
            bmp = new Bitmap (iCellWidth * iDrawScale, iCellHeight * iDrawScale);
            g = Graphics.FromImage (bmp);
            // Paints the whole canvas with the background colour, which is light grey when none is
            // given. The corners lie on the far edges, as in DrawCell, so the last column and row
            // are covered too.
            using (SolidBrush oBrush = new SolidBrush (colorBackground.Value))
                g.FillPolygon (oBrush, new Point[] {
                    new Point (0, 0),
                    new Point (0, iCellHeight * iDrawScale),
                    new Point (iCellWidth * iDrawScale, iCellHeight * iDrawScale),
                    new Point (iCellWidth * iDrawScale, 0)
                });
        }
        /// <summary>
        /// Only the Graphics is released. The bitmap stays usable so callers can still save it.
        /// </summary>
        public void Dispose () 
        {
            g.Dispose ();
        }
        /// <summary>
        /// Fills one cell, which is an iDrawScale by iDrawScale square. At scale 4, cell (2,3)
        /// covers pixels 8..12 by 12..16.
        /// </summary>
        public void DrawCell (int x, int y, Color oColor) 
        {
            using (SolidBrush oBrush = new SolidBrush (oColor))
                g.FillPolygon (oBrush, new Point[] {
                    new Point (x * iDrawScale, y * iDrawScale),
                    new Point (x * iDrawScale, y * iDrawScale + iDrawScale),
                    new Point (x * iDrawScale + iDrawScale, y * iDrawScale + iDrawScale),
                    new Point (x * iDrawScale + iDrawScale, y * iDrawScale)
                });
        }
        /// <summary>
        /// The rectangle is inclusive: one extra cell is added to the width and height. A Width of
        /// 0 still fills one cell column.
        /// </summary>
        public void FillPolygon (Rectangle oRect, Color oColor) 
        {
            using (SolidBrush oBrush = new SolidBrush (oColor))
                g.FillPolygon (oBrush, new Point[] {
                    new Point (oRect.X * iDrawScale, oRect.Y * iDrawScale),
                    new Point (oRect.X * iDrawScale + oRect.Width * iDrawScale + iDrawScale, oRect.Y * iDrawScale),
                    new Point (oRect.X * iDrawScale + oRect.Width * iDrawScale + iDrawScale, oRect.Y * iDrawScale + oRect.Height * iDrawScale + iDrawScale),
                    new Point (oRect.X * iDrawScale, oRect.Y * iDrawScale + oRect.Height * iDrawScale + iDrawScale)
                });
        }
        /// <summary>
        /// Takes inclusive bounds. x1 = x2 = 5 gives a rectangle of width 0, which the Rectangle
        /// overload fills as one column, from y1 down through y2.
        /// </summary>
        public void FillPolygon (int x1, int x2, int y1, int y2, Color oColor) 
        {
            FillPolygon (new Rectangle (x1, y1, x2 - x1, y2 - y1), oColor);
        }
        public Bitmap bmp;
        public Graphics g;
    }
}
