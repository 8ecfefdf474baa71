/*
 * Wraps native window, GDI and sync-object handles for a set of dialogs and property pages, and
 * implements their data exchange, initialization and measurement-setting handlers. Many helpers
 * read the native window handle stored at byte offset 32 of a window object and pass it, with a
 * raw message number or arguments, to a Win32 call such as SendMessageA, ShowWindow or the scroll
 * bar functions. Each dialog's DoDataExchange binds fields at fixed offsets to control IDs through
 * DDX_/DDV_ calls, which UpdateData drives in either direction. The measurement helpers send each
 * setting to a device-under-test channel and then to a reference channel, whose state object is
 * chosen by a selector field, and report success only when both calls succeed. The rest fills
 * small value structs (rect, point, size, complex) and registers exit-time callbacks with
 * _atexit_m.
 */
using ATL;
using std;
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1 {
    /// <summary>
    /// Applies one show command to twenty fixed dialog controls, so the whole group is hidden or
    /// shown together; sMode is cast to int and passed on unchanged.
    /// </summary>
    internal static void SetAnalyzerControlsMode(CDlgAnalyzer* dlg, uint sMode) {
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1376), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1090), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1030), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1092), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1115), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1031), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1091), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1423), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1479), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1421), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1422), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1179), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1316), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1317), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1318), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1057), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1059), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1427), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1129), (int)sMode);
        WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1130), (int)sMode);
        return;
    }

    internal static void TextEntryDestroy(TextEntry* entry) {
        return;
    }

    /// <summary>
    /// Writes the text pointer, cast to int, into the first four bytes of the entry, so the entry
    /// holds the caller's pointer and no copy of the characters; the text must stay valid while the
    /// entry is used.
    /// </summary>
    internal static TextEntry* TextEntryInit(TextEntry* entry, sbyte* txt) {
        *(int*)entry = (int)txt;
        return entry;
    }

    internal static void RegisterStaticCleanup1() {
        // Hands StaticCleanup1 to _atexit_m so it runs at module shutdown; every
        // RegisterStaticCleanupN below pairs with the StaticCleanupN of the same number in the
        // same way.
        _atexit_m((delegate*<void>)(&StaticCleanup1));
        return;
    }

    internal static void RegisterStaticCleanup2() {
        _atexit_m((delegate*<void>)(&StaticCleanup2));
        return;
    }

    internal static void StaticCleanup2() {
        return;
    }

    internal static void StaticCleanup1() {
        return;
    }

    internal static void RecordDestroy(qr* record) {
        return;
    }

    internal static void RegisterStaticCleanup3() {
        _atexit_m((delegate*<void>)(&StaticCleanup3));
        return;
    }

    internal static void StaticCleanup3() {
        return;
    }

    internal static void RegisterStaticCleanup4() {
        _atexit_m((delegate*<void>)(&StaticCleanup4));
        return;
    }

    internal static void StaticCleanup4() {
        return;
    }

    internal static CFile* ArchiveGetFile(CArchive* archive) {
        // The archive's file pointer is read from byte offset 36 with no check, so archive must be
        // non-null.
        return *(CFile**)((nint)archive + 36);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StringEquals(CStringT* str1, sbyte* psz2) {
        // Only a zero result from CStringCompare counts as equal; both negative and positive
        // ordering results become false.
        return CStringCompare(str1, psz2) == 0;
    }

    internal static void WndGetClientRect(CWnd* wnd, tagRECT* lpRect) {
        // lpRect receives client coordinates of the window whose handle sits at offset 32.
        GetClientRect(*(int*)((nint)wnd + 32), lpRect);
        return;
    }

    internal static void WndOnTimer(CWnd* wnd, uint nIDEvent) {
        // nIDEvent is not looked at; every timer event goes to default handling.
        WndDefault(wnd);
        return;
    }

    internal static int WndIsVisible(CWnd* wnd) {
        return IsWindowVisible(*(int*)((nint)wnd + 32));
    }

    internal static void ScrollBarSetRange(CScrollBar* scrollBar, int nMinPos, int nMaxPos, int bRedraw) {
        // All four scroll bar wrappers (range, arrows, position set and get) pass the same bar
        // selector 2, so they act on the same bar of the handle at offset 32.
        SetScrollRange(*(int*)((nint)scrollBar + 32), 2, nMinPos, nMaxPos, bRedraw);
        return;
    }

    internal static int ComboAddString(CComboBox* combo, sbyte* lpszString) {
        // The string pointer travels in lParam cast to int; the return value is whatever
        // SendMessageA returns for message 323.
        return SendMessageA(*(int*)((nint)combo + 32), 323, 0, (int)lpszString);
    }

    internal static int ComboGetCount(CComboBox* combo) {
        return SendMessageA(*(int*)((nint)combo + 32), 326, 0, 0);
    }

    internal static int ComboFindStringExact(CComboBox* combo, int nIndexStart, sbyte* lpszFind) {
        // nIndexStart is passed as an unsigned wParam, so a negative start such as -1 keeps its
        // bit pattern and arrives as the largest unsigned value.
        return SendMessageA(*(int*)((nint)combo + 32), 344, (uint)nIndexStart, (int)lpszFind);
    }

    internal static int ComboGetCurSel(CComboBox* combo) {
        return SendMessageA(*(int*)((nint)combo + 32), 327, 0, 0);
    }

    internal static CTime* TimeInit(CTime* time) {
        *(long*)time = 0;
        return time;
    }

    internal static int DispatchMessage(tagMSG* lpMsg) {
        return DispatchMessageA(lpMsg);
    }

    internal static int ScrollBarEnableArrows(CScrollBar* scrollBar, uint nArrowFlags) {
        return EnableScrollBar(*(int*)((nint)scrollBar + 32), 2, nArrowFlags);
    }

    internal static int ScrollBarSetPos(CScrollBar* scrollBar, int nPos, int bRedraw) {
        return SetScrollPos(*(int*)((nint)scrollBar + 32), 2, nPos, bRedraw);
    }

    internal static int ScrollBarGetPos(CScrollBar* scrollBar) {
        return GetScrollPos(*(int*)((nint)scrollBar + 32), 2);
    }

    internal static void ButtonSetCheck(CButton* button, int nCheck) {
        // The check state goes to the button in wParam; the SendMessageA result is dropped.
        SendMessageA(*(int*)((nint)button + 32), 241, (uint)nCheck, 0);
        return;
    }

    internal static int WndKillTimer(CWnd* wnd, uint nIDEvent) {
        return KillTimer(*(int*)((nint)wnd + 32), nIDEvent);
    }

    internal static void WndUpdateWindow(CWnd* wnd) {
        UpdateWindow(*(int*)((nint)wnd + 32));
        return;
    }

    internal static CWnd* WndGetParent(CWnd* wnd) {
        // The parent handle is mapped back to a window object through WndFromHandle, so the
        // pointer returned comes from that mapping.
        return WndFromHandle(GetParent(*(int*)((nint)wnd + 32)));
    }

    /// <summary>
    /// Each DDV_MaxChars follows the DDX call for the same field, as MFC needs for the limit to
    /// apply to that control. Check box 1187 maps to the int at 168; five string fields four bytes
    /// apart (172 to 192) map to controls with limits 40, 20, 10, 20, 20 and 31 characters.
    /// </summary>
    internal static void AttDoDataExchange(CDlgAtt* dlg, CDataExchange* pDX) {
        DDX_Check(pDX, 1187, (int*)((nint)dlg + 168));
        CDlgAtt* editText5;
        CDlgAtt* editText4;
        CDlgAtt* editText3;
        CDlgAtt* editText2;
        CDlgAtt* editText1;
        CDlgAtt* comboText;
        comboText = (CDlgAtt*)((nint)dlg + 172);
        DDX_CBString(pDX, 1188, (CStringT*)comboText);
        DDV_MaxChars(pDX, (CStringT*)comboText, 40);
        editText1 = (CDlgAtt*)((nint)dlg + 176);
        DDX_Text(pDX, 1207, (CStringT*)editText1);
        DDV_MaxChars(pDX, (CStringT*)editText1, 20);
        editText2 = (CDlgAtt*)((nint)dlg + 180);
        DDX_Text(pDX, 1211, (CStringT*)editText2);
        DDV_MaxChars(pDX, (CStringT*)editText2, 10);
        editText3 = (CDlgAtt*)((nint)dlg + 184);
        DDX_Text(pDX, 1208, (CStringT*)editText3);
        DDV_MaxChars(pDX, (CStringT*)editText3, 20);
        editText4 = (CDlgAtt*)((nint)dlg + 188);
        DDX_Text(pDX, 1304, (CStringT*)editText4);
        DDV_MaxChars(pDX, (CStringT*)editText4, 20);
        editText5 = (CDlgAtt*)((nint)dlg + 192);
        DDX_Text(pDX, 1210, (CStringT*)editText5);
        DDV_MaxChars(pDX, (CStringT*)editText5, 31);
        return;
    }

    internal static AFX_MSGMAP* AttGetMessageMap(CDlgAtt* dlg) {
        return AttGetThisMessageMap();
    }

    internal static void AttUpdate(CDlgAtt* dlg) {
        // UpdateData with 1 copies control contents into the fields first, so both update helpers
        // run on the refreshed values; its return is not checked, so they run even when validation
        // reports a failure.
        WndUpdateData((CWnd*)dlg, 1);
        AttUpdateFirst(dlg);
        AttUpdateSecond(dlg);
        return;
    }

    internal static int ComboSelectString(CComboBox* combo, int nStartAfter, sbyte* lpszString) {
        return SendMessageA(*(int*)((nint)combo + 32), 333, (uint)nStartAfter, (int)lpszString);
    }

    internal static int ComboDeleteString(CComboBox* combo, uint nIndex) {
        return SendMessageA(*(int*)((nint)combo + 32), 324, nIndex, 0);
    }

    internal static int WndDlgDirListComboBox(CWnd* wnd, sbyte* lpPathSpec, int nIDComboBox, int nIDStaticPath, uint nFileType) {
        return DlgDirListComboBoxA(*(int*)((nint)wnd + 32), lpPathSpec, nIDComboBox, nIDStaticPath, nFileType);
    }

    internal static double pow(double _Xx, int _Yx) {
        // Exponent 2 is done as a multiplication; any other exponent goes to Math.Pow. Example:
        // pow(3.0, 2) gives 3*3 = 9.0, while pow(2.0, 3) calls Math.Pow(2.0, 3.0) = 8.0.
        return _Yx == 2 ? _Xx * _Xx : System.Math.Pow(_Xx, _Yx);
    }

    internal static void AvgFactorDoDataExchange(CDlgAvgFactor* dlg, CDataExchange* pDX) {
        // Attaches control 1128 to the window object embedded at offset 168, so that member then
        // refers to the live control.
        DDX_Control(pDX, 1128, (CWnd*)((nint)dlg + 168));
        return;
    }

    internal static CRuntimeClass* CalcLevelFreqBaseClass() {
        return PropertyPageGetThisClass();
    }

    internal static void CalcLevelFreqDoDataExchange(CDlgCalculationLevelFreq* page, CDataExchange* pDX) {
        // DDX_Radio stores the zero-based index of the checked button in the group starting at
        // 1073, or -1 when none is checked.
        DDX_Radio(pDX, 1073, (int*)((nint)page + 204));
        return;
    }

    internal static AFX_MSGMAP* CalcLevelFreqGetMessageMap(CDlgCalculationLevelFreq* page) {
        return CalcLevelFreqGetThisMessageMap();
    }

    internal static int CalcLevelFreqOnSetActive(CDlgCalculationLevelFreq* page) {
        // When the base OnSetActive returns 0, the page returns 0 at once and the timer and fields
        // below are not touched.
        if (PropertyPageOnSetActive((CPropertyPage*)page) == 0) return 0;
        KillTimer(*(int*)((nint)page + 32), 1);
        CWnd* parent = WndFromHandle(GetParent(*(int*)((nint)page + 32)));
        *(int*)((nint)page + 200) = (int)parent;
        *(int*)((nint)page + 204) = *(int*)((nint)parent + 224);
        *(int*)((nint)page + 192) = *(int*)((nint)parent + 228);
        RecalAppSetFlag(*(int*)((nint)AfxGetModuleState() + 4), true);
        *(int*)((nint)page + 196) = 1;
        // Timer 1 was killed above and is started again here with a 2000 ms interval; fields 208
        // and 212 are then set to 1 and 0.
        SetTimer(*(int*)((nint)page + 32), 1, 2000, 0);
        *(int*)((nint)page + 208) = 1;
        *(int*)((nint)page + 212) = 0;
        return 1;
    }

    internal static HBRUSH__* CalcLevelFreqOnCtlColor(CDlgCalculationLevelFreq* page, CDC* pDC, CWnd* pWnd, uint nCtlColor) {
        return PropertyPageOnCtlColor((CPropertyPage*)page, pDC, pWnd, nCtlColor);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StringEquals(CStringT* str1, sbyte ch2) {
        int equal;
        if (CStringGetLength((CSimpleStringT*)str1) == 1 && CStringGetAt((CSimpleStringT*)str1, 0) == ch2) equal = 1; else equal = 0;
        return equal != 0;
    }

    internal static void RegisterStaticCleanup5() {
        _atexit_m((delegate*<void>)(&StaticCleanup5));
        return;
    }

    internal static void RegisterStaticCleanup6() {
        _atexit_m((delegate*<void>)(&StaticCleanup6));
        return;
    }

    internal static void StaticCleanup6() {
        return;
    }

    internal static void StaticCleanup5() {
        return;
    }

    internal static void RegisterStaticCleanup7() {
        _atexit_m((delegate*<void>)(&StaticCleanup7));
        return;
    }

    internal static void StaticCleanup7() {
        return;
    }

    internal static void RegisterStaticCleanup8() {
        _atexit_m((delegate*<void>)(&StaticCleanup8));
        return;
    }

    internal static void StaticCleanup8() {
        return;
    }

    internal static int ButtonGetCheck(CButton* button) {
        return SendMessageA(*(int*)((nint)button + 32), 240, 0, 0);
    }

    internal static CStringT* DocGetTitle(CDocument* doc) {
        // Returns the address of the string embedded at offset 32, not a copy, so the caller sees
        // later changes to the document title.
        return (CStringT*)((nint)doc + 32);
    }

    internal static int ListBoxFindString(CListBox* list, int nStartAfter, sbyte* lpszItem) {
        // The two list box find wrappers differ only in message number (399 or 418); the start
        // index goes in wParam as unsigned.
        return SendMessageA(*(int*)((nint)list + 32), 399, (uint)nStartAfter, (int)lpszItem);
    }

    internal static int ListBoxFindStringExact(CListBox* list, int nIndexStart, sbyte* lpszFind) {
        return SendMessageA(*(int*)((nint)list + 32), 418, (uint)nIndexStart, (int)lpszFind);
    }

    internal static int ListBoxGetCurSel(CListBox* list) {
        return SendMessageA(*(int*)((nint)list + 32), 392, 0, 0);
    }

    internal static IAtlStringMgr* GetStringManager() {
        return AfxGetStringManager();
    }

    internal static void DbgDoDataExchange(CDlgDbg* dlg, CDataExchange* pDX) {
        CDlgDbg* text;
        // The text field at 168 is bound to control 1350 with a 1000-character limit.
        text = (CDlgDbg*)((nint)dlg + 168);
        DDX_Text(pDX, 1350, (CStringT*)text);
        DDV_MaxChars(pDX, (CStringT*)text, 1000);
        return;
    }

    internal static AFX_MSGMAP* DbgGetMessageMap(CDlgDbg* dlg) {
        return DbgGetThisMessageMap();
    }

    internal static void DbgRefresh(CDlgDbg* dlg) {
        // Only a nonzero byte flag at 172 allows the refresh; UpdateData with 0 pushes field
        // values into the controls, then the whole client area is invalidated (null rect) with
        // erase set.
        if (*(sbyte*)((nint)dlg + 172) != 0) {
            WndUpdateData((CWnd*)dlg, 0);
            InvalidateRect(*(int*)((nint)dlg + 32), null, 1);
        }

        return;
    }

    internal static CRuntimeClass* DDHelpBaseClass() {
        return DialogGetThisClass();
    }

    internal static void DDHelpDoDataExchange(CDlgDDHelp* dlg, CDataExchange* pDX) {
        return;
    }

    internal static AFX_MSGMAP* DDHelpGetMessageMap(CDlgDDHelp* dlg) {
        return DDHelpGetThisMessageMap();
    }

    internal static int DDHelpOnInitDialog(CDlgDDHelp* dlg) {
        // The base OnInitDialog result is ignored. Four solid brushes are created and attached to
        // GDI wrappers eight bytes apart at 176 to 200, and the strings at 168 and 172 become the
        // text of controls 1129 and 1458; the method returns 1 in all cases.
        DialogOnInitDialog((CDialog*)dlg);
        GdiObjectAttach((CGdiObject*)((nint)dlg + 176), CreateSolidBrush(16777215));
        GdiObjectAttach((CGdiObject*)((nint)dlg + 184), CreateSolidBrush(65280));
        GdiObjectAttach((CGdiObject*)((nint)dlg + 192), CreateSolidBrush(255));
        GdiObjectAttach((CGdiObject*)((nint)dlg + 200), CreateSolidBrush(16744576));
        WndSetWindowText(WndGetDlgItem((CWnd*)dlg, 1129), CStringGetString((CSimpleStringT*)((nint)dlg + 168)));
        WndSetWindowText(WndGetDlgItem((CWnd*)dlg, 1458), CStringGetString((CSimpleStringT*)((nint)dlg + 172)));
        return 1;
    }

    internal static void ExDayDoDataExchange(CDlgExDay* dlg, CDataExchange* pDX) {
        return;
    }

    internal static AFX_MSGMAP* ExDayGetMessageMap(CDlgExDay* dlg) {
        return ExDayGetThisMessageMap();
    }

    internal static int ExDayOnInitDialog(CDlgExDay* dlg) {
        DialogOnInitDialog((CDialog*)dlg);
        *(int*)((nint)dlg + 332) = 1;
        WndCenterWindow((CWnd*)dlg, 0);
        return 1;
    }

    internal static void ExDayToggle(CDlgExDay* dlg) {
        nint flagField;
        int value;
        flagField = (nint)dlg + 168;
        // Any nonzero value at 168 becomes 0 and 0 becomes 1; for example 5 turns into 0, not 4.
        if (*(int*)((nint)dlg + 168) == 0) value = 1; else value = 0;
        *(int*)flagField = value;
        *(int*)((nint)dlg + 332) = 1;
        // A null rect invalidates the whole client area with erase, so the toggled state is
        // painted on the next paint cycle.
        InvalidateRect(*(int*)((nint)dlg + 32), null, 1);
        return;
    }

    internal static int ListBoxGetCount(CListBox* list) {
        return SendMessageA(*(int*)((nint)list + 32), 395, 0, 0);
    }

    internal static int WndDlgDirList(CWnd* wnd, sbyte* lpPathSpec, int nIDListBox, int nIDStaticPath, uint nFileType) {
        return DlgDirListA(*(int*)((nint)wnd + 32), lpPathSpec, nIDListBox, nIDStaticPath, nFileType);
    }

    internal static void ListBoxResetContent(CListBox* list) {
        SendMessageA(*(int*)((nint)list + 32), 388, 0, 0);
        return;
    }

    internal static void HexConvertDoDataExchange(CDlgHexConvert* dlg, CDataExchange* pDX) {
        // The radio group starting at 1314 fills the int at 168 with the zero-based index of the
        // checked button, -1 when none.
        DDX_Radio(pDX, 1314, (int*)((nint)dlg + 168));
        return;
    }

    internal static AFX_MSGMAP* HexConvertGetMessageMap(CDlgHexConvert* dlg) {
        return HexConvertGetThisMessageMap();
    }

    internal static void HexConvertOnChange(CDlgHexConvert* dlg) {
        return;
    }

    internal static void InfoDoDataExchange(CDlgInfo* dlg, CDataExchange* pDX) {
        CDlgInfo* text;
        // Control 1129 is bound twice: as the window object at 168 and as the text at 296, limited
        // to 200 characters.
        DDX_Control(pDX, 1129, (CWnd*)((nint)dlg + 168));
        text = (CDlgInfo*)((nint)dlg + 296);
        DDX_Text(pDX, 1129, (CStringT*)text);
        DDV_MaxChars(pDX, (CStringT*)text, 200);
        return;
    }

    internal static void InfoSetFont(CDlgInfo* dlg, CFont* pFont) {
        DialogOnSetFont((CDialog*)dlg, pFont);
        return;
    }

    internal static void WndSetFont(CWnd* wnd, CFont* pFont, int bRedraw) {
        void* handle;
        // A null font sends handle 0; otherwise the handle stored at offset 4 of the font object
        // is sent in wParam with bRedraw in lParam.
        if (pFont == null) handle = null; else handle = *(void**)((nint)pFont + 4);
        SendMessageA(*(int*)((nint)wnd + 32), 48, (uint)handle, bRedraw);
        return;
    }

    internal static int FontCreateIndirect(CFont* font, tagLOGFONTA* lpLogFont) {
        int handle;
        // The new font handle is attached to the font object, and the attach call's result is what
        // the caller gets back.
        handle = (int)CreateFontIndirectA(lpLogFont);
        return GdiObjectAttach((CGdiObject*)font, (void*)handle);
    }

    internal static void LoadListHlpDoDataExchange(CDlgLoadListHlp* dlg, CDataExchange* pDX) {
        return;
    }

    internal static void LRptDoDataExchange(CDlgLRpt* dlg, CDataExchange* pDX) {
        CDlgLRpt* comboText;
        // The combo text at 168 is limited to 40 characters, and the radio group starting at 1240
        // is bound to the int at 172.
        comboText = (CDlgLRpt*)((nint)dlg + 168);
        DDX_CBString(pDX, 1270, (CStringT*)comboText);
        DDV_MaxChars(pDX, (CStringT*)comboText, 40);
        DDX_Radio(pDX, 1240, (int*)((nint)dlg + 172));
        return;
    }

    internal static AFX_MSGMAP* LRptGetMessageMap(CDlgLRpt* dlg) {
        return LRptGetThisMessageMap();
    }

    internal static int LRptOnInitDialog(CDlgLRpt* dlg) {
        DialogOnInitDialog((CDialog*)dlg);
        WndCenterWindow((CWnd*)dlg, 0);
        CComboBox* combo;
        combo = (CComboBox*)WndGetDlgItem((CWnd*)dlg, 1270);
        // The int at 176 selects the mode: when zero the combo is filled and used; otherwise the
        // combo and control 2 are hidden and the combo text field is left as it was.
        if (*(int*)((nint)dlg + 176) == 0) {
            LRptFillCombo(dlg);
            if (SendMessageA(*(int*)((nint)combo + 32), 326, 0, 0) == 0) {
                // With an empty combo, control 1 is disabled so nothing can be confirmed without a
                // selection.
                WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 1), 0);
            }
            // The current selection, if there is one, gives the stored combo text.
            int selection = SendMessageA(*(int*)((nint)combo + 32), 327, 0, 0);
            if (selection != -1) {
                ComboBoxGetLBText(combo, selection, (CStringT*)((nint)dlg + 168));
            }
        } else {
            WndShowWindow((CWnd*)combo, 0);
            WndShowWindow(WndGetDlgItem((CWnd*)dlg, 2), 0);
        }

        return 1;
    }

    internal static void LRptOnSelChange(CDlgLRpt* dlg) {
        int selection;
        CComboBox* combo;
        combo = (CComboBox*)WndGetDlgItem((CWnd*)dlg, 1270);
        selection = SendMessageA(*(int*)((nint)combo + 32), 327, 0, 0);
        // With no selection (-1) the field at 168 keeps its previous text.
        if (selection != -1) ComboBoxGetLBText(combo, selection, (CStringT*)((nint)dlg + 168));
        return;
    }

    internal static void ComboResetContent(CComboBox* combo) {
        SendMessageA(*(int*)((nint)combo + 32), 331, 0, 0);
        return;
    }

    internal static void* SyncObjectGetHandle(CSyncObject* syncObject) {
        // The sync object's native handle sits at offset 4; EventSet and EventReset read the same
        // slot of the event object.
        return *(void**)((nint)syncObject + 4);
    }

    internal static int EventSet(CEvent* evt) {
        return SetEvent(*(int*)((nint)evt + 4));
    }

    internal static int EventReset(CEvent* evt) {
        return ResetEvent(*(int*)((nint)evt + 4));
    }

    internal static SCALE_DEF* ScaleDefInit(SCALE_DEF* scale) {
        // Only the string at offset 32 is constructed; ScaleDefDestroy destructs that same string
        // and should be paired with this call.
        CStringConstruct((CStringT*)((nint)scale + 32));
        return scale;
    }

    internal static void ScaleDefDestroy(SCALE_DEF* scale) {
        CStringDestruct((CStringT*)((nint)scale + 32));
        return;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool MeasureBaseSetFrequency(CDlgMeasureBase* dlg, double freq) {
        CDlgMeasureBase* state;
        state = (CDlgMeasureBase*)((nint)dlg + 24);
        bool dutOk = NrvdStateSetFrequency((CNrvdState*)state, (powermeter_channel_t)(*(int*)((nint)dlg + 1224)), freq);
        bool refOk = false;
        int refSource = *(int*)((nint)dlg + 1232);
        if (refSource == 0) {
            refOk = NrvdStateSetFrequency((CNrvdState*)state, (powermeter_channel_t)(*(int*)((nint)dlg + 1236)), freq);
        } else if (refSource == 1) {
            refOk = NrvdStateSetFrequency((CNrvdState*)((nint)dlg + 100), (powermeter_channel_t)(*(int*)((nint)dlg + 1236)), freq);
        }

        int result;
        if (dutOk && refOk) result = 1; else result = 0;
        return result != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool MeasureBaseSetAperture(CDlgMeasureBase* dlg, double aperDut, int avgDut, double aperRef, int avgRef) {
        CDlgMeasureBase* state;
        state = (CDlgMeasureBase*)((nint)dlg + 24);
        bool dutOk = NrvdStateSetAperture((CNrvdState*)state, (powermeter_channel_t)(*(int*)((nint)dlg + 1224)), aperDut, avgDut);
        bool refOk = false;
        int refSource = *(int*)((nint)dlg + 1232);
        if (refSource == 0) {
            refOk = NrvdStateSetAperture((CNrvdState*)state, (powermeter_channel_t)(*(int*)((nint)dlg + 1236)), aperRef, avgRef);
        } else if (refSource == 1) {
            refOk = NrvdStateSetAperture((CNrvdState*)((nint)dlg + 100), (powermeter_channel_t)(*(int*)((nint)dlg + 1236)), aperRef, avgRef);
        }

        int result;
        if (dutOk && refOk) result = 1; else result = 0;
        return result != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool MeasureBaseSetFilter(CDlgMeasureBase* dlg, int filterNr) {
        CDlgMeasureBase* state;
        int result;
        int refSource;
        bool dutOk;
        bool refOk;
        state = (CDlgMeasureBase*)((nint)dlg + 24);
        dutOk = NrvdStateSetFilter((CNrvdState*)state, (powermeter_channel_t)(*(int*)((nint)dlg + 1224)), filterNr) != 0;
        refOk = false;
        refSource = *(int*)((nint)dlg + 1232);
        if (refSource == 0) {
            refOk = NrvdStateSetFilter((CNrvdState*)state, (powermeter_channel_t)(*(int*)((nint)dlg + 1236)), filterNr) != 0;
        } else if (refSource == 1) {
            refOk = NrvdStateSetFilter((CNrvdState*)((nint)dlg + 100), (powermeter_channel_t)(*(int*)((nint)dlg + 1236)), filterNr) != 0;
        }

        if (dutOk && refOk) result = 1; else result = 0;
        return result != 0;
    }

    internal static void MeasureBaseSetChannelValue(CDlgMeasureBase* dlg, powermeter_channel_t chn, double x_) {
        double minimum;
        // The lower bound is 1.005 unless the object pointer at 1084 is of the measure-level
        // class, which lowers it to 0.5; for example, 0.8 is stored only in the level case.
        minimum = 1.005;
        if (ObjectIsKindOf(*(int*)((nint)dlg + 1084), MeasureLevelGetThisClass()) != 0) {
            minimum = 0.5;
        }

        // Values outside the range (minimum to 100, both inclusive) are dropped with no change and
        // no error. Each channel has a 40-byte slot starting at 1016, so channel 1 writes at 1056.
        if (x_ >= minimum && x_ <= 100) {
            *(double*)((nint)dlg + (int)chn * 40 + 1016) = x_;
        }

        return;
    }

    internal static void RegisterStaticCleanup9() {
        _atexit_m((delegate*<void>)(&StaticCleanup9));
        return;
    }

    internal static void RegisterStaticCleanup10() {
        _atexit_m((delegate*<void>)(&StaticCleanup10));
        return;
    }

    internal static void StaticCleanup10() {
        return;
    }

    internal static void StaticCleanup9() {
        return;
    }

    internal static void RegisterStaticCleanup11() {
        _atexit_m((delegate*<void>)(&StaticCleanup11));
        return;
    }

    internal static void StaticCleanup11() {
        return;
    }

    internal static void RegisterStaticCleanup12() {
        _atexit_m((delegate*<void>)(&StaticCleanup12));
        return;
    }

    internal static void StaticCleanup12() {
        return;
    }

    internal static int ListBoxSetCurSel(CListBox* list, int nSelect) {
        // The list and combo wrappers that follow pass their index in wParam as unsigned and any
        // string or array pointer in lParam cast to int.
        return SendMessageA(*(int*)((nint)list + 32), 390, (uint)nSelect, 0);
    }

    internal static int ListBoxAddString(CListBox* list, sbyte* lpszItem) {
        return SendMessageA(*(int*)((nint)list + 32), 384, 0, (int)lpszItem);
    }

    internal static int ListBoxInsertString(CListBox* list, int nIndex, sbyte* lpszItem) {
        return SendMessageA(*(int*)((nint)list + 32), 385, (uint)nIndex, (int)lpszItem);
    }

    internal static int ListBoxDeleteString(CListBox* list, uint nIndex) {
        return SendMessageA(*(int*)((nint)list + 32), 386, nIndex, 0);
    }

    internal static int ListBoxSetTabStops(CListBox* list, int nTabStops, int* rgTabStops) {
        return SendMessageA(*(int*)((nint)list + 32), 402, (uint)nTabStops, (int)rgTabStops);
    }

    internal static int ComboInsertString(CComboBox* combo, int nIndex, sbyte* lpszString) {
        return SendMessageA(*(int*)((nint)combo + 32), 330, (uint)nIndex, (int)lpszString);
    }

    internal static int RectIsEmpty(CRect* rect) {
        return IsRectEmpty((tagRECT*)rect);
    }

    internal static CPoint* PointInit(CPoint* point, int initX, int initY) {
        *(int*)point = initX;
        *(int*)((nint)point + 4) = initY;
        return point;
    }

    internal static int TabGetRowCount(CTabCtrl* tab) {
        return SendMessageA(*(int*)((nint)tab + 32), 4908, 0, 0);
    }

    internal static int TabGetItemRect(CTabCtrl* tab, int nItem, tagRECT* lpRect) {
        return SendMessageA(*(int*)((nint)tab + 32), 4874, (uint)nItem, (int)lpRect);
    }

    internal static CTabCtrl* SheetGetTabControl(CPropertySheet* sheet) {
        // The sheet answers message 1140 with a handle, which is mapped to a window object and
        // cast to a tab control.
        return (CTabCtrl*)WndFromHandle(SendMessageA(*(int*)((nint)sheet + 32), 1140, 0, 0));
    }

    internal static CSize* SizeInit(CSize* size) {
        *(int*)size = 0;
        *(int*)((nint)size + 4) = 0;
        return size;
    }

    internal static CSize* RectGetSize(CRect* rect, CSize* result) {
        *(int*)result = *(int*)((nint)rect + 8) - *(int*)rect;
        *(int*)((nint)result + 4) = *(int*)((nint)rect + 12) - *(int*)((nint)rect + 4);
        return result;
    }

    internal static CRect* RectInit(CRect* rect, int l, int t, int r, int b) {
        *(int*)rect = l;
        *(int*)((nint)rect + 4) = t;
        *(int*)((nint)rect + 8) = r;
        *(int*)((nint)rect + 12) = b;
        return rect;
    }

    internal static void MessageDoDataExchange(CDlgMessage* dlg, CDataExchange* pDX) {
        CDlgMessage* text;
        // The text at 184 is bound to control 1370 with a 1000-character limit.
        text = (CDlgMessage*)((nint)dlg + 184);
        DDX_Text(pDX, 1370, (CStringT*)text);
        DDV_MaxChars(pDX, (CStringT*)text, 1000);
        return;
    }

    internal static AFX_MSGMAP* MessageGetMessageMap(CDlgMessage* dlg) {
        return MessageGetThisMessageMap();
    }

    internal static int MessageOnInitDialog(CDlgMessage* dlg) {
        DialogOnInitDialog((CDialog*)dlg);
        // UpdateData with 1 reads the controls back into the fields after base initialization; the
        // dialog is then centered with a null alternate owner.
        WndUpdateData((CWnd*)dlg, 1);
        WndCenterWindow((CWnd*)dlg, 0);
        return 1;
    }

    internal static void RectInflate(CRect* rect, int x, int y) {
        InflateRect((tagRECT*)rect, x, y);
        return;
    }

    internal static double InfinityConstant() {
        return double.PositiveInfinity;
    }

    internal static double NaNConstant() {
        return BitConverter.Int64BitsToDouble(9221120237041090560L);
    }

    internal static double Infinity() {
        return double.PositiveInfinity;
    }

    internal static double QuietNaN() {
        return BitConverter.Int64BitsToDouble(9221120237041090560L);
    }

    internal static double MathAtan2(double _Yval, double _Xval) {
        return System.Math.Atan2(_Yval, _Xval);
    }

    internal static double MathLdexp(double _Left, int _Exponent) {
        return ldexp(_Left, _Exponent);
    }

    internal static double MathSqrt(double _Left) {
        return System.Math.Sqrt(_Left);
    }

    internal static complex* ComplexInit(complex* value, double* _Realval, double* _Imagval) {
        *(double*)value = *_Realval;
        *(double*)((nint)value + 8) = *_Imagval;
        return value;
    }

    internal static complex* ComplexAddAssign(complex* value, complex* _Right) {
        *(double*)value = *(double*)_Right + *(double*)value;
        *(double*)((nint)value + 8) = *(double*)((nint)_Right + 8) + *(double*)((nint)value + 8);
        return value;
    }

    internal static complex* ComplexMultiplyAssign(complex* value, complex* _Right) {
        ComplexBaseMul((_Complex_base*)value, _Right);
        return value;
    }

    internal static complex* ComplexDivideAssign(complex* value, complex* _Right) {
        ComplexBaseDiv((_Complex_base*)value, _Right);
        return value;
    }

    internal static CRuntimeClass* MeasureFreqBaseClass() {
        return PropertyPageGetThisClass();
    }

    internal static void MeasureFreqDoDataExchange(CDlgMeasureFreq* dlg, CDataExchange* pDX) {
        // The radio group at 1057 is exchanged only while the int at 248 is 0; otherwise the field
        // at 424 is not touched in either direction.
        if (*(int*)((nint)dlg + 248) == 0) {
            DDX_Radio(pDX, 1057, (int*)((nint)dlg + 424));
        }

        return;
    }

    internal static AFX_MSGMAP* MeasureFreqGetMessageMap(CDlgMeasureFreq* dlg) {
        return MeasureFreqGetThisMessageMap();
    }

    internal static void MeasureFreqClearResults(CDlgMeasureFreq* dlg, powermeter_channel_t chn) {
        CDlgMeasureFreq* entry;
        int index;
        int remaining;
        // Nothing is cleared unless the int at 1224 is 0; chn is used only by the base clear call.
        if (*(int*)((nint)dlg + 1224) == 0) {
            MeasureBaseClearResults((CDlgMeasureBase*)((nint)dlg + 240), (CPropertyPage*)dlg, chn);
            DoubleArraySetSize((CArray<double, double>*)((nint)dlg + 1544), 0, -1);
            // Three entries 20 bytes apart starting at 2104 each empty three arrays: at the entry
            // minus 60, at the entry, and at the entry plus 100. The first entry clears 2044, 2104
            // and 2204; the last clears 2084, 2144 and 2244.
            entry = (CDlgMeasureFreq*)((nint)dlg + 2104);
            remaining = 3;
            do {
                DoubleArraySetSize((CArray<double, double>*)((nint)entry - 60), 0, -1);
                ResultArraySetSize((qp*)entry, 0, -1);
                DoubleArraySetSize((CArray<double, double>*)((nint)entry + 100), 0, -1);
                entry = (CDlgMeasureFreq*)((nint)entry + 20);
                remaining = remaining - 1;
            } while (remaining > 0);

            // Index 0 through 3 are each passed to MeasureFreqResetItem, four in all.
            index = 0;
            do {
                MeasureFreqResetItem(dlg, index);
                index = index + 1;
            } while (index < 4);
            // After the item resets, control 1165 is hidden and the counters at 1340, 1336 and
            // 1328 go back to 0.
            WndShowWindow(WndGetDlgItem((CWnd*)dlg, 1165), 0);
            *(int*)((nint)dlg + 1340) = 0;
            *(int*)((nint)dlg + 1336) = 0;
            *(int*)((nint)dlg + 1328) = 0;
        }

        return;
    }

    internal static void MeasureFreqToggleView(CDlgMeasureFreq* dlg) {
        int showMode;
        CWnd* focusItem;
        CDlgMeasureFreq* measureBase;
        int toggled;
        // The flag at 1228 is flipped before the three view updates, so they run with the new
        // value.
        toggled = (*(int*)((nint)dlg + 1228) == 0) ? 1 : 0;
        *(int*)((nint)dlg + 1228) = toggled;
        MeasureFreqUpdateViewFirst(dlg);
        MeasureFreqUpdateViewSecond(dlg);
        MeasureFreqUpdateViewThird(dlg);
        // showMode is 1 when the flag is now 0, and 0 otherwise.
        if (*(int*)((nint)dlg + 1228) == 0) toggled = 1; else toggled = 0;
        showMode = toggled;
        measureBase = (CDlgMeasureFreq*)((nint)dlg + 240);
        MeasureBaseShowResults((CDlgMeasureBase*)measureBase, (CPropertyPage*)dlg, showMode, 0, 0);
        // Only the rectangle stored at 1392 is invalidated and painted at once, before the redraw
        // through MeasureBaseRedraw.
        InvalidateRect(*(int*)((nint)dlg + 32), (tagRECT*)((nint)dlg + 1392), 1);
        UpdateWindow(*(int*)((nint)dlg + 32));
        MeasureBaseRedraw((CDlgMeasureBase*)measureBase, (CPropertyPage*)dlg, 1, true);
        // Only when the flag is back at 0 is the view restored and message 40 sent to the dialog
        // with control 1156's handle and lParam 1, the same call MeasureFreqDisableControls makes
        // for control 1015.
        if (*(int*)((nint)dlg + 1228) == 0) {
            MeasureFreqRestoreViewFirst(dlg);
            MeasureFreqRestoreViewSecond(dlg);
            focusItem = WndGetDlgItem((CWnd*)dlg, 1156);
            SendMessageA(*(int*)((nint)dlg + 32), 40, (uint)(*(int*)((nint)focusItem + 32)), 1);
        }

        return;
    }

    /// <summary>
    /// Disables seven controls by ID plus the two windows whose pointers sit at 4080 and 4084, then
    /// enables control 1015 before handing its handle to the dialog through message 40.
    /// </summary>
    internal static void MeasureFreqDisableControls(CDlgMeasureFreq* dlg) {
        WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 1014), 0);
        WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 1016), 0);
        WndEnableWindow(*(CWnd**)((nint)dlg + 4080), 0);
        WndEnableWindow(*(CWnd**)((nint)dlg + 4084), 0);
        WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 1128), 0);
        WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 1355), 0);
        WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 1358), 0);
        WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 1347), 0);
        WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 1418), 0);
        CWnd* focusItem;
        focusItem = WndGetDlgItem((CWnd*)dlg, 1015);
        WndEnableWindow(focusItem, 1);
        SendMessageA(*(int*)((nint)dlg + 32), 40, (uint)(*(int*)((nint)focusItem + 32)), 1);
        return;
    }

    internal static double MeasureFreqGetFactor(CDlgMeasureFreq* dlg) {
        // Returns a fixed constant and does not use dlg.
        return 4.5400000000000006e-05;
    }

    /// <summary>
    /// Returns 0 and writes NextIndex with the first entry index whose int differs from the current
    /// value at 1552; returns 1 and leaves NextIndex unchanged when none differs. Entries are 20
    /// bytes apart in rows of 80 bytes starting at 2272, the row taken from 1524.
    /// </summary>
    internal static int MeasureFreqFindNextIndex(CDlgMeasureFreq* dlg, int* NextIndex) {
        int found, index, next;
        CDlgMeasureFreq* entry;
        int count;
        int current;
        current = *(int*)((nint)dlg + 1552);
        found = -1;
        index = 0;
        count = *(int*)((nint)dlg + 1332);
        entry = (CDlgMeasureFreq*)((nint)dlg + *(int*)((nint)dlg + 1524) * 80 + 2272);
        // The scan covers indices 0 to count-1 when the count at 1332 is 1 to 4, and indices 0 to
        // 3 otherwise. Example: current 7, entries 7, 7, 3, count 4 gives NextIndex 2; entries 7,
        // 7 with count 2 give 1.
        do {
            int candidate;
            if (*(int*)entry == current) candidate = found; else candidate = index;
            found = candidate;
            next = index + 1;
            if (next == count) {
                break;
            }

            if (found >= 0) {
                *NextIndex = found;
                return 0;
            }

            index = next;
            entry = (CDlgMeasureFreq*)((nint)entry + 20);
        } while (index < 4);

        if (found < 0) {
            return 1;
        }

        *NextIndex = found;
        return 0;
    }

    internal static void MeasureFreqOnListSelect(CDlgMeasureFreq* dlg) {
        // The list is taken from the window with focus, not from a fixed control, so the selection
        // read is that of whichever window has focus.
        CListBox* list = (CListBox*)WndFromHandle(GetFocus());
        if (list != null) {
            int selection;
            selection = SendMessageA(*(int*)((nint)list + 32), 392, 0, 0);
            // A selection of -1 is passed on as is, with mode 5 and the value at 1512.
            MeasureBaseShowResults((CDlgMeasureBase*)((nint)dlg + 240), (CPropertyPage*)dlg, 5, *(int*)((nint)dlg + 1512), selection);
        }

        return;
    }

    internal static void MeasureFreqGetRange(CDlgMeasureFreq* dlg, int* i_max, int* k_max, int nDataSet) {
        *i_max = *(int*)((nint)dlg + 1312) - 1;
        *k_max = *(int*)((nint)dlg + (*(int*)((nint)dlg + 1284) * 4 + nDataSet) * 20 + 2032) - 1;
        return;
    }
}
