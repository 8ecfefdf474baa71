/*
 * Drives native window, GDI, menu, dialog and property-sheet wrappers through Module1, and checks
 * their effects via the records returned by Own, Control, Text and Int and via the FocusWindow
 * value. Small helpers build the fixtures these tests share: dialog items, rectangles read as four
 * ints, created dialogs and sheets, device contexts and menus. App is read from the module state
 * on every use, and several tests write flag fields in it, for example at 428, 608 and 224–232, so
 * a test that sets one must clear it before relying on the default path. Where a test needs the
 * main window's resources, TheAppInitInstance must run first.
 */
using System.IO;
using Xunit;
using static Native;
using static Module1;

public unsafe class WindowTests
{
    /// <summary>
    /// Casts any dialog-like block to CWnd so GetDlgItem can look up the control with this id.
    /// </summary>
    private static CWnd* W(void* dialog, int id) => WndGetDlgItem((CWnd*) dialog, id);

    /// <summary>
    /// Builds a CRect and returns it as a tagRECT for calls that take a Win32 RECT.
    /// </summary>
    private static tagRECT* Rect(int l, int t, int r, int b) => (tagRECT*) RectInit(New<CRect>(16), l, t, r, b);

    /// <summary>
    /// Reads left, top, right and bottom at offsets 0, 4, 8 and 12, the RECT layout, so tuples can
    /// be compared directly.
    /// </summary>
    private static (int, int, int, int) R(void* r) => (Int(r, 0), Int(r, 4), Int(r, 8), Int(r, 12));

    /// <summary>
    /// The application pointer is taken from offset 4 of the module state each time, so it always
    /// reflects the state at the moment of reading.
    /// </summary>
    private static CRecalApp* App => (CRecalApp*) Int(AfxGetModuleState(), 4);

    private static T* Open<T>(T* dialog, int idd) where T : unmanaged
    {
        // Creates the dialog from resource idd with no parent, and requires success before the
        // caller touches its controls.
        Assert.Equal(1, DialogCreate((CDialog*) dialog, (uint) idd, null));
        return dialog;
    }

    private static CPropertySheet* Sheet(void* sheet, params void*[] pages)
    {
        // All pages are added before the sheet is created with no parent; the caller gets the same
        // pointer back.
        foreach (void* page in pages)
            SheetAddPage((CPropertySheet*) sheet, (CPropertyPage*) page);
        Assert.Equal(1, SheetCreate((CPropertySheet*) sheet, null));
        return (CPropertySheet*) sheet;
    }

    // A CDC on the screen, a printer, or a printer's information context.
    private static CDC* Dc(string driver, string device, bool info = false)
    {
        CDC* dc = DcConstruct(New<CDC>(16));
        // CreateIC gives an information context that can be queried but does not draw; the output
        // and init-data arguments are null.
        Assert.Equal(1, info ? DcCreateIC(dc, S(driver), S(device), null, null) : DcCreateDC(dc, S(driver), S(device), null, null));
        return dc;
    }

    // A menu of (id, text), id 0 a separator; a menu line of popups.
    private static CMenu* Menu(params (uint id, string text)[] items)
    {
        CMenu* menu = MenuFromHandle(CreateMenu());
        foreach ((uint id, string text) in items)
            MenuAppendMenu(menu, id == 0 ? 0x800u : 0, id, S(text));
        return menu;
    }

    private static CMenu* Line(params void*[] popups)
    {
        CMenu* line = MenuFromHandle(CreateMenu());
        foreach (void* popup in popups)
            MenuAppendMenu(line, 0x10, (uint) Int(popup, 4), null);
        return line;
    }

    private static string Ids(CMenu* menu)
    {
        string ids = "";
        for (int i = 0; i < MenuGetMenuItemCount(menu); i++)
            ids += (i > 0 ? "," : "") + MenuGetMenuItemID(menu, i);
        return ids;
    }

