// The program's sensor pages and small dialogs of DialogsNrpToTdcHelp.cs, and the colour help dialog of
// DialogsAttToLRpt.cs: constructors, class records, message maps, templates (the controls each class's code
// looks up or binds) and the steps their handlers call. Template ids the code does not show are
// chosen here (240..249).
internal unsafe partial class Module1
{
    internal const int NrpSensorServiceIDD = 240, NrpSensorTestIDD = 241, NrvdIDD = 242, OptDrIDD = 243, OptLbIDD = 244,
        RecordIDD = 245, Sm3IDD = 246, SpdtSwitchIDD = 247, TdcHelpIDD = 248, DDHelpIDD = 249;

    private static CRuntimeClass* classNrpSensorService, classNrpSensorTest, classNrvd, classOptDr, classOptLb;
    private static CRuntimeClass* classRecord, classSm3, classSpdtSwitch, classTdcHelp, classDDHelp;
    private static AFX_MSGMAP* mapNrpSensorService, mapNrpSensorTest, mapNrvd, mapOptDr, mapOptLb;
    private static AFX_MSGMAP* mapRecord, mapSm3, mapSpdtSwitch, mapTdcHelp, mapDDHelp;

    // The control members bound by DDX_Control are CWnd objects: each gets its class record.
    private static void ControlMembers(void* self, params int[] offsets)
    {
        foreach (int offset in offsets)
            *(int*) ((byte*) self + offset) = (int) WndGetThisClass();
    }

    // ---- CDlgNrpSensorService: a 15216-byte page; the edit 1443 at +15080, its text at +15208 ----

    internal static CDlgNrpSensorService* NrpSensorService_Construct(CDlgNrpSensorService* self)
    {
        PropertyPageConstruct((CPropertyPage*) self, NrpSensorServiceIDD);
        *(int*) self = (int) ClassRecord(ref classNrpSensorService, "CDlgNrpSensorService", 15216, NrpSensorService_GetBaseClass(),
            (delegate*<CObject*>) &NrpSensorService_CreateObject,
            (delegate*<CDlgNrpSensorService*, CDataExchange*, void>) &NrpSensorService_DoDataExchange, null,
            (delegate*<CDlgNrpSensorService*, int>) &NrpSensorService_OnSetActive,
            (delegate*<CDlgNrpSensorService*, int>) &NrpSensorService_OnKillActive);
        ControlMembers(self, 15080);
        DialogTemplate(NrpSensorServiceIDD, (1443, WcEdit), (1129, WcStatic), (1438, WcButton), (1450, WcButton),
            (1090, WcStatic), (1030, WcStatic), (1092, WcStatic), (1115, WcStatic), (1031, WcStatic), (1091, WcStatic),
            (1220, WcStatic), (1057, WcStatic), (1059, WcStatic));
        return self;
    }

    internal static AFX_MSGMAP* NrpSensorService_GetThisMessageMap() => MessageMap(ref mapNrpSensorService, PropertyPageGetThisMessageMap());

    // The last step of OnSetActive, after the repaint and UpdateData(FALSE); nothing it does is shown, and its argument (always 0) is unused.
    internal static void NrpSensorService_FinishSetActive(CDlgNrpSensorService* self, int n)
    {
    }

    // The first step of OnStart, before the controls are shown and timer 1 starts; nothing it prepares is shown.
    internal static void NrpSensorService_PrepareStart(CDlgNrpSensorService* self)
    {
    }

    // Selects the working channel, already stored at +15064 by OnSetActive; the test page's SetChannel is empty too, so the channel is unused.
    internal static void NrpSensorService_SetChannel(CDlgNrpSensorService* self, powermeter_channel_t chn)
    {
    }

    // Refresh for the current channel (+15064): the data goes to the controls and the page is repainted.
    internal static void NrpSensorService_RefreshChannel(CDlgNrpSensorService* self)
    {
        WndUpdateData((CWnd*) self, 0);
        InvalidateRect(((CWnd*) self)->hWnd, null, 1);
    }

    // An OnStart step after +1576/+1580/+1280 are cleared, before 1450 is shown; nothing more of it is shown.
    internal static void NrpSensorService_StartRun(CDlgNrpSensorService* self)
    {
    }

    // ---- CDlgNrpSensorTest: a 1664-byte page; running byte +1441, item/set +1640/+1644, previous +1648/+1652 ----

