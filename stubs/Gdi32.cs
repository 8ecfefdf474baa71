// Stand-in for gdi32 (a handle table of brushes, pens, fonts, bitmaps, DCs and metafiles), user32's rectangle and text-extent helpers, and MFC's CGdiObject/CDC handle wrappers. Nothing is drawn.
using System;
using System.Collections.Generic;

internal unsafe partial class Module1
{
    // Object kinds, as GetObjectType's OBJ_* values.
    internal const int ObjPen = 1, ObjBrush = 2, ObjDC = 3, ObjFont = 6, ObjBitmap = 7, ObjMetaDC = 12, ObjMetaFile = 13;
    // Stock objects every new DC starts with.
    internal const int StockBrush = 1, StockPen = 2, StockFont = 3, StockBitmap = 4;

    internal sealed class GdiObject
    {
        internal int Kind;
        internal uint Color;                 // brush, pen
        internal int Style, Hatch, PenWidth; // brush: BS_SOLID 0 / BS_HATCHED 2; pen style
        internal int Width, Height, Planes = 1, BitCount = 1;
        internal byte[] Bits;                // bitmap bits, when given
        internal byte[] LogFont;             // font: the 60-byte LOGFONTA
        internal bool Printer, Info;         // DC: printer device, information-only
        internal int MapMode = 1;            // MM_TEXT; nothing sets another mode
        internal int[] Sel;                  // DC: selected handle by kind (pen, brush, font, bitmap)
        internal int Job, Page;              // DC: open print job id, page open
        internal int Drawn;                  // DC or metafile: drawing calls done/recorded
    }

    private static readonly object GdiLock = new object();
    private static readonly Dictionary<int, GdiObject> GdiTable = GdiStock();
    private static int gdiLast = StockBitmap;
    private static int gdiJobs;
    // Handle -> arena CGdiObject/CDC: permanent (Attach) and temporary (FromHandle) wrappers.
    private static readonly Dictionary<int, int> GdiPermanent = new Dictionary<int, int>();
    private static readonly Dictionary<int, int> GdiTemporary = new Dictionary<int, int>();

    private static Dictionary<int, GdiObject> GdiStock()
    {
        byte[] lf = new byte[60];
        BitConverter.GetBytes(16).CopyTo(lf, 0);   // lfHeight
        BitConverter.GetBytes(700).CopyTo(lf, 16); // lfWeight
        "System"u8.CopyTo(lf.AsSpan(28));          // lfFaceName
        return new Dictionary<int, GdiObject>
        {
            [StockBrush] = new GdiObject { Kind = ObjBrush, Color = 0xFFFFFF },
            [StockPen] = new GdiObject { Kind = ObjPen, PenWidth = 1 },
            [StockFont] = new GdiObject { Kind = ObjFont, LogFont = lf },
            [StockBitmap] = new GdiObject { Kind = ObjBitmap, Width = 1, Height = 1 },
        };
    }

    // Handles may carry garbage in the upper 32 bits: only the low half counts.
    private static int H(void* h) => (int) (nint) h;

    private static GdiObject Gdi(int h)
    {
        lock (GdiLock)
            return h != 0 && GdiTable.TryGetValue(h, out GdiObject o) ? o : null;
    }

    private static GdiObject Gdi(int h, int kind)
    {
        GdiObject o = Gdi(h);
        return o != null && o.Kind == kind ? o : null;
    }

    // A DC of any kind (screen, printer, information-only or metafile).
    private static GdiObject Dc(int h)
    {
        GdiObject o = Gdi(h);
        return o != null && (o.Kind == ObjDC || o.Kind == ObjMetaDC) ? o : null;
    }

    // A DC that can be drawn on (not an information-only one).
    private static GdiObject DrawDc(int h)
    {
        GdiObject o = Dc(h);
        return o != null && !o.Info ? o : null;
    }

    private static int GdiAdd(GdiObject o)
    {
        if (o.Kind == ObjDC || o.Kind == ObjMetaDC)
            o.Sel = new[] { 0, StockPen, StockBrush, 0, 0, 0, StockFont, StockBitmap };
        lock (GdiLock)
        {
            int h = ++gdiLast;
            GdiTable[h] = o;
            return h;
        }
    }