    [Fact]
    public void J19_Geometry()
    {
        CRect* a = RectConstruct(New<CRect>(16)), b = New<CRect>(16), c = New<CRect>(16);
        // A default-constructed rect is all zero, so it is both empty and null.
        Assert.Equal((1, 1), (RectIsEmpty(a), RectIsNull(a)));
        RectSet(a, 0, 0, 100, 50);
        RectInit(b, 60, -10, 160, 80);
        // b is (60, −10, 160, 80): its width is 100 and its height 90.
        Assert.Equal((100, 90, 60, 80), (RectWidth(b), RectHeight(b), RectTopLeft(b)->x, RectBottomRight(b)->y));
        // (0, 0, 100, 50) ∩ (60, −10, 160, 80) = (60, 0, 100, 50), and the call returns 1 for a
        // nonempty result.
        Assert.Equal((1, (60, 0, 100, 50)), (RectIntersect(c, (tagRECT*) a, (tagRECT*) b), R(c)));
        RectSubtract(c, (tagRECT*) a, (tagRECT*) b); // b spans a's height
        // Only the strip to the left of b remains, so the subtraction leaves a single rectangle.
        Assert.Equal((0, 0, 60, 50), R(c));
        RectOrAssign(c, (tagRECT*) b);
        // The union is the bounding box of (0, 0, 60, 50) and b.
        Assert.Equal((0, -10, 160, 80), R(c));
        RectInit(c, 100, 80, 0, 0);
        RectNormalize(c);
        RectInflate(c, 5, 5);
        OffsetRectangle(c, 10, 0);
        // Traced: (100, 80, 0, 0) is normalized to (0, 0, 100, 80), inflated to (−5, −5, 105, 85),
        // then offset by 10 in x to (5, −5, 115, 85).
        Assert.Equal((5, -5, 115, 85), R(RectAssign(b, RectAsRect(c))));
        CSize* size = RectGetSize(RectConstruct(a, (tagRECT*) b), New<CSize>(8));
        PointOffset(RectTopLeft(a), -5, 5);
        // a is copied from b, so its size is 110 × 90. Offsetting its top-left by (−5, 5) moves
        // (5, −5) to (0, 0).
        Assert.Equal((110, 90, 0, 0), (size->cx, size->cy, a->left, a->top));
        ConstructSize(size, 0x0010FFFE);
        // The low word 0xFFFE becomes cx = −2 after sign extension, and the high word 0x0010
        // becomes cy = 16.
        Assert.Equal((-2, 16), (size->cx, size->cy));
        // Disjoint: no intersection; flat, off the origin: empty, not all zero.
        RectInit(a, 200, 200, 200, 300);
        // a has zero width, so it is empty but not null. It lies to the right of b, so the
        // intersection returns 0.
        Assert.Equal((0, 1, 0), (RectIntersect(c, (tagRECT*) a, (tagRECT*) b), RectIsEmpty(a), RectIsNull(a)));
    }

    [Fact]
    public void J20_GdiObjectsAndDeviceContexts()
    {
        CDC* screen = Dc("DISPLAY", null);
        CBrush* brush = New<CBrush>(8);
        int* info = New<int>(60);
        BrushCreateSolid(brush, 0x123456);
        // Twelve bytes are read back as the brush description; the colour sits in the second int.
        GdiObjectGetObject((CGdiObject*) brush, 12, info);
        Assert.Equal((0x123456, brush->hObject), (info[1], (int) (nint) GetSafeBrushHandle(brush)));
        Assert.Equal(0, BrushCreateHatch(New<CBrush>(8), 6, 0)); // there is no hatch style 6
        tagRECT* r = Rect(0, 0, 10, 10);
        DcFillRect(screen, r, brush);
        // The screen reports 1280 for device capability 8 and map mode 1.
        Assert.Equal((1, 1, 1280, 1), (DcRectangle(screen, r), DcEllipse(screen, r), DcGetDeviceCaps(screen, 8), DcGetMapMode(screen)));

        CBitmap* mono = New<CBitmap>(8), colour = New<CBitmap>(8);
        BitmapCreateBitmap(mono, 8, 8, 1, 1, null);
        BitmapCreateCompatibleBitmap(colour, screen, 16, 16);
        GdiObjectGetObject((CGdiObject*) colour, 24, info);
        // Reading 24 bytes of the colour bitmap gives width 16 in info[1] and 32 bits per pixel in
        // the high half of info[4]. Selecting mono first returns the stock bitmap it displaced.
        Assert.Equal((16, 32, StockBitmap), (info[1], info[4] >> 16, DcSelectBitmap(screen, mono)->hObject));
        // Selecting colour next returns the mono wrapper itself, not a new one.
        Assert.True(DcSelectBitmap(screen, colour) == mono);

        CFont* font = New<CFont>(8);
        FontCreateIndirect(font, (tagLOGFONTA*) info);
        // Mapping the font's handle back gives the same CFont block, so handle lookup is stable.
        Assert.True(FontFromHandle((HFONT__*) Int(font, 4)) == font);
        WndSetFont((CWnd*) Int(App, 32), font, 0);
        // The window at offset 32 of App records the handle of the font it was given.
        Assert.Equal(Int(font, 4), Own((void*) Int(App, 32)).Font);
        ATL.CStringT* text = New<ATL.CStringT>(4);
        CStringSet(text, "ab\tc");
        CSize* extent = DC_GetTabbedTextExtent(screen, New<CSize>(8), text, 0, null);
        // The extent of "ab\tc" with default tab stops is 72 × 16 on this screen.
        Assert.Equal((72, 16), (extent->cx, extent->cy));

        CPen* pen = New<CPen>(8);
        GdiObjectAttach((CGdiObject*) pen, CreatePen(0, 2, 0xFF));
        int h = Int(pen, 4);
        CPenSet* set = New<CPenSet>(12);
        Int(set, 8) = 0x7777; // a caller's field right after the 8-byte CPenSet
        // The guard selects pen into the screen DC and keeps what it needs to undo that within its
        // 8 bytes.
        PenSetConstruct(set, screen, pen);
        PenSetDestruct(set); // the old pen back, this one deleted
        // After destruction the pen's handle is cleared and the old handle no longer names an
        // object. The guard's teardown leaves the int just past its 8 bytes untouched.
        Assert.Equal((0, 0, 0x7777), (Int(pen, 4), GetObjectA((void*) h, 0, null), Int(set, 8)));

        CDC* printer = Dc("WINSPOOL", "Printer");
        // The printer reports 4960 for capability 8. StartDoc returns a positive job number, and
        // each page and document call returns 1.
        Assert.Equal((4960, true, 1, 1, 1), (DcGetDeviceCaps(printer, 8), DC_StartDoc(printer, null) > 0, DC_StartPage(printer), DC_EndPage(printer), DC_EndDoc(printer)));
        Assert.Equal(0, DcRectangle(Dc("WINSPOOL", "Printer", true), r)); // an information context draws nothing

        CMetaFileDC* meta = (CMetaFileDC*) DcConstruct(New<CDC>(16));
        MetaFileDcCreateEnhanced(meta, screen, null, null, null);
        // The recorded metafile plays back into the screen DC, and a 2× stretch blit with 0xCC0020
        // succeeds.
        Assert.Equal((1, 1), (DcPlayMetaFile(screen, MetaFileDcCloseEnhanced(meta), r), DcStretchBlt(screen, 0, 0, 20, 20, screen, 0, 0, 10, 10, 0xCC0020)));
        CRSFrame* frame = RSFrameConstruct(New<CRSFrame>(24));
        RSFrameSetForMetafile(frame, true);
        CDib* dib = (CDib*) Int(frame, 16);
        // After setting the metafile mode, the flag byte at offset 20 is 1. The CDib at offset 16
        // reports a bit count, compression and mono-colour count of 0.
        Assert.Equal((1, 0u, 0, 0), (Int(frame, 20) & 0xFF, DibGetBitCount(dib), DibGetCompression(dib), DibGetMonoColors(dib, null, null)));
    }

