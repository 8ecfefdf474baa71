// The program's dialogs and pages: constructors, class records, message maps and templates (the
// controls each class's code looks up or binds). Template ids the code does not show are chosen here.
internal unsafe partial class Module1
{
    /// <summary>
    /// These ids are used twice by each constructor below. The constructor passes the id to
    /// DialogConstruct or PropertyPageConstruct, then to DialogTemplate. The two calls must get the
    /// same id, or the page opens with a template that has none of the listed controls.
    /// </summary>
    internal const int DlgAddIDD = 201, DCCorrectionIDD = 202, DlgAnalyzerIDD = 203;

    /// <summary>
    /// Each slot is passed by ref to ClassRecord for one class only. Two classes sharing a slot
    /// would share one record.
    /// </summary>
    private static CRuntimeClass* classBasicDialog, classDlgAdd, classDCCorrection, classDlgAnalyzer;
    private static CRuntimeClass* classCalculationLevelFreq, classMeasureFreq, classMeasureLevel;
    /// <summary>
    /// Same pattern as the class slots: each map slot is passed by ref to MessageMap, together with
    /// the base map of its class.
    /// </summary>
    private static AFX_MSGMAP* mapDCCorrection, mapDlgAdd, mapDlgAnalyzer;

    // CBasicDialog(UINT nIDD, CWnd* pParent): a dialog that remembers its template and whether it
    // runs modeless (Create) or modal (DoModal).
    internal static CBasicDialog* BasicDialogConstruct(CBasicDialog* self, int nIDD, CWnd* pParent)
    {
        // The class pointer at +0 is written only after DialogConstruct returns. That way
        // CBasicDialog's record is the last value stored there.
        DialogConstruct((CDialog*) self, (uint) nIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classBasicDialog, "CBasicDialog", 180, DialogGetThisClass());
        // m_IDD holds the caller's template id. The dialogs below use fixed ids instead.
        self->m_IDD = nIDD;
        return self;
    }

    internal static CDlgAdd* DlgAddConstruct(CDlgAdd* self, CWnd* pParent)
    {
        // Like CBasicDialog, the base is built first and its class record replaced next. The
        // 340-byte record adds DoDataExchange.
        DialogConstruct((CDialog*) self, DlgAddIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classDlgAdd, "CDlgAdd", 340, DialogGetThisClass(), null,
            (delegate*<CDlgAdd*, CDataExchange*, void>) &DlgAddDoDataExchange);
        // 28 edits and four buttons. Ids 1 and 2 are the standard IDOK and IDCANCEL.
        DialogTemplate(DlgAddIDD, (1232, WcEdit), (1129, WcEdit), (1300, WcEdit), (1236, WcEdit), (1420, WcEdit),
            (1131, WcEdit), (1137, WcEdit), (1234, WcEdit), (1132, WcEdit), (1141, WcEdit), (1244, WcEdit),
            (1140, WcEdit), (1136, WcEdit), (1243, WcEdit), (1135, WcEdit), (1138, WcEdit), (1240, WcEdit),
            (1133, WcEdit), (1139, WcEdit), (1242, WcEdit), (1134, WcEdit), (1143, WcEdit), (1245, WcEdit),
            (1142, WcEdit), (1145, WcEdit), (1246, WcEdit), (1144, WcEdit), (1241, WcEdit),
            (1303, WcButton), (1304, WcButton), (1, WcButton), (2, WcButton));
        return self;
    }

    internal static AFX_MSGMAP* DlgAddGetThisMessageMap() => MessageMap(ref mapDlgAdd, DialogGetThisMessageMap());

    // The correction mode (0, 1 or 2) is kept at +200, after the four values at +168..+192.
    internal static CDCCorrection* DCCorrectionConstruct(CDCCorrection* self, CWnd* pParent)
    {
        // The record size 204 covers the mode at +200: four bytes, from 200 up to 204.
        DialogConstruct((CDialog*) self, DCCorrectionIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classDCCorrection, "CDCCorrection", 204, DialogGetThisClass(), null,
            (delegate*<CDCCorrection*, CDataExchange*, void>) &DCCorrectionDoDataExchange);
        // Edits 1133..1136 for the four values, four other buttons, then OK (1) and Cancel (2).
        DialogTemplate(DCCorrectionIDD, (1133, WcEdit), (1134, WcEdit), (1135, WcEdit), (1136, WcEdit),
            (1316, WcButton), (1317, WcButton), (1319, WcButton), (1320, WcButton), (1, WcButton), (2, WcButton));
        return self;
    }

    internal static AFX_MSGMAP* DCCorrectionGetThisMessageMap() => MessageMap(ref mapDCCorrection, DialogGetThisMessageMap());

    // Set correction mode n: the mode is stored and the values are pushed to the controls again.
    internal static void DCCorrectionSetMode(CDCCorrection* self, int mode)
    {
        *(int*) ((byte*) self + 200) = mode;
        // UpdateData(FALSE) runs after the mode is stored, so the controls show the data for the
        // new mode.
        WndUpdateData((CWnd*) self, 0);
        // A null rectangle with erase set invalidates the whole client area.
        InvalidateRect(((CWnd*) self)->hWnd, null, 1);
    }