    // ---- user32 rectangles (left, top, right, bottom) ----

    internal static int SetRect(tagRECT* lprc, int xLeft, int yTop, int xRight, int yBottom)
    {
        if (lprc == null)
            return 0;
        lprc->left = xLeft;
        lprc->top = yTop;
        lprc->right = xRight;
        lprc->bottom = yBottom;
        return 1;
    }

    internal static int SetRectEmpty(tagRECT* lprc) => SetRect(lprc, 0, 0, 0, 0);

    // Empties dst and returns 0: the empty result of IntersectRect, UnionRect and SubtractRect.
    private static int RectEmptied(tagRECT* lprcDst)
    {
        SetRectEmpty(lprcDst);
        return 0;
    }

    internal static int CopyRect(tagRECT* lprcDst, tagRECT* lprcSrc)
    {
        if (lprcDst == null || lprcSrc == null)
            return 0;
        *lprcDst = *lprcSrc;
        return 1;
    }

    internal static int IsRectEmpty(tagRECT* lprc) =>
        lprc == null || lprc->right <= lprc->left || lprc->bottom <= lprc->top ? 1 : 0;

    internal static int IntersectRect(tagRECT* lprcDst, tagRECT* lprcSrc1, tagRECT* lprcSrc2)
    {
        if (lprcDst == null || lprcSrc1 == null || lprcSrc2 == null)
            return 0;
        // Both sources are read before dst (which may be one of them) is written.
        tagRECT a = *lprcSrc1, b = *lprcSrc2;
        int l = Math.Max(a.left, b.left), t = Math.Max(a.top, b.top);
        int r = Math.Min(a.right, b.right), bo = Math.Min(a.bottom, b.bottom);
        if (IsRectEmpty(&a) != 0 || IsRectEmpty(&b) != 0 || l >= r || t >= bo)
            return RectEmptied(lprcDst);
        return SetRect(lprcDst, l, t, r, bo);
    }

    internal static int UnionRect(tagRECT* lprcDst, tagRECT* lprcSrc1, tagRECT* lprcSrc2)
    {
        if (lprcDst == null || lprcSrc1 == null || lprcSrc2 == null)
            return 0;
        tagRECT a = *lprcSrc1, b = *lprcSrc2;
        bool ea = IsRectEmpty(&a) != 0, eb = IsRectEmpty(&b) != 0;
        if (ea && eb)
            return RectEmptied(lprcDst);
        if (ea)
            a = b;
        else if (!eb)
            SetRect(&a, Math.Min(a.left, b.left), Math.Min(a.top, b.top), Math.Max(a.right, b.right), Math.Max(a.bottom, b.bottom));
        *lprcDst = a;
        return 1;
    }

    internal static int SubtractRect(tagRECT* lprcDst, tagRECT* lprcSrc1, tagRECT* lprcSrc2)
    {
        if (lprcDst == null || lprcSrc1 == null || lprcSrc2 == null)
            return 0;
        tagRECT a = *lprcSrc1, b = *lprcSrc2, c;
        if (IsRectEmpty(&a) != 0)
            return RectEmptied(lprcDst);
        if (IntersectRect(&c, &a, &b) != 0)
        {
            if (c.left == a.left && c.top == a.top && c.right == a.right && c.bottom == a.bottom)
                return RectEmptied(lprcDst);
            // Only an overlap spanning src1 fully along one axis cuts off a side.
            if (c.top == a.top && c.bottom == a.bottom)
            {
                if (c.left == a.left) a.left = c.right;
                else if (c.right == a.right) a.right = c.left;
            }
            else if (c.left == a.left && c.right == a.right)
            {
                if (c.top == a.top) a.top = c.bottom;
                else if (c.bottom == a.bottom) a.bottom = c.top;
            }
        }
        *lprcDst = a;
        return 1;
    }

    internal static int OffsetRect(tagRECT* lprc, int dx, int dy) =>
        lprc == null ? 0 : SetRect(lprc, lprc->left + dx, lprc->top + dy, lprc->right + dx, lprc->bottom + dy);

    internal static int InflateRect(tagRECT* lprc, int dx, int dy) =>
        lprc == null ? 0 : SetRect(lprc, lprc->left - dx, lprc->top - dy, lprc->right + dx, lprc->bottom + dy);

