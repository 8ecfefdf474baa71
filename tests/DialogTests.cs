/*
 * Tests the dialog classes in Module1 on raw arena memory from New, reading and writing their
 * members at fixed byte offsets through the Native helpers. Most tests follow one path. They
 * construct a dialog and create it from a template id, then set control text or checks through
 * Control. They then call WndUpdateData with 1 to copy control values into members, or with 0 to
 * push members back out to the controls. A return of 0 from WndUpdateData means a value was
 * refused, and some tests then read LastDdvMessage or FocusWindow to see which limit or control
 * was reported.
 */
using System.Linq;
using Xunit;
using static Native;

public unsafe class DialogTests
{
    [Fact]
    public void J22_BarGraph()
    {
        // Only 88 bytes of raw memory are taken here, and no constructor runs before the setters
        // work on it.
        CBargraph* bar = New<CBargraph>(88);
        // A maximum of 0 is stored as 1, with slice steps 0 and the fill flag 1.
        Module1.BargraphSetMaxValue(bar, 0);
        Assert.Equal((1, 0, 1), (bar->m_iMaxValue, bar->m_iSliceChangeSteps, bar->m_iFillNextBanner));
        // With 250 the maximum is kept as given, the minimum stays 0 and the slice steps become 2,
        // so the step count depends on the maximum.
        Module1.BargraphSetMaxValue(bar, 250);
        Assert.Equal((250, 0, 2), (bar->m_iMaxValue, bar->m_iMinValue, bar->m_iSliceChangeSteps));
        Module1.BargraphSetValue(bar, 120);
        Assert.Equal(120, bar->m_iValue);
    }

    [Fact]
    public void J24_BasicDialogLifecycle()
    {
        Module1.DlgAddConstruct(New<CDlgAdd>(340), null); // its class brings the template in
        // A generic CBasicDialog is built on the CDlgAdd template id, and the test below shows
        // that creation fails when that id has no template.
        CBasicDialog* dialog = Module1.BasicDialogConstruct(New<CBasicDialog>(180), Module1.DlgAddIDD, null);
        Assert.Equal(1, Module1.BasicDialogCreate(dialog, null));
        Assert.Equal((1, 1), (Module1.BasicDialogIsCreated(dialog), Module1.BasicDialogGetDoModal(dialog)));
        // Creating a second time on the same object returns 0, and DoModal returns 0 while the
        // window still exists.
        Assert.Equal(0, Module1.BasicDialogCreate(dialog, null));
        Assert.Equal(0, Module1.BasicDialogDoModal(dialog));
        Module1.BasicDialogDestroy(dialog);
        Assert.Equal(0, ((CWnd*) dialog)->hWnd);
        // Once destroy has cleared the handle, DoModal returns 2. IsCreated still reports 1 while
        // the modal flag drops to 0, so IsCreated does not follow the live handle.
        Assert.Equal(2, Module1.BasicDialogDoModal(dialog));
        Assert.Equal((1, 0), (Module1.BasicDialogIsCreated(dialog), Module1.BasicDialogGetDoModal(dialog)));
        Module1.BasicDialogDestruct(dialog);
    }

    [Fact]
    public void BasicDialogWithoutATemplateLeavesBothFlagsClear()
    {
        CBasicDialog* dialog = Module1.BasicDialogConstruct(New<CBasicDialog>(180), 9999, null);
        Assert.Equal(0, Module1.BasicDialogCreate(dialog, null));
        Assert.Equal((0, 0), (Module1.BasicDialogIsCreated(dialog), Module1.BasicDialogGetDoModal(dialog)));
    }

    /// <summary>
    /// Builds a CDlgAdd and creates it through the generic CDialog path with its own template id,
    /// failing the test unless creation returns 1.
    /// </summary>
    private static CDlgAdd* OpenDlgAdd()
    {
        CDlgAdd* dialog = Module1.DlgAddConstruct(New<CDlgAdd>(340), null);
        Assert.Equal(1, Module1.DialogCreate((CDialog*) dialog, Module1.DlgAddIDD, null));
        return dialog;
    }