    [Fact]
    public void J21_TextLayoutAndScaling()
    {
        CDC* screen = Dc("DISPLAY", null), printer = Dc("WINSPOOL", "Printer");
        Int(printer, 12) = 1; // m_bPrinting
        CFormat* format = New<CFormat>(504);
        CTextDef* text = TextDefConstruct((CTextDef*) ((byte*) format + 256));
        // A newly constructed text definition has size 0 of 8 and size 5 of 20.
        Assert.Equal((8u, 20u), (TextDefGetSize0(text), TextDefGetSize5(text)));
        FormatSetTextScaling(format, printer, 0, 1.0, false);
        // Scaled for the printer, both values read by qzp and qzo are 125, the int at 228 is 16,
        // and the line height is 137.
        Assert.Equal((125u, 125u, 16, 137), (qzp(text), qzo(text), Int(format, 228), FormatGetLineHeight(format, printer)));
        FormatSetTextScaling(format, screen, 0, 1.0, true); // metafile: three times
        Int(format, 32) = 1300; // wide: lines 1.3
        // The metafile flag triples size 5 from 20 to 60. The line height 78 matches 60 × 1.3 with
        // the 1300 at offset 32.
        Assert.Equal((60u, 48, 78), (TextDefGetSize5(text), Int(format, 228), FormatGetLineHeight(format, screen)));
        CTextDef* digits = TextDefConstruct((CTextDef*) ((byte*) New<CFormatNum>(68) + 4), 0);
        FormatNumSetTextScaling((CFormatNum*) ((byte*) digits - 4), printer, 0);
        // A number format keeps its CTextDef at offset 4, so the format pointer is recovered by
        // stepping back 4 bytes. Printer scaling gives size 6 of 150.
        Assert.Equal(150u, TextDefGetSize6(digits));

        *(double*) ((byte*) format + 408) = 10.0; // y origin, units per pixel
        *(double*) ((byte*) format + 440) = 0.5;
        DoubleArraySetSize((CArray<double, double>*) ((byte*) format + 96), 3, -1);
        FormatClearArrays(format);
        // Traced: (30 − 10) / 0.5 = 40 pixels. After clearing, the count of the array at 96, read
        // at 104, is 0.
        Assert.Equal((40, 0), (FormatValueToPixel(format, 30.0, 1), Int(format, 104)));
        CWnd* main = AfxGetMainWnd();
        Invalidate(main, 0);
        FormatInvalidateSavedRect(format, screen, main); // nothing saved
        // With no saved rectangle, the earlier Invalidate is left in place.
        Assert.True(Own(main).Invalid);
        RectInit((CRect*) ((byte*) format + 488), 1, 2, 30, 40);
        FormatInvalidateSavedRect(format, screen, main);
        // With a saved rectangle the window ends up not invalid, and the saved rectangle is zeroed
        // so it is not used twice.
        Assert.Equal((false, (0, 0, 0, 0)), (Own(main).Invalid, R((byte*) format + 488)));
    }