    // ---- gdi32 objects ----

    internal static HBRUSH__* CreateSolidBrush(uint color) =>
        (HBRUSH__*) (nint) GdiAdd(new GdiObject { Kind = ObjBrush, Color = color & 0xFFFFFF });

    internal static HBRUSH__* CreateHatchBrush(int iHatch, uint color)
    {
        if (iHatch < 0 || iHatch > 5)
            return null;
        return (HBRUSH__*) (nint) GdiAdd(new GdiObject { Kind = ObjBrush, Style = 2, Hatch = iHatch, Color = color & 0xFFFFFF });
    }

    // Not called by the files; lets a CPenSet (PenSetConstruct/PenSetDestruct) be given a pen.
    internal static HPEN__* CreatePen(int iStyle, int cWidth, uint color) =>
        (HPEN__*) (nint) GdiAdd(new GdiObject { Kind = ObjPen, Style = iStyle, PenWidth = cWidth, Color = color & 0xFFFFFF });

    // Bytes per row of a device-dependent bitmap: rows are word-aligned.
    private static int BitmapStride(GdiObject b) => (b.Width * b.BitCount + 15) / 16 * 2;

    internal static HBITMAP__* CreateBitmap(int nWidth, int nHeight, uint nPlanes, uint nBitCount, void* lpBits)
    {
        if (nWidth < 0 || nHeight < 0 || nPlanes == 0 || nPlanes > 32 || nBitCount > 32)
            return null;
        GdiObject b = new GdiObject { Kind = ObjBitmap, Width = nWidth, Height = nHeight, Planes = (int) nPlanes, BitCount = nBitCount == 0 ? 1 : (int) nBitCount };
        if (lpBits != null)
            b.Bits = new ReadOnlySpan<byte>(lpBits, BitmapStride(b) * nHeight * b.Planes).ToArray();
        return (HBITMAP__*) (nint) GdiAdd(b);
    }

    internal static HBITMAP__* CreateCompatibleBitmap(HDC__* hdc, int cx, int cy)
    {
        GdiObject dc = Dc(H(hdc));
        if (dc == null || cx < 0 || cy < 0)
            return null;
        return (HBITMAP__*) (nint) GdiAdd(new GdiObject { Kind = ObjBitmap, Width = cx, Height = cy, BitCount = DeviceCaps(dc, 12) });
    }

    internal static HFONT__* CreateFontIndirectA(tagLOGFONTA* lplf)
    {
        if (lplf == null)
            return null;
        return (HFONT__*) (nint) GdiAdd(new GdiObject { Kind = ObjFont, LogFont = new ReadOnlySpan<byte>(lplf, 60).ToArray() });
    }

    // Fills pv with the object's BITMAP (24), LOGFONTA (60), LOGBRUSH (12) or LOGPEN (16).
    internal static int GetObjectA(void* h, int c, void* pv)
    {
        GdiObject o = Gdi(H(h));
        if (o == null)
            return 0;
        byte[] d;
        switch (o.Kind)
        {
            case ObjBitmap:
                d = new byte[24];
                BitConverter.GetBytes(o.Width).CopyTo(d, 4);
                BitConverter.GetBytes(o.Height).CopyTo(d, 8);
                BitConverter.GetBytes(BitmapStride(o)).CopyTo(d, 12);
                BitConverter.GetBytes((ushort) o.Planes).CopyTo(d, 16);
                BitConverter.GetBytes((ushort) o.BitCount).CopyTo(d, 18);
                break;
            case ObjFont:
                d = o.LogFont;
                break;
            case ObjBrush:
                d = new byte[12];
                BitConverter.GetBytes(o.Style).CopyTo(d, 0);
                BitConverter.GetBytes(o.Color).CopyTo(d, 4);
                BitConverter.GetBytes(o.Hatch).CopyTo(d, 8);
                break;
            case ObjPen:
                d = new byte[16];
                BitConverter.GetBytes(o.Style).CopyTo(d, 0);
                BitConverter.GetBytes(o.PenWidth).CopyTo(d, 4);
                BitConverter.GetBytes(o.Color).CopyTo(d, 12);
                break;
            default:
                return 0;
        }
        if (pv == null)
            return d.Length;
        int n = Math.Clamp(c, 0, d.Length);
        d.AsSpan(0, n).CopyTo(new Span<byte>(pv, n));
        return n;
    }