    internal static CDlgNrpSensorTest* NrpSensorTest_Construct(CDlgNrpSensorTest* self)
    {
        PropertyPageConstruct((CPropertyPage*) self, NrpSensorTestIDD);
        *(int*) self = (int) ClassRecord(ref classNrpSensorTest, "CDlgNrpSensorTest", 1664, NrpSensorTest_GetBaseClass(),
            (delegate*<CObject*>) &NrpSensorTest_CreateObject,
            (delegate*<CDlgNrpSensorTest*, CDataExchange*, void>) &NrpSensorTest_DoDataExchange, null, null,
            (delegate*<CDlgNrpSensorTest*, int>) &NrpSensorTest_OnKillActive);
        DialogTemplate(NrpSensorTestIDD, (1090, WcStatic), (1030, WcStatic), (1092, WcStatic), (1115, WcStatic),
            (1031, WcStatic), (1091, WcStatic), (1220, WcStatic), (1057, WcStatic), (1059, WcStatic), (1129, WcStatic),
            (1316, WcButton));
        return self;
    }

    internal static AFX_MSGMAP* NrpSensorTest_GetThisMessageMap() => MessageMap(ref mapNrpSensorTest, PropertyPageGetThisMessageMap());

    // The first step of OnStart (as NrpSensorService_PrepareStart on the service page); no per-run field of the page is shown, so there is nothing to reset.
    internal static void NrpSensorTest_PrepareStart(CDlgNrpSensorTest* page)
    {
    }

    // Refresh after a selection (item +1640, set +1644): the data goes to the controls and the page is repainted.
    internal static void NrpSensorTest_RefreshSelection(CDlgNrpSensorTest* page)
    {
        WndUpdateData((CWnd*) page, 0);
        InvalidateRect(((CWnd*) page)->hWnd, null, 1);
    }

    // ---- CDlgNrvd: scroll bars 1023/1022 at +448/+576, values +704/+708, second bar synced while +712 ----