    [Fact]
    public void J23_WindowAndControlWrappers()
    {
        string dir = Directory.CreateTempSubdirectory().FullName + "/";
        foreach (string name in new[] { "a.txt", "b.txt", "c.log" })
            File.WriteAllText(dir + name, "");
        CWnd* term = (CWnd*) Open(TermConstruct(New<CDlgTerm>(188), null), TermIDD);
        CComboBox* combo = (CComboBox*) W(term, 1188);
        ComboAddString(combo, S("beta"));
        ComboInsertString(combo, 0, S("alpha"));
        // The exact search ignores case, so "BETA" finds item 1. Selecting by prefix "al" picks 0.
        // Deleting returns the 1 item left. Setting a missing item returns −1.
        Assert.Equal((1, 0, 0, 1, -1), (ComboFindStringExact(combo, -1, S("BETA")), ComboSelectString(combo, -1, S("al")), ComboGetCurSel(combo),
            ComboDeleteString(combo, 0), ComboBoxSetCurSel(combo, 3))); // no item 3
        ComboResetContent(combo);
        WndDlgDirListComboBox(term, S(dir + "*.txt"), 1188, 0, 0);
        // Listing again into the same box replaces the first listing, so each .txt name appears
        // once.
        WndDlgDirListComboBox(term, S(dir + "*.txt"), 1188, 0, 0); // in place of the first listing
        ComboBoxDir(combo, 0, S(dir + "*.log"));
        // ComboBoxDir appends the .log match to the listed .txt names.
        Assert.Equal(new[] { "a.txt", "b.txt", "c.log" }, Control(term, 1188).Items);

        CWnd* edit = W(term, 1210);
        WndDisable(edit);
        Assert.False(Enabled(term, 1210));
        WndEnable(edit);
        MoveWindow(term, Rect(10, 20, 410, 320), 0);
        MoveWindow(edit, Rect(5, 5, 85, 25), 0);
        tagRECT* r = Rect(0, 0, 0, 0);
        GetWindowRectangle(edit, r);
        // The window rectangle is in screen terms: the dialog origin (10, 20) plus (5, 5) gives
        // (15, 25), and the 80 × 20 size gives (95, 45).
        Assert.Equal((15, 25, 95, 45), R(r));
        WndGetClientRect(edit, r);
        // The client rectangle starts at 0, 0. The control is not yet visible because its dialog
        // has not been shown.
        Assert.Equal(((0, 0, 80, 20), 0), (R(r), WndIsVisible(edit)));
        WndShowWindow(term, 5);
        Invalidate(term, 1);
        WndUpdateWindow(term);
        WndSetRedraw(term, 0);
        // Showing the dialog makes the child visible. UpdateWindow clears the pending
        // invalidation, and SetRedraw(0) sets the no-redraw state.
        Assert.Equal((1, false, true), (WndIsVisible(edit), Own(term).Invalid, Own(term).NoRedraw));
        // GetWindow with 2 returns the next sibling, which is control 1304.
        Assert.True(WndGetParent(edit) == term && WndGetWindow(edit, 2) == W(term, 1304) && WndGetDescendantWindow(term, 1207, 0) == W(term, 1207));
        GotoDlgCtrl((CDialog*) term, edit);
        // Focus moves to the edit control. KillTimer returns 0 because no timer was set. The
        // system menu has 7 items, and the clipboard opens.
        Assert.Equal((edit->hWnd, 0, 7, 1), (FocusWindow, WndKillTimer(edit, 1), MenuGetMenuItemCount(WndGetSystemMenu(term, 0)), WndOpenClipboard(term)));
        WndCloseWindow(term);
        // Closing the dialog minimizes it rather than destroying it, so the 0x20000000 style bit
        // is set.
        Assert.Equal(0x20000000, Own(term).Style & 0x20000000);

        CDlgAnalyzer* page = (CDlgAnalyzer*) CreateDlgAnalyzer();
        CTabCtrl* tab = SheetGetTabControl(Sheet(SheetAinternConstruct(New<CPropertySheet>(224)), page));
        // There is one tab row. Item 1 has no rectangle because there is only one page, while item
        // 0 fills (0, 0, 80, 20).
        Assert.Equal((1, 0, 1, (0, 0, 80, 20)), (TabGetRowCount(tab), TabGetItemRect(tab, 1, r), TabGetItemRect(tab, 0, r), R(r)));
        CScrollBar* bar = (CScrollBar*) W(page, 1022);
        ScrollBarSetRange(bar, 1, 30, 0);
        ScrollBarSetPos(bar, 40, 1);
        ScrollBarEnableArrows(bar, 2);
        // A position of 40 is clamped to the 1..30 range, and the arrow flag 2 is recorded on the
        // control.
        Assert.Equal((30, 2), (ScrollBarGetPos(bar), Control(page, 1022).Arrows));
        CButton* radio = (CButton*) W(page, 1058);
        ButtonSetCheck(radio, 1);
        int* msg = New<int>(28);
        (msg[0], msg[1]) = (((CWnd*) radio)->hWnd, 240);
        // The message is laid out as hwnd then message number 240. Dispatching it and sending it
        // directly both return the checked state, 1.
        Assert.Equal((1, 1, 1), (ButtonGetCheck(radio), DispatchMessage((tagMSG*) msg), SendMessage((HWND__*) msg[0], 240, 0, 0)));
    }

