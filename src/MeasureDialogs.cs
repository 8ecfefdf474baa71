// The program's dialogs and pages of DialogsAttToLRpt.cs: constructors, class records, message maps, templates
// (the controls each class's code looks up or binds) and the methods their code calls that the files do
// not hold. Template ids the code does not show are chosen here (210..239).
internal unsafe partial class Module1
{
    internal const int AttIDD = 210, AvgFactorIDD = 211, CalcLevelFreqIDD = 212, DbgIDD = 213, ExDayIDD = 214,
        HexConvertIDD = 215, InfoIDD = 216, LoadListHlpIDD = 217, LRptIDD = 218, MessageIDD = 219,
        MeasureFreqIDD = 220, MeasureLevelIDD = 221;

    private static CRuntimeClass* classAtt, classAvgFactor, classDbg, classExDay, classHexConvert, classInfo,
        classLoadListHlp, classLRpt, classMessage;
    private static AFX_MSGMAP* mapAtt, mapCalcLevelFreq, mapDbg, mapExDay, mapHexConvert, mapLRpt, mapMessage,
        mapMeasureFreq;

    // ---- CDlgAtt: check +168 (1187), combo text +172 (1188), edit strings +176..+192 ----

    internal static CDlgAtt* AttConstruct(CDlgAtt* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, AttIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classAtt, "CDlgAtt", 196, DialogGetThisClass(), null,
            (delegate*<CDlgAtt*, CDataExchange*, void>) &AttDoDataExchange);
        DialogTemplate(AttIDD, (1187, WcCheck), (1188, WcCombo), (1207, WcEdit), (1211, WcEdit), (1208, WcEdit),
            (1304, WcEdit), (1210, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* AttGetThisMessageMap() => MessageMap(ref mapAtt, DialogGetThisMessageMap());

    // AttUpdate's first step after UpdateData(TRUE): the data just read goes back to the controls.
    internal static void AttUpdateFirst(CDlgAtt* self) => WndUpdateData((CWnd*) self, 0);

    // AttUpdate's second step: the dialog is repainted with the updated data.
    internal static void AttUpdateSecond(CDlgAtt* self) => InvalidateRect(((CWnd*) self)->hWnd, null, 1);

    // ---- CDlgAvgFactor: control 1128 bound to the member at +168 ----

    internal static CDlgAvgFactor* AvgFactorConstruct(CDlgAvgFactor* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, AvgFactorIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classAvgFactor, "CDlgAvgFactor", 232, DialogGetThisClass(), null,
            (delegate*<CDlgAvgFactor*, CDataExchange*, void>) &AvgFactorDoDataExchange);
        *(int*) ((byte*) self + 168) = (int) WndGetThisClass();
        DialogTemplate(AvgFactorIDD, (1128, WcStatic));
        return self;
    }

    // ---- CDlgDbg: text +168 (1350), refresh flag byte +172 ----

    internal static CDlgDbg* DbgConstruct(CDlgDbg* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, DbgIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classDbg, "CDlgDbg", 176, DialogGetThisClass(), null,
            (delegate*<CDlgDbg*, CDataExchange*, void>) &DbgDoDataExchange);
        DialogTemplate(DbgIDD, (1350, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* DbgGetThisMessageMap() => MessageMap(ref mapDbg, DialogGetThisMessageMap());

    // ---- CDlgExDay: toggle +168, repaint flag +332; no control is looked up ----

    internal static CDlgExDay* ExDayConstruct(CDlgExDay* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, ExDayIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classExDay, "CDlgExDay", 336, DialogGetThisClass(), null,
            (delegate*<CDlgExDay*, CDataExchange*, void>) &ExDayDoDataExchange, (delegate*<CDlgExDay*, int>) &ExDayOnInitDialog);
        DialogTemplate(ExDayIDD);
        return self;
    }

    internal static AFX_MSGMAP* ExDayGetThisMessageMap() => MessageMap(ref mapExDay, DialogGetThisMessageMap());

    // ---- CDlgHexConvert: radio group 1314 at +168 ----

    internal static CDlgHexConvert* HexConvertConstruct(CDlgHexConvert* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, HexConvertIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classHexConvert, "CDlgHexConvert", 172, DialogGetThisClass(), null,
            (delegate*<CDlgHexConvert*, CDataExchange*, void>) &HexConvertDoDataExchange);
        DialogTemplate(HexConvertIDD, (1314, WcRadioFirst), (1315, WcRadio));
        return self;
    }

    internal static AFX_MSGMAP* HexConvertGetThisMessageMap() => MessageMap(ref mapHexConvert, DialogGetThisMessageMap());

    // ---- CDlgInfo: edit 1129 bound to the member at +168, its text at +296 ----

    internal static CDlgInfo* InfoConstruct(CDlgInfo* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, InfoIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classInfo, "CDlgInfo", 300, DialogGetThisClass(), null,
            (delegate*<CDlgInfo*, CDataExchange*, void>) &InfoDoDataExchange);
        *(int*) ((byte*) self + 168) = (int) WndGetThisClass();
        DialogTemplate(InfoIDD, (1129, WcEdit));
        return self;
    }