    internal static CDlgNrvd* Nrvd_Construct(CDlgNrvd* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, NrvdIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classNrvd, "CDlgNrvd", 716, DialogGetThisClass(), null,
            (delegate*<CDlgNrvd*, CDataExchange*, void>) &Nrvd_DoDataExchange);
        ControlMembers(self, 192, 320, 448, 576);
        DialogTemplate(NrvdIDD, (1128, WcStatic), (1399, WcStatic), (1023, WcScroll), (1022, WcScroll), (1018, WcEdit), (1021, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* Nrvd_GetThisMessageMap() => MessageMap(ref mapNrvd, DialogGetThisMessageMap());

    // ---- CDlgOptDr: four texts +168..+180 ----

    internal static CDlgOptDr* OptDr_Construct(CDlgOptDr* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, OptDrIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classOptDr, "CDlgOptDr", 184, DialogGetThisClass(), null,
            (delegate*<CDlgOptDr*, CDataExchange*, void>) &OptDr_DoDataExchange);
        DialogTemplate(OptDrIDD, (1012, WcEdit), (1015, WcEdit), (1011, WcEdit), (1017, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* OptDr_GetThisMessageMap() => MessageMap(ref mapOptDr, DialogGetThisMessageMap());

    // ---- CDlgOptLb: texts +168..+184, the combo box 1006 at +192, the field-2 flag at +320 ----

    internal static CDlgOptLb* OptLb_Construct(CDlgOptLb* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, OptLbIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classOptLb, "CDlgOptLb", 324, DialogGetThisClass(), null,
            (delegate*<CDlgOptLb*, CDataExchange*, void>) &OptLb_DoDataExchange);
        ControlMembers(self, 192);
        DialogTemplate(OptLbIDD, (1006, WcCombo), (1005, WcEdit), (1007, WcEdit), (1008, WcEdit), (1009, WcEdit),
            (1103, WcStatic), (1104, WcStatic), (1105, WcStatic), (1106, WcStatic), (1107, WcStatic));
        return self;
    }

    internal static AFX_MSGMAP* OptLb_GetThisMessageMap() => MessageMap(ref mapOptLb, DialogGetThisMessageMap());

    // Field 1 got the focus: 1103 is shown and the texts pushed before it; nothing more of the action is shown.
    internal static void OptLb_FocusField1(CDlgOptLb* dialog)
    {
    }

    // Field 2 got the focus: 1104 is shown, +320 set and the texts pushed before it; nothing more of the action is shown.
    internal static void OptLb_FocusField2(CDlgOptLb* dialog)
    {
    }

    // Field 3 got the focus: 1105 is shown and the texts pushed before it; nothing more of the action is shown.
    internal static void OptLb_FocusField3(CDlgOptLb* dialog)
    {
    }

    // Field 4 got the focus: 1106 is shown and the texts pushed before it; nothing more of the action is shown.
    internal static void OptLb_FocusField4(CDlgOptLb* dialog)
    {
    }

    // Field 5 got the focus: 1107 is shown and the texts pushed before it; nothing more of the action is shown.
    internal static void OptLb_FocusField5(CDlgOptLb* dialog)
    {
    }

    // ---- CDlgRecord: check boxes 1400/1373/1307 at +168/+296/+424, radios +552/+556, texts +560..+580,
    // check states +596/+600 ----

    internal static CDlgRecord* Record_Construct(CDlgRecord* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, RecordIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classRecord, "CDlgRecord", 604, DialogGetThisClass(), null,
            (delegate*<CDlgRecord*, CDataExchange*, void>) &Record_DoDataExchange);
        ControlMembers(self, 168, 296, 424);
        DialogTemplate(RecordIDD, (1400, WcCheck), (1373, WcCheck), (1307, WcCheck), (1057, WcRadioFirst), (1058, WcRadio),
            (1240, WcRadioFirst), (1241, WcRadio), (1244, WcEdit), (1245, WcEdit), (1401, WcEdit), (1403, WcEdit), (1404, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* Record_GetThisMessageMap() => MessageMap(ref mapRecord, DialogGetThisMessageMap());

    // The refresh behind Record_OnRefresh: the members go to the controls and the dialog is repainted.
    internal static void Record_Refresh(CDlgRecord* dialog)
    {
        WndUpdateData((CWnd*) dialog, 0);
        InvalidateRect(((CWnd*) dialog)->hWnd, null, 1);
    }

    // ---- CDlgSm3: scroll bars 1025/1024 at +192/+320, values +448/+452 ----

    internal static CDlgSm3* Sm3_Construct(CDlgSm3* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, Sm3IDD, pParent);
        *(int*) self = (int) ClassRecord(ref classSm3, "CDlgSm3", 456, DialogGetThisClass(), null,
            (delegate*<CDlgSm3*, CDataExchange*, void>) &Sm3_DoDataExchange);
        ControlMembers(self, 192, 320);
        DialogTemplate(Sm3IDD, (1025, WcScroll), (1024, WcScroll), (1029, WcEdit), (1031, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* Sm3_GetThisMessageMap() => MessageMap(ref mapSm3, DialogGetThisMessageMap());

    // ---- CDlgSpdtSwitch: brushes +168/+176/+184/+192, the switch position at +200 ----

    internal static CDlgSpdtSwitch* SpdtSwitch_Construct(CDlgSpdtSwitch* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, SpdtSwitchIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classSpdtSwitch, "CDlgSpdtSwitch", 204, SpdtSwitch_GetBaseClass(), null,
            (delegate*<CDlgSpdtSwitch*, CDataExchange*, void>) &SpdtSwitch_DoDataExchange,
            (delegate*<CDlgSpdtSwitch*, int>) &SpdtSwitch_OnInitDialog);
        DialogTemplate(SpdtSwitchIDD);
        return self;
    }

    internal static AFX_MSGMAP* SpdtSwitch_GetThisMessageMap() => MessageMap(ref mapSpdtSwitch, DialogGetThisMessageMap());

    // Shows switch position -1 (none), 1 or 2: it is kept at +200 and the dialog repainted with the matching brush.
    internal static void SpdtSwitch_ShowPosition(CDlgSpdtSwitch* dialog, int position)
    {
        *(int*) ((byte*) dialog + 200) = position;
        InvalidateRect(((CWnd*) dialog)->hWnd, null, 1);
    }

    // ---- CDlgTdcHelp: six texts +168..+188 ----

    internal static CDlgTdcHelp* TdcHelp_Construct(CDlgTdcHelp* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, TdcHelpIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classTdcHelp, "CDlgTdcHelp", 192, TdcHelp_GetBaseClass(), null,
            (delegate*<CDlgTdcHelp*, CDataExchange*, void>) &TdcHelp_DoDataExchange);
        DialogTemplate(TdcHelpIDD, (1452, WcEdit), (1453, WcEdit), (1454, WcEdit), (1455, WcEdit), (1456, WcEdit), (1457, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* TdcHelp_GetThisMessageMap() => MessageMap(ref mapTdcHelp, DialogGetThisMessageMap());

    // ---- CDlgDDHelp (DialogsAttToLRpt.cs): texts +168/+172 shown in 1129/1458, brushes +176..+200 ----

    internal static CDlgDDHelp* DDHelpConstruct(CDlgDDHelp* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, DDHelpIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classDDHelp, "CDlgDDHelp", 208, DDHelpBaseClass(), null,
            (delegate*<CDlgDDHelp*, CDataExchange*, void>) &DDHelpDoDataExchange,
            (delegate*<CDlgDDHelp*, int>) &DDHelpOnInitDialog);
        DialogTemplate(DDHelpIDD, (1129, WcStatic), (1458, WcStatic));
        return self;
    }

    internal static AFX_MSGMAP* DDHelpGetThisMessageMap() => MessageMap(ref mapDDHelp, DialogGetThisMessageMap());
}