    [Fact]
    public void J25_MainWindowMenu()
    {
        TheAppInitInstance(out _);
        CMenu* line = MenuFromHandle(GetMenu(AfxGetMainWnd()->hWnd)); // the main frame's, from its resource
        CMenu* extras = MenuFromHandle(GetSubMenu((HMENU__*) Int(line, 4), 1));
        // The line has 3 popups. The second popup's ids show two separators, and the item at
        // position 1 (by position, 0x400) has the separator bit 0x800.
        Assert.Equal((3, "32800,0,32824,0,32826", 0x800u), (MenuGetMenuItemCount(line), Ids(extras), MenuGetMenuState(extras, 1, 0x400) & 0x800));
        MenuModifyMenu(extras, 32824, 0, 32824, S("Compare"));
        sbyte* text = New<sbyte>(20);
        // GetMenuString by command searches the popups under the line and returns the 7 characters
        // of "Compare".
        Assert.Equal((7, "Compare"), (MenuGetMenuString(line, 32824, text, 20, 0), new string(text))); // in its popup
        RecalAppRemoveMenuItem32800(App, line);
        RecalAppRemoveMenuItem32824(App, line); // with the separator above
        Assert.Equal("0,32826", Ids(extras));
        // Removing by position succeeds twice, for the separator and 32826, then fails on the
        // empty popup.
        Assert.Equal((1, 1, 0), (MenuRemoveMenu(extras, 0, 0x400), MenuRemoveMenu(extras, 0, 0x400), MenuRemoveMenu(extras, 0, 0x400))); // nothing left
    }

    [Fact]
    public void J26_ApplicationDocumentAndView()
    {
        CRecalView* view = TheAppInitInstance(out CRecalDoc* doc);
        // The view's document is doc, and the active frame is the window that owns the view.
        Assert.True(RecalViewGetDocument(view) == doc && (nint) RecalAppGetActiveFrame(App) == (nint) WndFromHandle(GetParent(((CWnd*) view)->hWnd)));
        RecalDocSetReportNumber(doc, 7);
        // The report number is stored at offset 296 of the document, and an unnamed document is
        // titled "Untitled".
        Assert.Equal((7, 7, "Untitled"), (RecalDocGetReportNumber(doc), Int(doc, 296), CStringGet(DocGetTitle((CDocument*) doc))));
        NRV_DATA* data = New<NRV_DATA>(2672), got;
        Int(doc, 236) = (int) data;
        // The overload with an out pointer returns the NRV_DATA block stored at offset 236 along
        // with the document.
        Assert.True(RecalViewGetDocument(view, &got) == doc && got == data);

        CChildFrame* first = ChildFrameCreate(), second = ChildFrameCreate();
        MdiChildWndMDIActivate((CMDIChildWnd*) first);
        Assert.True(RecalAppGetActiveFrame(App) == (CFrameWnd*) first);
        MDIFrameWndMDIActivate((CMDIFrameWnd*) AfxGetMainWnd(), (CWnd*) second);
        // Activating from the child or from the MDI frame both update the active frame App
        // reports.
        Assert.True(RecalAppGetActiveFrame(App) == (CFrameWnd*) second);
        int* cs = New<int>(48);
        // PreCreateWindow succeeds and sets the 0x40000000 child bit in the style, which is the
        // ninth int of the CREATESTRUCT.
        Assert.Equal((1, 0x40000000), (ChildFramePreCreateWindow(first, (tagCREATESTRUCTA*) cs), cs[8] & 0x40000000));
        int h = ((CWnd*) first)->hWnd;
        MdiChildWndDestruct((CMDIChildWnd*) first);
        // Destroying the child frame removes its handle, so the lookup finds nothing.
        Assert.Null(Wnd(h));

        CAboutDlg* about = AboutDlgConstruct(New<CAboutDlg>(168));
        // The modal About box returns 2 when it closes.
        Assert.Equal(2, DialogDoModal((CDialog*) about));
        AboutDlgDestruct(about);

        Assert.False(RecalAppStringsAreSet(App)); // file names not set
        foreach (int offset in new[] { 224, 228, 232 })
            CStringSet((ATL.CStringT*) ((byte*) App + offset), "recal.dat");
        sks(App);
        // Once the three names at 224, 228 and 232 are set, the check passes, and after sks the
        // int at 524 is 0.
        Assert.Equal((true, 0), (RecalAppStringsAreSet(App), Int(App, 524)));
    }