    internal static int DeleteObject(void* h)
    {
        int k = H(h);
        lock (GdiLock)
        {
            if (k <= StockBitmap)
                return k > 0 ? 1 : 0; // stock objects stay
            GdiPermanent.Remove(k);
            if (GdiTemporary.Remove(k, out int temp))
                free((void*) (nint) temp);
            return GdiTable.Remove(k) ? 1 : 0;
        }
    }

    // Returns the handle of the same kind that was selected before, or null.
    internal static void* SelectObject(HDC__* hdc, void* h)
    {
        GdiObject dc = Dc(H(hdc)), o = Gdi(H(h));
        if (dc == null || o == null || o.Kind >= dc.Sel.Length || dc.Sel[o.Kind] == 0)
            return null;
        int old = dc.Sel[o.Kind];
        dc.Sel[o.Kind] = H(h);
        return (void*) (nint) old;
    }

    // ---- device contexts ----

    private static GdiObject NewDc(sbyte* pszDriver, sbyte* pszDevice)
    {
        // "DISPLAY" is the screen; any other named device is a printer.
        if (pszDriver != null && string.Equals(new string(pszDriver), "DISPLAY", StringComparison.OrdinalIgnoreCase))
            return new GdiObject { Kind = ObjDC };
        if (pszDevice != null && *pszDevice != 0)
            return new GdiObject { Kind = ObjDC, Printer = true };
        return null;
    }

    internal static HDC__* CreateDCA(sbyte* pszDriver, sbyte* pszDevice, sbyte* pszPort, _devicemodeA* pdm)
    {
        GdiObject dc = NewDc(pszDriver, pszDevice);
        return dc == null ? null : (HDC__*) (nint) GdiAdd(dc);
    }

    internal static HDC__* CreateICA(sbyte* pszDriver, sbyte* pszDevice, sbyte* pszPort, _devicemodeA* pdm)
    {
        GdiObject dc = NewDc(pszDriver, pszDevice);
        if (dc == null)
            return null;
        dc.Info = true;
        return (HDC__*) (nint) GdiAdd(dc);
    }

    // A recording DC with its reference device's caps (null = the screen). The file name, bounds and
    // description are not used: the recording stays in memory.
    internal static HDC__* CreateEnhMetaFileA(HDC__* hdcRef, sbyte* lpFilename, tagRECT* lprc, sbyte* lpDesc)
    {
        GdiObject r = null;
        if (H(hdcRef) != 0 && (r = Dc(H(hdcRef))) == null)
            return null;
        return (HDC__*) (nint) GdiAdd(new GdiObject { Kind = ObjMetaDC, Printer = r != null && r.Printer });
    }

    internal static HENHMETAFILE__* CloseEnhMetaFile(HDC__* hdc)
    {
        GdiObject dc = Gdi(H(hdc), ObjMetaDC);
        if (dc == null)
            return null;
        DeleteObject(hdc);
        return (HENHMETAFILE__*) (nint) GdiAdd(new GdiObject { Kind = ObjMetaFile, Drawn = dc.Drawn });
    }

    internal static int PlayEnhMetaFile(HDC__* hdc, HENHMETAFILE__* hemf, tagRECT* lprect)
    {
        GdiObject dc = DrawDc(H(hdc)), mf = Gdi(H(hemf), ObjMetaFile);
        if (dc == null || mf == null || lprect == null)
            return 0;
        dc.Drawn += mf.Drawn;
        return 1;
    }

    // Screen 1280x1024 at 96 dpi, 32 bits; printer A4 at 600 dpi, 24 bits.
    private static int DeviceCaps(GdiObject dc, int index)
    {
        bool p = dc.Printer;
        switch (index)
        {
            case 2: return p ? 2 : 1;         // TECHNOLOGY: DT_RASPRINTER / DT_RASDISPLAY
            case 4: return p ? 210 : 339;     // HORZSIZE mm
            case 6: return p ? 297 : 271;     // VERTSIZE mm
            case 8: return p ? 4960 : 1280;   // HORZRES
            case 10: return p ? 7016 : 1024;  // VERTRES
            case 12: return p ? 24 : 32;      // BITSPIXEL
            case 14: return 1;                // PLANES
            case 88: case 90: return p ? 600 : 96; // LOGPIXELSX/Y
            default: return 0;
        }
    }