    /// <summary>
    /// Only this dialog record also gets a create function, so the page can be made from its record
    /// as well as by its constructor.
    /// </summary>
    internal static CRuntimeClass* DlgAnalyzerGetThisClass() =>
        ClassRecord(ref classDlgAnalyzer, "CDlgAnalyzer", 7144, GetDlgAnalyzerRuntimeClass(),
            (delegate*<CObject*>) &CreateDlgAnalyzer, (delegate*<CDlgAnalyzer*, CDataExchange*, void>) &DlgAnalyzerDoDataExchange);

    // The scroll bar 1022 (+1440) and control 1375 (+1568) are bound by DDX_Control; the data-set
    // number +1696 starts at 1, the radio index +376 at 0.
    internal static CDlgAnalyzer* DlgAnalyzerConstruct(CDlgAnalyzer* self)
    {
        // Built as a property page, not a dialog, with the same order: base first, then its own
        // class record at +0.
        PropertyPageConstruct((CPropertyPage*) self, DlgAnalyzerIDD);
        *(int*) self = (int) DlgAnalyzerGetThisClass();
        *(int*) ((byte*) self + 1440) = (int) WndGetThisClass();
        *(int*) ((byte*) self + 1568) = (int) WndGetThisClass();
        *(int*) ((byte*) self + 1696) = 1;
        // 1057 starts the radio group read at +376. Its partner is 1058.
        DialogTemplate(DlgAnalyzerIDD, (1022, WcScroll), (1375, WcStatic), (1018, WcEdit), (1057, WcRadioFirst), (1058, WcRadio),
            // the controls SetAnalyzerControlsMode shows and hides
            (1376, WcButton), (1090, WcButton), (1030, WcButton), (1092, WcButton), (1115, WcButton), (1031, WcButton),
            (1091, WcButton), (1423, WcButton), (1479, WcButton), (1421, WcButton), (1422, WcButton), (1179, WcButton),
            (1316, WcButton), (1317, WcButton), (1318, WcButton), (1059, WcButton), (1427, WcButton), (1129, WcButton),
            (1130, WcButton));
        return self;
    }

    /// <summary>
    /// Chains to the property page's map, unlike the dialogs above, which chain to the dialog map.
    /// </summary>
    internal static AFX_MSGMAP* DlgAnalyzerGetThisMessageMap() => MessageMap(ref mapDlgAnalyzer, PropertyPageGetThisMessageMap());

    /// <summary>
    /// Of the page records here, only this one passes an OnSetActive handler.
    /// </summary>
    internal static CRuntimeClass* CalcLevelFreqGetThisClass() =>
        ClassRecord(ref classCalculationLevelFreq, "CDlgCalculationLevelFreq", 216, PropertyPageGetThisClass(), null,
            (delegate*<CDlgCalculationLevelFreq*, CDataExchange*, void>) &CalcLevelFreqDoDataExchange, null,
            (delegate*<CDlgCalculationLevelFreq*, int>) &CalcLevelFreqOnSetActive);

    internal static CRuntimeClass* MeasureFreqGetThisClass() =>
        ClassRecord(ref classMeasureFreq, "CDlgMeasureFreq", 4088, PropertyPageGetThisClass(), null,
            (delegate*<CDlgMeasureFreq*, CDataExchange*, void>) &MeasureFreqDoDataExchange);

    /// <summary>
    /// No DoDataExchange is given, unlike CDlgMeasureFreq.
    /// </summary>
    internal static CRuntimeClass* MeasureLevelGetThisClass() => ClassRecord(ref classMeasureLevel, "CDlgMeasureLevel", 1480, PropertyPageGetThisClass());

    // Escape while a measurement runs (+248): the run stops, its timer 1 with it.
    internal static void MeasureFreqStop(CDlgMeasureFreq* self) => MeasureStop((CWnd*) self);

    internal static void MeasureLevelStop(CDlgMeasureLevel* self) => MeasureStop((CWnd*) self);

    /// <summary>
    /// Both measure pages call this through a CWnd cast, so +248 must mean the running flag on each
    /// of them. Timer id 1 has to match the id the run set.
    /// </summary>
    private static void MeasureStop(CWnd* page)
    {
        KillTimer(page->hWnd, 1);
        *(int*) ((byte*) page + 248) = 0;
    }

    /// <summary>
    /// Five sheet maps, each chained to PropertySheetGetThisMessageMap.
    /// </summary>
    private static AFX_MSGMAP* mapSheetD, mapSheetM, mapSheetRD, mapSheetS, mapSheetT;

    internal static AFX_MSGMAP* SheetDinternGetThisMessageMap() => MessageMap(ref mapSheetD, PropertySheetGetThisMessageMap());

    internal static AFX_MSGMAP* SheetMinternGetThisMessageMap() => MessageMap(ref mapSheetM, PropertySheetGetThisMessageMap());

    internal static AFX_MSGMAP* SheetRDinternGetThisMessageMap() => MessageMap(ref mapSheetRD, PropertySheetGetThisMessageMap());

    internal static AFX_MSGMAP* SheetSinternGetThisMessageMap() => MessageMap(ref mapSheetS, PropertySheetGetThisMessageMap());

    internal static AFX_MSGMAP* SheetTinternGetThisMessageMap() => MessageMap(ref mapSheetT, PropertySheetGetThisMessageMap());
}