    // ---- CDlgLoadListHlp: no member and no control ----

    internal static CDlgLoadListHlp* LoadListHlpConstruct(CDlgLoadListHlp* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, LoadListHlpIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classLoadListHlp, "CDlgLoadListHlp", 168, DialogGetThisClass(), null,
            (delegate*<CDlgLoadListHlp*, CDataExchange*, void>) &LoadListHlpDoDataExchange);
        DialogTemplate(LoadListHlpIDD);
        return self;
    }

    // ---- CDlgLRpt: combo text +168 (1270), radio +172 (1240), mode +176 ----

    internal static CDlgLRpt* LRptConstruct(CDlgLRpt* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, LRptIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classLRpt, "CDlgLRpt", 180, DialogGetThisClass(), null,
            (delegate*<CDlgLRpt*, CDataExchange*, void>) &LRptDoDataExchange, (delegate*<CDlgLRpt*, int>) &LRptOnInitDialog);
        DialogTemplate(LRptIDD, (1270, WcCombo), (1240, WcRadioFirst), (1241, WcRadio), (1, WcButton), (2, WcButton));
        return self;
    }

    internal static AFX_MSGMAP* LRptGetThisMessageMap() => MessageMap(ref mapLRpt, DialogGetThisMessageMap());

    // Fills combo 1270 (OnInitDialog counts it next); no source of entries is shown, so it is only emptied.
    internal static void LRptFillCombo(CDlgLRpt* self) => ComboResetContent((CComboBox*) WndGetDlgItem((CWnd*) self, 1270));

    // ---- CDlgMessage: text +184 (1370) ----

    internal static CDlgMessage* MessageConstruct(CDlgMessage* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, MessageIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classMessage, "CDlgMessage", 188, DialogGetThisClass(), null,
            (delegate*<CDlgMessage*, CDataExchange*, void>) &MessageDoDataExchange, (delegate*<CDlgMessage*, int>) &MessageOnInitDialog);
        DialogTemplate(MessageIDD, (1370, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* MessageGetThisMessageMap() => MessageMap(ref mapMessage, DialogGetThisMessageMap());

    // ---- CDlgCalculationLevelFreq: radio +204 (1073, the sheet's channel), sheet +200, the sheet's
    // second value +192, flags +196/+208/+212; 1067..1069 and 1087 are the ones CSheetCTool looks up ----

    internal static CDlgCalculationLevelFreq* CalcLevelFreqConstruct(CDlgCalculationLevelFreq* self)
    {
        PropertyPageConstruct((CPropertyPage*) self, CalcLevelFreqIDD);
        *(int*) self = (int) CalcLevelFreqGetThisClass();
        DialogTemplate(CalcLevelFreqIDD, (1073, WcRadioFirst), (1074, WcRadio), (1067, WcCheck), (1068, WcCheck),
            (1069, WcCheck), (1087, WcButton));
        return self;
    }

    internal static AFX_MSGMAP* CalcLevelFreqGetThisMessageMap() => MessageMap(ref mapCalcLevelFreq, PropertyPageGetThisMessageMap());

    // ---- CDlgMeasureBase (at +240 of a measure page): measure flag +8, the two power meter states at
    // +24 (DUT, and reference for source 0) and +100 (reference for source 1), the 40-byte channel
    // records from +1016, the owner page +1084, DUT channel +1224, reference source +1232 and channel +1236 ----

    // The owner page is kept for MeasureBaseSetChannelValue; the rest starts zeroed.
    internal static CDlgMeasureBase* MeasureBaseConstruct(CDlgMeasureBase* self, CPropertyPage* page)
    {
        *(int*) ((byte*) self + 1084) = (int) page;
        return self;
    }

    // Redraws the page's measurement display: called with (1, true) after the view toggle; both unused.
    internal static void MeasureBaseRedraw(CDlgMeasureBase* self, CPropertyPage* page, int n, bool b) =>
        InvalidateRect(((CWnd*) page)->hWnd, null, 1);

    // Shows the results view, (showMode, 0, 0) or (5, data set, selection); what they select is not shown (unused).
    internal static void MeasureBaseShowResults(CDlgMeasureBase* self, CPropertyPage* page, int mode, int a, int b) =>
        InvalidateRect(((CWnd*) page)->hWnd, null, 1);

    // Clears channel chn's results, the first step of MeasureFreqClearResults; which members hold them is not shown.
    internal static void MeasureBaseClearResults(CDlgMeasureBase* self, CPropertyPage* page, powermeter_channel_t chn)
    {
    }

    // ---- CDlgMeasureFreq: the base at +240, radio +424 (1057), the view flag +1228, result arrays at
    // +1544 and +2024 on, counters +1328..+1340, the repaint rectangle +1392, two control pointers +4080/+4084
    // (set where the page's code is not shown; null until then) ----

    internal static CDlgMeasureFreq* MeasureFreqConstruct(CDlgMeasureFreq* self)
    {
        PropertyPageConstruct((CPropertyPage*) self, MeasureFreqIDD);
        *(int*) self = (int) MeasureFreqGetThisClass();
        MeasureBaseConstruct((CDlgMeasureBase*) ((byte*) self + 240), (CPropertyPage*) self);
        DialogTemplate(MeasureFreqIDD, (1057, WcRadioFirst), (1058, WcRadio), (1014, WcButton), (1015, WcButton),
            (1016, WcButton), (1128, WcButton), (1347, WcButton), (1355, WcButton), (1358, WcButton), (1418, WcButton),
            (1156, WcButton), (1165, WcStatic));
        return self;
    }

    internal static AFX_MSGMAP* MeasureFreqGetThisMessageMap() => MessageMap(ref mapMeasureFreq, PropertyPageGetThisMessageMap());

    // Resets item index (0..3) after ClearResults emptied the result arrays; the item's state is not shown.
    internal static void MeasureFreqResetItem(CDlgMeasureFreq* self, int index)
    {
    }

    // The three refreshes after the view flag +1228 flips (data to the controls, repaint); what each shows is not.
    internal static void MeasureFreqUpdateViewFirst(CDlgMeasureFreq* self) => MeasureFreqRefresh(self);

    internal static void MeasureFreqUpdateViewSecond(CDlgMeasureFreq* self) => MeasureFreqRefresh(self);

    internal static void MeasureFreqUpdateViewThird(CDlgMeasureFreq* self) => MeasureFreqRefresh(self);

    private static void MeasureFreqRefresh(CDlgMeasureFreq* self)
    {
        WndUpdateData((CWnd*) self, 0);
        InvalidateRect(((CWnd*) self)->hWnd, null, 1);
    }

    // The two steps back to the normal view (+1228 is 0), before the focus goes to 1156; not shown.
    internal static void MeasureFreqRestoreViewFirst(CDlgMeasureFreq* self)
    {
    }

    internal static void MeasureFreqRestoreViewSecond(CDlgMeasureFreq* self)
    {
    }

    // ---- CDlgMeasureLevel: a measure page whose base (+240) allows channel values from 0.5; its
    // code looks up no control ----

    internal static CDlgMeasureLevel* MeasureLevelConstruct(CDlgMeasureLevel* self)
    {
        PropertyPageConstruct((CPropertyPage*) self, MeasureLevelIDD);
        *(int*) self = (int) MeasureLevelGetThisClass();
        MeasureBaseConstruct((CDlgMeasureBase*) ((byte*) self + 240), (CPropertyPage*) self);
        DialogTemplate(MeasureLevelIDD);
        return self;
    }
}