    internal static int GetDeviceCaps(int hdc, int index)
    {
        GdiObject dc = Dc(hdc);
        return dc == null ? 0 : DeviceCaps(dc, index);
    }

    internal static int GetDeviceCaps(HDC__* hdc, int index) => GetDeviceCaps(H(hdc), index);

    internal static int GetMapMode(int hdc) => Dc(hdc)?.MapMode ?? 0;

    // Only MM_TEXT with zero origins exists here (nothing sets another), so points stay as they are.
    internal static int LPtoDP(int hdc, tagPOINT* lpPoints, int nCount) => Dc(hdc) != null && lpPoints != null ? 1 : 0;

    // ---- drawing: handles are checked, the call is counted ----

    private static int Draw(int hdc)
    {
        GdiObject dc = DrawDc(hdc);
        if (dc == null)
            return 0;
        dc.Drawn++;
        return 1;
    }

    internal static int FillRect(HDC__* hDC, tagRECT* lprc, HBRUSH__* hbr) =>
        lprc != null && Gdi(H(hbr), ObjBrush) != null ? Draw(H(hDC)) : 0;

    internal static int Rectangle(int hdc, int left, int top, int right, int bottom) => Draw(hdc);

    internal static int Ellipse(int hdc, int left, int top, int right, int bottom) => Draw(hdc);

    internal static int StretchBlt(HDC__* hdcDest, int xDest, int yDest, int wDest, int hDest, HDC__* hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, uint rop)
    {
        // The source must be a DC when the raster op reads it (the result differs with S).
        if ((((rop >> 2) ^ rop) & 0x330000) != 0 && Dc(H(hdcSrc)) == null)
            return 0;
        return Draw(H(hdcDest));
    }

    // ---- printing ----

    private static GdiObject PrintDc(int hdc)
    {
        GdiObject dc = DrawDc(hdc);
        return dc != null && dc.Printer && dc.Kind == ObjDC ? dc : null;
    }

    internal static int StartDocA(int hdc, _DOCINFOA* lpdi)
    {
        GdiObject dc = PrintDc(hdc);
        if (dc == null || dc.Job != 0)
            return -1;
        dc.Page = 0;
        return dc.Job = System.Threading.Interlocked.Increment(ref gdiJobs);
    }

    internal static int StartPage(int hdc)
    {
        GdiObject dc = PrintDc(hdc);
        if (dc == null || dc.Job == 0)
            return -1;
        dc.Page = 1;
        return 1;
    }

    internal static int EndPage(int hdc)
    {
        GdiObject dc = PrintDc(hdc);
        if (dc == null || dc.Page == 0)
            return -1;
        dc.Page = 0;
        return 1;
    }

    internal static int EndDoc(int hdc)
    {
        GdiObject dc = PrintDc(hdc);
        if (dc == null || dc.Job == 0)
            return -1;
        dc.Job = dc.Page = 0;
        return 1;
    }

    internal static int AbortDoc(int hdc) => EndDoc(hdc);

    // Width (low 16 bits) and height (high 16) in a fixed-width metric of the selected font: each
    // character is half the font height wide. Tabs go to the given stops (none: every 8 characters,
    // one: that interval).
    internal static uint GetTabbedTextExtentA(int hdc, sbyte* lpString, int chCount, int nTabPositions, int* lpnTabStopPositions)
    {
        GdiObject dc = Dc(hdc);
        if (dc == null || (lpString == null && chCount > 0))
            return 0;
        GdiObject font = Gdi(dc.Sel[ObjFont], ObjFont) ?? Gdi(StockFont);
        int h = Math.Abs(BitConverter.ToInt32(font.LogFont, 0));
        if (h == 0)
            h = 16;
        int cw = Math.Max(1, h / 2), x = 0;
        int interval = nTabPositions == 1 && lpnTabStopPositions != null && *lpnTabStopPositions > 0 ? *lpnTabStopPositions : 8 * cw;
        for (int i = 0; i < chCount; i++)
        {
            if (lpString[i] != '\t')
                x += cw;
            else if (nTabPositions > 1 && lpnTabStopPositions != null)
            {
                int next = x + cw;
                for (int k = nTabPositions - 1; k >= 0; k--)
                    if (lpnTabStopPositions[k] > x)
                        next = lpnTabStopPositions[k];
                x = next;
            }
            else
                x = (x / interval + 1) * interval;
        }
        return (uint) (x & 0xFFFF) | (uint) h << 16;
    }