    [Fact]
    public void J29_TerminalDialog()
    {
        CDlgTerm* dlg = Open(TermConstruct(New<CDlgTerm>(188), null), TermIDD);
        Control(dlg, 1188).Items.AddRange(new[] { "GPIB0::13", "GPIB0::14" });
        (Control(dlg, 1188).Text, Control(dlg, 1210).Text, Control(dlg, 1208).Text) = ("GPIB0::14", "*IDN?", "SN 100");
        TermUpdate(dlg);
        // TermUpdate copies the combo, command and serial texts into the fields at 168, 172 and
        // 184.
        Assert.Equal(("GPIB0::14", "*IDN?", "SN 100"), (Text(dlg, 168), Text(dlg, 172), Text(dlg, 184)));
        CStringSet((ATL.CStringT*) ((byte*) dlg + 168), "GPIB0::13");
        WndUpdateData((CWnd*) dlg, 0);
        // UpdateData(0) pushes the field to the combo, which selects the list entry matching
        // "GPIB0::13".
        Assert.Equal(0, Control(dlg, 1188).CurSel); // picked from the list
        Control(dlg, 1304).Text = new string('9', 21);
        // Twenty-one digits exceed the field's maximum of 20. Validation fails, and the message
        // names the limit.
        Assert.Equal(0, WndUpdateData((CWnd*) dlg, 1));
        Assert.Contains("20", LastDdvMessage);
    }

    [Fact]
    public void J44_TestGeneratorPage()
    {
        CDlgTestGenNrp* page = (CDlgTestGenNrp*) TestGenNrpCreateObject();
        Sheet(SheetTinternConstruct(New<CPropertySheet>(224)), page);
        // Creating the sheet activates the page, which sets the int at 500 and invalidates the
        // page.
        Assert.True(Int(page, 500) == 1 && Own(page).Invalid);
        (Control(page, 1387).Text, Control(page, 1389).Check, Control(page, 1390).Check) = ("10", 0, 1);
        Control(page, 1130).Text = new string('x', 1001); // over 1000
        SetTimer(Own(page).Handle, 1, 500, 0);
        // Text over 1000 characters makes leaving fail. Even so, the flag at 500 is cleared and
        // the page's timer is killed.
        Assert.Equal((0, 0, 0), (TestGenNrpOnKillActive(page), Int(page, 500), Own(page).Timers.Count));
        Control(page, 1130).Text = "SYST:ERR?";
        // With valid text, leaving succeeds and the page saves "10" at 192, the check state at 220
        // and the command at 232.
        Assert.Equal((1, "10", 1, "SYST:ERR?"), (TestGenNrpOnKillActive(page), Text(page, 192), Int(page, 220), Text(page, 232)));
    }

