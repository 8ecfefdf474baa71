// The program's terminal dialog, test generator page, transfer pages and dialogs with their read and
// write objects, the EEPROM data record and the text sizes (the parts of them the files reach).
using System;

internal unsafe partial class Module1
{
    internal const int TermIDD = 271, TestGenNrpIDD = 272, TransferReadIDD = 273, TransferWriteIDD = 274;

    private static CRuntimeClass* classTerm, classTestGenNrp, classTRD1, classTWR1, classTransferRead, classTransferWrite, classEpromData;
    private static AFX_MSGMAP* mapTerm, mapTestGenNrp, mapTRD1, mapTWR1, mapTransferRead, mapTransferWrite;

    internal static CDlgTerm* TermConstruct(CDlgTerm* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, TermIDD, pParent);
        *(int*) self = (int) ClassRecord(ref classTerm, "CDlgTerm", 188, DialogGetThisClass(), null, (delegate*<CDlgTerm*, CDataExchange*, void>) &TermDoDataExchange);
        DialogTemplate(TermIDD, (1188, WcCombo), (1210, WcEdit), (1304, WcEdit), (1207, WcEdit), (1208, WcEdit), (1, WcButton), (2, WcButton));
        return self;
    }

    internal static AFX_MSGMAP* TermGetThisMessageMap() => MessageMap(ref mapTerm, DialogGetThisMessageMap());

    // The two steps after the terminal's fields were read (the same pattern as the attenuator's);
    // what they do with the strings at +168..+184 is not shown.
    internal static void TermUpdateFirst(CDlgTerm* self)
    {
    }

    internal static void TermUpdateSecond(CDlgTerm* self)
    {
    }

    internal static CRuntimeClass* TestGenNrpGetThisClass() =>
        ClassRecord(ref classTestGenNrp, "CDlgTestGenNrp", 536, TestGenNrpGetBaseClass(), (delegate*<CObject*>) &TestGenNrpCreateObject,
            (delegate*<CDlgTestGenNrp*, CDataExchange*, void>) &TestGenNrpDoDataExchange, null,
            (delegate*<CDlgTestGenNrp*, int>) &TestGenNrpOnSetActive, (delegate*<CDlgTestGenNrp*, int>) &TestGenNrpOnKillActive);

    // CDlgTestGenNrp::CDlgTestGenNrp: the strings from +192 start empty, radio +220 and the active
    // flag +500 at 0.
    internal static CDlgTestGenNrp* TestGenNrpConstruct(CDlgTestGenNrp* self)
    {
        PropertyPageConstruct((CPropertyPage*) self, TestGenNrpIDD);
        *(int*) self = (int) TestGenNrpGetThisClass();
        DialogTemplate(TestGenNrpIDD, (1387, WcEdit), (1388, WcEdit), (1384, WcEdit), (1385, WcEdit), (1129, WcEdit),
            (1389, WcRadioFirst), (1390, WcRadio), (1392, WcEdit), (1391, WcEdit), (1130, WcEdit), (1396, WcEdit), (1397, WcEdit));
        return self;
    }

    internal static AFX_MSGMAP* TestGenNrpGetThisMessageMap() => MessageMap(ref mapTestGenNrp, PropertyPageGetThisMessageMap());

    // Put the page's controls into mode 0 (idle) when it is left; which controls is not shown.
    internal static void TestGenNrpSetMode(CDlgTestGenNrp* self, int mode)
    {
    }

    // The two buttons' action (choice 0 or 1); what it does is not shown.
    internal static void TestGenNrpButtonAction(CDlgTestGenNrp* self, int n)
    {
    }

    // Stop step when the page is left: its running flag (+500, set on activation) is cleared.
    internal static void TestGenNrpStop(CDlgTestGenNrp* self)
    {
        *(int*) ((byte*) self + 500) = 0;
    }

    // CDlgTRD1::CDlgTRD1(CWnd*): template 175, check 1123 (+168) and channel (+184) at 0.
    internal static CDlgTRD1* TRD1Construct(CDlgTRD1* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, 175, pParent);
        *(int*) self = (int) ClassRecord(ref classTRD1, "CDlgTRD1", 368, DialogGetThisClass(), null, (delegate*<CDlgTRD1*, CDataExchange*, void>) &TRD1DoDataExchange);
        DialogTemplate(175, (1123, WcCheck), (1184, WcStatic));
        return self;
    }

    internal static AFX_MSGMAP* TRD1GetThisMessageMap() => MessageMap(ref mapTRD1, DialogGetThisMessageMap());

    // CDlgTWR1::CDlgTWR1(CWnd*): template 1072, channel at +188.
    internal static CDlgTWR1* TWR1Construct(CDlgTWR1* self, CWnd* pParent)
    {
        DialogConstruct((CDialog*) self, 1072, pParent);
        *(int*) self = (int) ClassRecord(ref classTWR1, "CDlgTWR1", 192, DialogGetThisClass(), null, (delegate*<CDlgTWR1*, CDataExchange*, void>) &TWR1DoDataExchange);
        DialogTemplate(1072, (1184, WcStatic));
        return self;
    }

    internal static AFX_MSGMAP* TWR1GetThisMessageMap() => MessageMap(ref mapTWR1, DialogGetThisMessageMap());

    // CTransferWrite1Chn: its write dialog at +16, created at +20.
    internal static CTransferWrite1Chn* TransferWrite1ChnConstruct(CTransferWrite1Chn* self)
    {
        *(int*) ((byte*) self + 16) = (int) TWR1Construct((CDlgTWR1*) @new(192), null);
        return self;
    }

    // The transfer objects' base destructors: no member of theirs is shown to own anything.
    internal static void TReadDestruct(CDlgTRead* self)
    {
    }

    internal static void TWriteDestruct(CDlgTWrite* self)
    {
    }

    // Stop the read transfer when its page is left (1 = forced); nothing of it is shown.
    internal static void TReadStop(CDlgTRead* self, int flag)
    {
    }

    internal static CDlgTransferRead* TransferReadConstruct(CDlgTransferRead* self)
    {
        PropertyPageConstruct((CPropertyPage*) self, TransferReadIDD);
        *(int*) self = (int) ClassRecord(ref classTransferRead, "CDlgTransferRead", 376, PropertyPageGetThisClass(), null,
            (delegate*<CDlgTransferRead*, CDataExchange*, void>) &TransferReadDoDataExchange, null, null, (delegate*<CDlgTransferRead*, int>) &TransferReadOnKillActive);
        DialogTemplate(TransferReadIDD, (1184, WcStatic));
        return self;
    }

    internal static AFX_MSGMAP* TransferReadGetThisMessageMap() => MessageMap(ref mapTransferRead, PropertyPageGetThisMessageMap());

    // Start the read transfer on channel chn: its read object (+304) takes the channel and the
    // page's timer 1 runs.
    internal static void TransferReadStart(CDlgTransferRead* self, powermeter_channel_t chn)
    {
        TReadStart((CDlgTRead*) ((byte*) self + 304), chn);
        SetTimer(((CWnd*) self)->hWnd, 1, 2000, null);
    }

    internal static CDlgTransferWrite* TransferWriteConstruct(CDlgTransferWrite* self)
    {
        PropertyPageConstruct((CPropertyPage*) self, TransferWriteIDD);
        *(int*) self = (int) ClassRecord(ref classTransferWrite, "CDlgTransferWrite", 320, TransferWriteGetBaseClass(), null,
            (delegate*<CDlgTransferWrite*, CDataExchange*, void>) &TransferWriteDoDataExchange, null, null, (delegate*<CDlgTransferWrite*, int>) &TransferWriteOnKillActive);
        DialogTemplate(TransferWriteIDD, (1044, WcStatic), (1043, WcStatic), (1046, WcStatic), (1134, WcStatic), (1047, WcStatic),
            (1041, WcStatic), (1030, WcStatic), (1361, WcStatic), (1092, WcStatic), (1362, WcStatic), (1042, WcStatic), (1031, WcStatic),
            (1363, WcStatic), (1091, WcStatic), (1364, WcStatic), (1127, WcStatic), (1039, WcStatic), (1184, WcStatic),
            (1267, WcButton), (1266, WcButton));
        return self;
    }

    internal static AFX_MSGMAP* TransferWriteGetThisMessageMap() => MessageMap(ref mapTransferWrite, PropertyPageGetThisMessageMap());

    // Start the write transfer on channel chn: the page's timer 1 runs.
    internal static void TransferWriteStart(CDlgTransferWrite* self, powermeter_channel_t chn)
    {
        SetTimer(((CWnd*) self)->hWnd, 1, 2000, null);
    }

    // Moves control nID by size, in the dialog's client coordinates; a missing control is skipped.
    internal static void TransferWriteMoveControl(CDlgTransferWrite* self, int nID, CSize size)
    {
        Window w = DlgItem(((CWnd*) self)->hWnd, nID);
        if (w != null)
            MoveWindow(w.Handle, w.Left + size.cx, w.Top + size.cy, w.Right - w.Left, w.Bottom - w.Top, 1);
    }

    // CEpromData::CEpromData: +8, the cursor +12 and the value +16 start at 0 (the block comes zeroed).
    internal static CEpromData* EpromDataConstruct(CEpromData* self)
    {
        *(int*) self = (int) ClassRecord(ref classEpromData, "CEpromData", 40, EpromDataGetBaseClass(), (delegate*<CObject*>) &EpromDataCreateObject);
        return self;
    }

    // nDigits upper-case hex digits of the value, rounded, no separator. The fourth argument
    // (always 1) is not shown to mean anything and is left unused.
    internal static void val2asciihex(int pDest, double value, int nDigits, int arg4)
    {
        long v = (long) Math.Round(value);
        for (int i = nDigits - 1; i >= 0; i--, v >>= 4)
            ((sbyte*) pDest)[i] = (sbyte) "0123456789ABCDEF"[(int) (v & 15)];
    }

    internal static void asciihex2val(double* value, int pSrc, int nChars, int flag)
    {
        long v = 0;
        for (int i = 0; i < nChars; i++)
        {
            int c = ((sbyte*) pSrc)[i];
            v = v * 16 + (isdigit(c) != 0 ? c - '0' : isxdigit(c) != 0 ? (c | 0x20) - 'a' + 10 : 0);
        }
        *value = v;
    }

    // The text sizes: seven screen sizes (+8..+32), then the same seven for the printer (+36..+60),
    // scaled from 96 to 600 dots per inch.
    internal static void TextDefInitSizes(CTextDef* self)
    {
        int[] screen = { 8, 10, 12, 14, 16, 20, 24 };
        for (int i = 0; i < 7; i++)
        {
            *(int*) ((byte*) self + 8 + i * 4) = screen[i];
            *(int*) ((byte*) self + 36 + i * 4) = screen[i] * 600 / 96;
        }
    }
}