    // ---- MFC CGdiObject / CDC wrappers (m_hObject +4; CDC m_hDC +4, m_hAttribDC +8, m_bPrinting +12) ----

    // CGdiObject::Attach: maps the handle to this object for GdiObjectFromHandle.
    internal static int GdiObjectAttach(CGdiObject* obj, void* hObject)
    {
        int h = H(hObject);
        if (h == 0)
            return 0;
        *(int*) ((nint) obj + 4) = h;
        lock (GdiLock)
            GdiPermanent[h] = (int) (nint) obj;
        return 1;
    }

    // CGdiObject::DeleteObject.
    internal static int GdiObjectDeleteObject(CGdiObject* obj)
    {
        int h = *(int*) ((nint) obj + 4);
        if (h == 0)
            return 0;
        // Cleared first: DeleteObject frees a temporary wrapper, which obj may be.
        *(int*) ((nint) obj + 4) = 0;
        return DeleteObject((void*) (nint) h);
    }

    // CGdiObject::FromHandle: the attached object, else a temporary one kept until the handle is deleted.
    internal static CGdiObject* GdiObjectFromHandle(void* h)
    {
        int k = H(h);
        if (k == 0)
            return null;
        lock (GdiLock)
        {
            if (GdiPermanent.TryGetValue(k, out int w) || GdiTemporary.TryGetValue(k, out w))
                return (CGdiObject*) (nint) w;
            CGdiObject* t = (CGdiObject*) malloc(8);
            *(int*) ((nint) t + 4) = k;
            GdiTemporary[k] = (int) (nint) t;
            return t;
        }
    }

    // CDC::SelectGdiObject.
    internal static CGdiObject* DcSelectGdiObject(HDC__* hDC, void* h) => GdiObjectFromHandle(SelectObject(hDC, h));

    // CDC::SelectObject(CPen*). self is masked too: PenSetDestruct passes a CDC* read as 8 bytes.
    internal static CPen* DcSelectPen(CDC* self, CPen* pPen)
    {
        self = (CDC*) (nint) H(self);
        pPen = (CPen*) (nint) H(pPen);
        void* h = pPen != null ? (void*) (nint) (*(int*) ((nint) pPen + 4)) : null;
        int dc = *(int*) ((nint) self + 4), attrib = *(int*) ((nint) self + 8);
        void* old = null;
        if (dc != attrib)
            old = SelectObject((HDC__*) (nint) dc, h);
        if (attrib != 0)
            old = SelectObject((HDC__*) (nint) attrib, h);
        return (CPen*) GdiObjectFromHandle(old);
    }

    // CDC::CDC (the class record at +0 is left to the MFC stand-in).
    internal static CDC* DcConstruct(CDC* self)
    {
        *(int*) ((nint) self + 4) = 0;
        *(int*) ((nint) self + 8) = 0;
        *(int*) ((nint) self + 12) = 0;
        return self;
    }

    // CDC::Detach.
    internal static HDC__* DcDetach(CDC* self)
    {
        int h = *(int*) ((nint) self + 4);
        *(int*) ((nint) self + 4) = 0;
        *(int*) ((nint) self + 8) = 0;
        lock (GdiLock)
            GdiPermanent.Remove(h);
        return (HDC__*) (nint) h;
    }

    // CDC::Attach.
    internal static int DcAttach(CDC* self, HDC__* hDC)
    {
        int h = H(hDC);
        if (h == 0)
            return 0;
        *(int*) ((nint) self + 4) = h;
        *(int*) ((nint) self + 8) = h;
        lock (GdiLock)
            GdiPermanent[h] = (int) (nint) self;
        return 1;
    }
}