    [Fact]
    public void J48_TransferPagesAndChannels()
    {
        CTransferRead1Chn* read = TransferRead1ChnConstruct(New<CTransferRead1Chn>(16));
        CDlgTRD1* trd = (CDlgTRD1*) Int(read, 8);
        // Create returns 1, sets the int at 184 of its dialog and the int at 12 of the channel,
        // and shows the dialog.
        Assert.Equal((1, 1, 1, 1), (TransferRead1ChnCreate(read, (powermeter_channel_t) 1), Int(trd, 184), Int(read, 12), WndIsVisible((CWnd*) trd)));
        Control(trd, 1123).Check = 1;
        WndUpdateData((CWnd*) trd, 1);
        // The checked box 1123 is read into the field at 168.
        Assert.Equal(1, Int(trd, 168));
        CTransferWrite1Chn* write = TransferWrite1ChnConstruct(New<CTransferWrite1Chn>(24));
        // The write channel records 1 at offset 20, and its dialog at offset 16 has 0 at 188.
        Assert.Equal((1, 1, 0), (TransferWrite1ChnCreate(write, 0), Int(write, 20), Int((void*) Int(write, 16), 188)));
        Assert.Equal((1, 1), (TRD1Create(TRD1Construct(New<CDlgTRD1>(368), null), 0), TWR1Create(TWR1Construct(New<CDlgTWR1>(192), null), 0)));

        CDlgTransferRead* rp = TransferReadConstruct(New<CDlgTransferRead>(376));
        CDlgTransferWrite* wp = TransferWriteConstruct(New<CDlgTransferWrite>(320));
        Sheet(SheetRDinternConstruct(New<CPropertySheet>(224)), rp, wp);
        // The running guard restores the write page.
        int* run = New<int>(20);
        (run[0], run[1], run[2], run[3]) = ((int) wp, 1267, 1266, 0);
        Int(App, 608) = 1;
        TRunningRestore((CDlgTRunning*) run);
        // Restore leaves control 1266 disabled in this case, clears the running flag at App offset
        // 608, and focuses control 1267.
        Assert.Equal((false, 0, Control(wp, 1267).Handle), (Enabled(wp, 1266), Int(App, 608), FocusWindow));
        TRunningSetHideStatus((CDlgTRunning*) run);
        run[1] = 0; // no focus
        TRunningRestore((CDlgTRunning*) run);
        // After SetHideStatus, restoring hides control 1184: its visible bit 0x10000000 is clear.
        // With no focus id, focus stays on 1267.
        Assert.Equal((0, Control(wp, 1267).Handle), (Control(wp, 1184).Style & 0x10000000, FocusWindow));

        TransferReadOnChannelB(rp);
        TransferWriteOnChannelB(wp);
        // Selecting channel B starts one timer on each page. Leaving each page returns 1 and kills
        // that timer.
        Assert.Equal((1, 1, 1, 1, 0, 0), (Own(rp).Timers.Count, Own(wp).Timers.Count, TransferReadOnKillActive(rp), TransferWriteOnKillActive(wp), Own(rp).Timers.Count, Own(wp).Timers.Count));
        TransferWriteMoveControls(wp, new CSize { cx = 5, cy = 7 });
        // Control 1044 moves right by 5 and control 1039 moves down by 7.
        Assert.Equal((5, 7), (Control(wp, 1044).Left, Control(wp, 1039).Top));
    }

    [Fact]
    public void J49_PropertySheets()
    {
        // Each sheet is made in the style its own PreCreateWindow gives, and is active until it goes.
        CWnd* main = (CWnd*) Int(App, 32);
        foreach (nint sheet in new[] { (nint) SheetAinternConstruct(New<CPropertySheet>(224)), (nint) SheetDinternConstruct(New<CPropertySheet>(224)),
            (nint) SheetSinternConstruct(New<CSheetSintern>(236)), (nint) SheetTinternConstruct(New<CPropertySheet>(224)) })
        {
            Assert.Equal(1, SheetCreate((CPropertySheet*) sheet, main));
            // Each sheet has style bit 0x20000 and becomes the active window.
            Assert.Equal((0x20000, sheet), (Own((void*) sheet).Style & 0x20000, (nint) WndGetActiveWindow()));
            WndDestroyWindow((CWnd*) sheet);
            // Destroying each sheet hands activation back to the main window before the next sheet
            // is made.
            Assert.True(WndGetActiveWindow() == main);
        }

        CDlgCalculationLevelFreq* calc = CalcLevelFreqConstruct(New<CDlgCalculationLevelFreq>(216));
        CDlgMeasureLevel* level = MeasureLevelConstruct(New<CDlgMeasureLevel>(1480));
        CPropertyPage* service = (CPropertyPage*) NrpSensorService_CreateObject();
        CPropertySheet* mintern = Sheet(SheetMinternConstruct(New<CSheetMintern>(236)), calc, level, service);
        // A tab click; the page may refuse to be left while the sheet is busy.
        Assert.Equal((true, 1), (Own(level) != null, SheetSetActivePage(mintern, 2)));
        Int(mintern, 232) = 1;
        // With the busy flag at 232 set, the active page refuses to be left. The switch returns 0
        // and the service page stays active.
        Assert.Equal((0, (nint) service), (SheetSetActivePage(mintern, 1), (nint) SheetGetActivePage(mintern)));
        Int(mintern, 232) = 0;
        // With the flag cleared, the same switch succeeds.
        Assert.Equal((1, (nint) level), (SheetSetActivePage(mintern, 1), (nint) SheetGetActivePage(mintern)));
        CSheetCTool* tool = New<CSheetCTool>(96);
        SheetCToolUpdateButton(tool, (CPropertyPage*) calc);
        // With no option checked, button 1087 is disabled.
        Assert.False(Enabled(calc, 1087)); // none checked
        Control(calc, 1068).Check = 1;
        SheetCToolUpdateButton(tool, (CPropertyPage*) calc);
        // With one option checked, the button is enabled and focused.
        Assert.Equal((true, Control(calc, 1087).Handle), (Enabled(calc, 1087), FocusWindow));
        CDlgAnalyzer* other = (CDlgAnalyzer*) CreateDlgAnalyzer();
        SheetCToolUpdateButton(tool, (CPropertyPage*) Open(other, DlgAnalyzerIDD)); // another class: no button
        // A page of another class is left alone, so focus stays on the dialog that was just
        // opened.
        Assert.Equal(((CWnd*) other)->hWnd, FocusWindow);
        CStringSet((ATL.CStringT*) ((byte*) tool + 80), "AB");
        (Int(tool, 84), Int(tool, 92)) = (3, 4);
        SheetCToolReset(tool, (CPropertyPage*) calc);
        // Reset empties the text at 80, zeroes the ints at 84 and 92, and sets the int at 88 to
        // −1.
        Assert.Equal(("", 0, -1, 0), (Text(tool, 80), Int(tool, 84), Int(tool, 88), Int(tool, 92)));
    }