    [Fact]
    public void J27_AddDialog()
    {
        CDlgAdd* dialog = OpenDlgAdd();
        Control(dialog, 1232).Text = "first";
        Control(dialog, 1241).Text = "last";
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) dialog, 1));
        // Controls 1232 and 1241 fill the CString members at offsets 168 and 276 when data flows
        // from controls to members.
        Assert.Equal(("first", "last"), (Text(dialog, 168), Text(dialog, 276)));

        // The member at offset 280 is written directly, without going through a control, so that
        // the restore handler has a value to push back out.
        Module1.CStringSet((ATL.CStringT*) ((byte*) dialog + 280), "saved");
        Module1.DlgAddRestoreFirst(dialog);
        Assert.Equal("saved", Control(dialog, 1236).Text);
        // DlgAddRestoreFirst copies that member into control 1236 and disables control 1303. The
        // second restore does the same with offset 328, control 1234 and control 1304.
        Assert.Equal(0, Module1.WndIsWindowEnabled(Module1.WndGetDlgItem((CWnd*) dialog, 1303)));
        Module1.CStringSet((ATL.CStringT*) ((byte*) dialog + 328), "again");
        Module1.DlgAddRestoreSecond(dialog);
        Assert.Equal("again", Control(dialog, 1234).Text);
        Assert.Equal(0, Module1.WndIsWindowEnabled(Module1.WndGetDlgItem((CWnd*) dialog, 1304)));
    }

    [Fact]
    public void AddDialogRefusesTextPastItsLimit()
    {
        CDlgAdd* dialog = OpenDlgAdd();
        Control(dialog, 1300).Text = new string('x', 31);
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) dialog, 1));
        Control(dialog, 1129).Text = new string('x', 31);
        // The same 31 characters pass in control 1300 but fail in control 1129, so the two
        // controls have different length limits. On failure, focus moves to the control that
        // failed.
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) dialog, 1));
        Assert.Equal(Control(dialog, 1129).Handle, Module1.FocusWindow);
        Module1.WndUpdateData((CWnd*) dialog, 0);
        // Pushing data out to the controls also sets a text limit of 30 on control 1232.
        Assert.Equal(30, Control(dialog, 1232).LimitText);
    }

    private static CDCCorrection* OpenDCCorrection()
    {
        CDCCorrection* dialog = Module1.DCCorrectionConstruct(New<CDCCorrection>(204), null);
        Assert.Equal(1, Module1.DialogCreate((CDialog*) dialog, Module1.DCCorrectionIDD, null));
        return dialog;
    }

    [Fact]
    public void J30_DcCorrectionDialog()
    {
        CDCCorrection* dialog = OpenDCCorrection();
        // Fills the four edit controls 1133 to 1136 in order. The value from 1134 ends up as a
        // double at offset 176.
        foreach ((int id, string text) in new[] { (1133, "0.25"), (1134, "-0.1"), (1135, "0.02"), (1136, "0") })
            Control(dialog, id).Text = text;
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) dialog, 1));
        Assert.Equal(-0.1, *(double*) ((byte*) dialog + 176));
        *(double*) ((byte*) dialog + 192) = -0.025;
        Module1.OnDCCorrectionMode2(dialog);
        Assert.Equal(2, *(int*) ((byte*) dialog + 200));
        Assert.Equal("-0.025", Control(dialog, 1136).Text);

        Module1.WndEnableWindow(Module1.WndGetDlgItem((CWnd*) dialog, 1316), 0);
        Module1.DCCorrectionNotifyFirst(dialog);
        Module1.DCCorrectionNotifySecond(dialog);
        // Both notify handlers run with control 1316 disabled and must not fail, and the message
        // map getter must return a non-null pointer.
        Assert.True(Module1.DCCorrectionGetMessageMap(dialog) != null);
    }

    [Fact]
    public void DcCorrectionRefusesValuesOutsideTheirRanges()
    {
        CDCCorrection* dialog = OpenDCCorrection();
        string[] values = { "0.3", "0", "0", "0" };
        foreach ((int id, string text) in new[] { 1133, 1134, 1135, 1136 }.Zip(values))
            Control(dialog, id).Text = text;
        // A value of 0.3 in 1133 is above its bound, and the validation message names 0.25 as that
        // bound.
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) dialog, 1));
        Assert.Contains("0.25", Module1.LastDdvMessage);
        Control(dialog, 1133).Text = "abc";
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) dialog, 1));
        Control(dialog, 1133).Text = "0";
        Control(dialog, 1136).Text = "-0.03";
        // Text that is not a number fails, and -0.03 in 1136 also fails even with 1133 back at a
        // valid 0.
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) dialog, 1));
    }
}
