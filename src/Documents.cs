// The program's application commands, document, view, about box, the remaining property sheets and
// the data records the document owns (the parts of them the files reach).
internal unsafe partial class Module1
{
    internal const int AboutDlgIDD = 270;

    private static AFX_MSGMAP* mapRecalApp, mapRecalDoc, mapRecalView, mapAboutDlg, mapSheetA, mapSheetC;
    private static CRuntimeClass* classRecalDoc, classRecalView, classAboutDlg, classDib;
    private static CRuntimeClass* classSheetA, classSheetC, classSheetD, classSheetRD, classSheetT;

    internal static AFX_MSGMAP* RecalAppGetThisMessageMap() => MessageMap(ref mapRecalApp, WinAppGetThisMessageMap());

    // The app's command workers (sji, sjk, sjn, sks call them); what they do is not shown.
    internal static void sjh(CRecalApp* self, int a, uint b)
    {
    }

    internal static void sjj(CRecalApp* self)
    {
    }

    internal static void sjl(CRecalApp* self)
    {
    }

    internal static void sjo(CRecalApp* self, int n)
    {
    }

    internal static CRuntimeClass* RecalDocGetThisClass() =>
        ClassRecord(ref classRecalDoc, "CRecalDoc", 528, RecalDocGetBaseClass(), (delegate*<CObject*>) &RecalDocCreateObject);

    // CRecalDoc::CRecalDoc: no data yet (+236), report number 0 (+296 and +516), +508 clear.
    internal static CRecalDoc* RecalDocConstruct(CRecalDoc* self)
    {
        *(int*) self = (int) RecalDocGetThisClass();
        *(long*) ((byte*) self + 236) = 0;
        RecalDocSetReportNumber(self, 0);
        snd(self);
        return self;
    }

    internal static AFX_MSGMAP* RecalDocGetThisMessageMap() => MessageMap(ref mapRecalDoc, DocumentGetThisMessageMap());

    internal static CRuntimeClass* RecalViewGetThisClass() =>
        ClassRecord(ref classRecalView, "CRecalView", 408, RecalViewGetBaseClass(), (delegate*<CObject*>) &RecalViewCreateObject);

    // CRecalView::CRecalView: the document (+128) stays null until one is attached.
    internal static CRecalView* RecalViewConstruct(CRecalView* self)
    {
        *(int*) self = (int) RecalViewGetThisClass();
        return self;
    }

    internal static AFX_MSGMAP* RecalViewGetThisMessageMap() => MessageMap(ref mapRecalView, ViewGetThisMessageMap());

    internal static CAboutDlg* AboutDlgConstruct(CAboutDlg* self)
    {
        DialogConstruct((CDialog*) self, AboutDlgIDD, null);
        *(int*) self = (int) ClassRecord(ref classAboutDlg, "CAboutDlg", 168, DialogGetThisClass(), null, (delegate*<CAboutDlg*, CDataExchange*, void>) &AboutDlgDoDataExchange);
        DialogTemplate(AboutDlgIDD, (1, WcButton));
        return self;
    }

    internal static AFX_MSGMAP* AboutDlgGetThisMessageMap() => MessageMap(ref mapAboutDlg, DialogGetThisMessageMap());

    // The data records' destructors: no member of them is shown to own anything.
    internal static void NrvDataDestruct(NRV_DATA* self)
    {
    }

    internal static void MeasDataStructDestruct(MEAS_DATA* self)
    {
    }

    // CDib::CDib: an empty DIB (no bitmap info, no bits, bit count and compression 0).
    internal static CDib* DibConstruct(CDib* self)
    {
        *(int*) self = (int) ClassRecord(ref classDib, "CDib", 32, ObjectGetThisClass());
        return self;
    }

    // Clears the sensor frequency data: its four arrays from +96.
    internal static void SensorFreqDataClear(CSensorFreqData* self)
    {
        for (int offset = 96; offset < 176; offset += 20)
            DoubleArraySetSize((CArray<double, double>*) ((byte*) self + offset), 0, -1);
    }

    internal static AFX_MSGMAP* SheetAinternGetThisMessageMap() => MessageMap(ref mapSheetA, PropertySheetGetThisMessageMap());

    internal static AFX_MSGMAP* SheetCinternGetThisMessageMap() => MessageMap(ref mapSheetC, PropertySheetGetThisMessageMap());

    internal static CPropertySheet* SheetAinternConstruct(CPropertySheet* self) => SheetOfClass(self, ClassRecord(ref classSheetA, "CSheetAintern", 224, SheetAinternGetBaseClass(),
        preCreateWindow: (delegate*<CSheetAintern*, tagCREATESTRUCTA*, int>) &SheetAinternPreCreateWindow));

    internal static CPropertySheet* SheetCinternConstruct(CPropertySheet* self) => SheetOfClass(self, ClassRecord(ref classSheetC, "CSheetCintern", 224, SheetCinternGetBaseClass()));

    internal static CPropertySheet* SheetDinternConstruct(CPropertySheet* self) => SheetOfClass(self, ClassRecord(ref classSheetD, "CSheetDintern", 224, SheetDinternGetBaseClass(),
        preCreateWindow: (delegate*<CSheetDintern*, tagCREATESTRUCTA*, int>) &SheetDinternPreCreateWindow));

    internal static CPropertySheet* SheetRDinternConstruct(CPropertySheet* self) => SheetOfClass(self, ClassRecord(ref classSheetRD, "CSheetRDintern", 224, PropertySheetGetThisClass()));

    internal static CPropertySheet* SheetTinternConstruct(CPropertySheet* self) => SheetOfClass(self, ClassRecord(ref classSheetT, "CSheetTintern", 224, PropertySheetGetThisClass(),
        preCreateWindow: (delegate*<CSheetTintern*, tagCREATESTRUCTA*, int>) &SheetTinternPreCreateWindow));
}