    [Fact]
    public void J50_PowerMeterState()
    {
        CNrvdState* state = New<CNrvdState>(76);
        Assert.Equal((1, 0, 1), (NrvdStateCheckError(state, 2), NrvdStateCheckError(state, 3), rdi(state, AfxGetMainWnd()))); // errors from 3 on fail
        Int(state, 56) = 4; // a fault
        // A fault code at offset 56 makes both checks fail, even for error 0.
        Assert.Equal((0, 0), (NrvdStateCheckError(state, 0), rdi(state, AfxGetMainWnd())));
    }

    [Fact]
    public void MenuTrimmersTakeOnlyASeparatorAlongAndSjdWaitsForFlag428()
    {
        CMenu* file = Menu((32818, "Import"), (0, null), (57601, "Open"));
        CMenu* extras = Menu((32826, "Calibrate"), (32801, "Options"), (32824, "Compare"));
        CMenu* line = Line(file, extras, Menu((57664, "About")));
        // The item above 32824 is not a separator, so only 32824 is removed.
        RecalAppRemoveMenuItem32824(App, line); // a non-separator above stays
        // 32826 is the first item, so there is no separator to take with it.
        RecalAppRemoveMenuItem32826(App, line); // first item: nothing above
        Assert.Equal("32801", Ids(extras));
        Int(App, 428) = 1;
        RecalAppRemoveMenuItem32818(App, line);
        // While App's flag at 428 is set, 32818 is kept.
        Assert.Equal("32818,0,57601", Ids(file));
        Int(App, 428) = 0;
        RecalAppRemoveMenuItem32818(App, line); // its separator stays
        // With the flag clear, 32818 goes but the separator below it stays.
        Assert.Equal("0,57601", Ids(file));
    }

    [Fact]
    public void EscapeStopsOnlyARunningMeasurePage()
    {
        CDlgMeasureFreq* freq = MeasureFreqConstruct(New<CDlgMeasureFreq>(4088));
        CDlgMeasureLevel* level = MeasureLevelConstruct(New<CDlgMeasureLevel>(1480));
        CSheetMintern* sheet = (CSheetMintern*) Sheet(SheetMinternConstruct(New<CSheetMintern>(236)), freq, level);
        int* key = New<int>(28);
        (key[1], key[2]) = (0x100, 0x0D);
        SetTimer(Own(freq).Handle, 1, 100, 0);
        Int(freq, 248) = 1;
        // Keys other than Escape take the default path, so the running flag and the timer survive.
        SheetMinternPreTranslateMessage(sheet, (tagMSG*) key); // not Escape: the default
        Assert.Equal((1, 1), (Int(freq, 248), Own(freq).Timers.Count));
        key[2] = 0x1B;
        // Escape stops the running page: it returns 0, clears the flag at 248 and kills the timer.
        Assert.Equal(0, SheetMinternPreTranslateMessage(sheet, (tagMSG*) key));
        Assert.Equal((0, 0), (Int(freq, 248), Own(freq).Timers.Count));
        SheetOf((CPropertySheet*) sheet).Active = 1;
        Int(level, 248) = 1;
        SheetMinternPreTranslateMessage(sheet, (tagMSG*) key);
        // With the level page made active, Escape stops that page instead.
        Assert.Equal(0, Int(level, 248));
    }
}
