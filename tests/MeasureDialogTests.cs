/*
 * Drives the measurement dialogs and property pages in Module1 on raw arena memory. Each test
 * calls a construct function, creates the dialog from a template id where needed, sets controls
 * and reads members back at fixed byte offsets. The measurement-base tests work on a
 * CDlgMeasureBase embedded at byte 240 of its page and read each channel's settings through
 * Channel. The calculation-page tests build a CSheetMintern whose ints at offsets 224 and 228 the
 * page copies while it initialises and again when it is made active.
 */
using Xunit;
using static Native;

public unsafe class MeasureDialogTests
{
    /// <summary>
    /// Casts any dialog to CDialog and creates it from the given template id, asserting a result of
    /// 1.
    /// </summary>
    private static void Open(void* dialog, int idd) => Assert.Equal(1, Module1.DialogCreate((CDialog*) dialog, (uint) idd, null));

    // A power meter channel's setting as the setters keep it: frequency, aperture, averaging, filter.
    private static (double, double, int, int) Channel(void* state, int chn)
    {
        // Each channel record is 24 bytes and follows an 8-byte lead: two doubles, then ints at 16
        // and 20. For example, channel 1 of a state at b + 24 starts at b + 56.
        byte* c = (byte*) state + 8 + chn * 24;
        return (*(double*) c, *(double*) (c + 8), *(int*) (c + 16), *(int*) (c + 20));
    }

    private static CDlgAtt* OpenAtt()
    {
        CDlgAtt* dialog = Module1.AttConstruct(New<CDlgAtt>(196), null);
        Open(dialog, Module1.AttIDD);
        return dialog;
    }

    [Fact]
    public void J28_AttenuatorDialog()
    {
        CDlgAtt* dialog = OpenAtt();
        Control(dialog, 1187).Check = 1;
        Control(dialog, 1188).Text = "10 dB";
        Control(dialog, 1207).Text = "SN 1234";
        Control(dialog, 1210).Text = "calibrated";
        Module1.UpdateWindow(((CWnd*) dialog)->hWnd);
        Module1.AttUpdate(dialog);
        // A check on 1187 becomes int 1 at offset 168, and AttUpdate copies the three edit texts
        // into the CStrings at 172, 176 and 192.
        Assert.Equal(1, Int(dialog, 168));
        Assert.Equal(("10 dB", "SN 1234", "calibrated"), (Text(dialog, 172), Text(dialog, 176), Text(dialog, 192)));
        // AttUpdate also marks the dialog's window as needing a repaint.
        Assert.True(Module1.Wnd(((CWnd*) dialog)->hWnd).Invalid);
    }

    [Fact]
    public void AttenuatorDialogRefusesTextPastItsLimit()
    {
        CDlgAtt* dialog = OpenAtt();
        Control(dialog, 1211).Text = new string('9', 10);
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) dialog, 1));
        Control(dialog, 1211).Text = new string('9', 11);
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) dialog, 1));
        // Ten digits pass and eleven fail, and the message names 10 as the limit.
        Assert.Contains("10", Module1.LastDdvMessage);
    }

    private static CDlgAnalyzer* OpenAnalyzer()
    {
        // CreateDlgAnalyzer returns an untyped object, which is cast to the page type and created
        // with the analyzer template.
        CDlgAnalyzer* page = (CDlgAnalyzer*) Module1.CreateDlgAnalyzer();
        Open(page, Module1.DlgAnalyzerIDD);
        return page;
    }

    [Fact]
    public void J31_AnalyzerPage()
    {
        CDlgAnalyzer* page = OpenAnalyzer();
        Assert.Equal("1", Control(page, 1018).Text);
        Control(page, 1018).Text = "12";
        Control(page, 1057).Check = 0;
        Control(page, 1058).Check = 1;
        Module1.DlgAnalyzerSyncScroll(page);
        // SyncScroll reads 1018 into the int at offset 1696. With the second radio of 1057 and
        // 1058 checked, it writes 1 into the int at 376.
        Assert.Equal((12, 1), (Int(page, 1696), Int(page, 376)));
        // Scroll bar 1022 moves to 12 with arrow state 0. The other cases in these files give
        // state 1 at the low end of 1 and state 2 at the top of 30.
        Assert.Equal((12, 0), (Control(page, 1022).ScrollPos, Control(page, 1022).Arrows));
        Module1.DlgAnalyzerUpdateScrollArrows(page, 1, (CScrollBar*) Module1.WndGetDlgItem((CWnd*) page, 1022));
        Assert.Equal(1, Control(page, 1022).Arrows);

        Module1.SetAnalyzerControlsMode(page, 0);
        // Mode 0 hides controls 1376, 1059 and 1130 together, and mode 5 shows all three.
        Assert.False(Visible(page, 1376) || Visible(page, 1059) || Visible(page, 1130));
        Module1.SetAnalyzerControlsMode(page, 5);
        Assert.True(Visible(page, 1376) && Visible(page, 1059) && Visible(page, 1130));
    }

    [Fact]
    public void AnalyzerDataSetStaysWithinOneToThirty()
    {
        CDlgAnalyzer* page = OpenAnalyzer();
        Control(page, 1018).Text = "30";
        Module1.DlgAnalyzerSyncScroll(page);
        // 30 is the top value: the scroll position is 30 and the arrow state is 2.
        Assert.Equal((30, 2), (Control(page, 1022).ScrollPos, Control(page, 1022).Arrows));
        Control(page, 1018).Text = "0";
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) page, 1));
        // 0 is below the range, so the update fails and the message names the range 1 and 30.
        Assert.Contains("1 and 30", Module1.LastDdvMessage);
    }

    [Fact]
    public void J37_DebugDialog()
    {
        CDlgDbg* dialog = Module1.DbgConstruct(New<CDlgDbg>(176), null);
        Open(dialog, Module1.DbgIDD);
        SetText(dialog, 168, "trace 1");
        Module1.DbgRefresh(dialog);
        // While the byte at offset 172 is 0, DbgRefresh leaves control 1350 empty.
        Assert.Equal("", Control(dialog, 1350).Text);
        *((byte*) dialog + 172) = 1;
        Module1.DbgRefresh(dialog);
        // Once that byte is 1, DbgRefresh copies the CString at 168 into control 1350 and requests
        // a repaint.
        Assert.Equal("trace 1", Control(dialog, 1350).Text);
        Assert.True(Module1.Wnd(((CWnd*) dialog)->hWnd).Invalid);
        Control(dialog, 1350).Text = new string('x', 1001);
        // A text of 1001 characters fails validation.
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) dialog, 1));
    }

    [Fact]
    public void J39_DayDialog()
    {
        CDlgExDay* dialog = Module1.ExDayConstruct(New<CDlgExDay>(336), null);
        Open(dialog, Module1.ExDayIDD);
        // Creation sets the int at offset 332 to 1.
        Assert.Equal(1, Int(dialog, 332));
        Int(dialog, 332) = 0;
        Module1.ExDayToggle(dialog);
        // ExDayToggle on 0 sets both 168 and 332 to 1 and requests a repaint.
        Assert.Equal((1, 1), (Int(dialog, 168), Int(dialog, 332)));
        Assert.True(Module1.Wnd(((CWnd*) dialog)->hWnd).Invalid);
        Int(dialog, 168) = 5;
        Module1.ExDayToggle(dialog);
        // Starting from 5, the toggle gives 0, so any non-zero value counts as set.
        Assert.Equal(0, Int(dialog, 168));
    }

    [Fact]
    public void J40_ReportListDialog()
    {
        CDlgLRpt* dialog = Module1.LRptConstruct(New<CDlgLRpt>(180), null);
        Open(dialog, Module1.LRptIDD);
        // Control 1 starts disabled on this layout.
        Assert.False(Enabled(dialog, 1));
        Control(dialog, 1270).Items.AddRange(new[] { "daily", "weekly" });
        Control(dialog, 1270).CurSel = 1;
        Module1.LRptOnSelChange(dialog);
        Assert.Equal("weekly", Text(dialog, 168));
        Control(dialog, 1270).CurSel = -1;
        Module1.LRptOnSelChange(dialog);
        // A selection of -1 leaves the CString at 168 as it was.
        Assert.Equal("weekly", Text(dialog, 168));
        Control(dialog, 1270).Text = "monthly";
        (Control(dialog, 1240).Check, Control(dialog, 1241).Check) = (0, 1);
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) dialog, 1));
        // The update takes the combo box's edit text instead of a list item. With the second radio
        // checked, it writes 1 at offset 172.
        Assert.Equal(("monthly", 1), (Text(dialog, 168), Int(dialog, 172)));

        CDlgLRpt* other = Module1.LRptConstruct(New<CDlgLRpt>(180), null);
        Int(other, 176) = 1;
        Open(other, Module1.LRptIDD);
        // Setting the int at 176 before creation makes initialisation hide 1270 and 2 and enable
        // 1.
        Assert.False(Visible(other, 1270) || Visible(other, 2));
        Assert.True(Enabled(other, 1));
    }

    [Fact]
    public void J41_MessageInfoAndSmallDialogs()
    {
        CDlgMessage* message = Module1.MessageConstruct(New<CDlgMessage>(188), null);
        SetText(message, 184, "Measurement done");
        Open(message, Module1.MessageIDD);
        // The CString at 184 is set before creation, and initialisation pushes it into control
        // 1370.
        Assert.Equal("Measurement done", Control(message, 1370).Text);

        CDlgInfo* info = Module1.InfoConstruct(New<CDlgInfo>(300), null);
        Open(info, Module1.InfoIDD);
        // Creation attaches the CWnd member at offset 168 to control 1129.
        Assert.Equal(Control(info, 1129).Handle, ((CWnd*) ((byte*) info + 168))->hWnd);
        Control(info, 1129).Text = "info";
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) info, 1));
        Assert.Equal("info", Text(info, 296));
        Control(info, 1129).Text = new string('i', 201);
        // 201 characters are refused.
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) info, 1));

        CDlgHexConvert* hex = Module1.HexConvertConstruct(New<CDlgHexConvert>(172), null);
        Open(hex, Module1.HexConvertIDD);
        (Control(hex, 1314).Check, Control(hex, 1315).Check) = (0, 1);
        Module1.HexConvertOnChange(hex);
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) hex, 1));
        // With the second radio checked, the int at 168 becomes 1.
        Assert.Equal(1, Int(hex, 168));

        CDlgAvgFactor* avg = Module1.AvgFactorConstruct(New<CDlgAvgFactor>(232), null);
        Open(avg, Module1.AvgFactorIDD);
        // Creation attaches the CWnd member at offset 168 of this dialog to control 1128.
        Assert.Equal(Control(avg, 1128).Handle, ((CWnd*) ((byte*) avg + 168))->hWnd);
        Open(Module1.LoadListHlpConstruct(New<CDlgLoadListHlp>(168), null), Module1.LoadListHlpIDD);
    }

    [Fact]
    public void J45_MeasurementBase()
    {
        // The 4088-byte page embeds its CDlgMeasureBase at offset 240, and b points at that base.
        CDlgMeasureFreq* page = Module1.MeasureFreqConstruct(New<CDlgMeasureFreq>(4088));
        CDlgMeasureBase* b = (CDlgMeasureBase*) ((byte*) page + 240);
        (Int(b, 1224), Int(b, 1232), Int(b, 1236)) = (0, 1, 1);
        Assert.True(Module1.MeasureBaseSetFrequency(b, 1e9));
        Assert.True(Module1.MeasureBaseSetAperture(b, 0.02, 4, 0.05, 8));
        Assert.True(Module1.MeasureBaseSetFilter(b, 3));
        Assert.Equal((1e9, 0.02, 4, 3), Channel((byte*) b + 24, 0));
        // Both channel records receive frequency 1e9 and filter 3. Each gets its own aperture and
        // averaging pair: 0.02 with 4, and 0.05 with 8.
        Assert.Equal((1e9, 0.05, 8, 3), Channel((byte*) b + 100, 1));
        (Int(b, 1232), Int(b, 1236)) = (0, 2);
        Assert.False(Module1.MeasureBaseSetFilter(b, 5));
        // With (0, 2) at 1232 and 1236, SetFilter returns false but still stores 5 in channel 0.
        Assert.Equal(5, Channel((byte*) b + 24, 0).Item4);

        Module1.MeasureBaseSetChannelValue(b, (powermeter_channel_t) 1, 0.8);
        Module1.MeasureBaseSetChannelValue(b, (powermeter_channel_t) 0, 100.5);
        // A value of 0.8 on channel 1 and 100.5 on channel 0 are both dropped, so their doubles at
        // 1056 and 1016 stay 0.
        Assert.Equal((0.0, 0.0), (*(double*) ((byte*) b + 1056), *(double*) ((byte*) b + 1016)));
        Module1.MeasureBaseSetChannelValue(b, (powermeter_channel_t) 1, 1.005);
        // A value of 1.005 on channel 1 is kept at offset 1056.
        Assert.Equal(1.005, *(double*) ((byte*) b + 1056));

        CDlgMeasureLevel* level = Module1.MeasureLevelConstruct(New<CDlgMeasureLevel>(1480));
        CDlgMeasureBase* lb = (CDlgMeasureBase*) ((byte*) level + 240);
        Module1.MeasureBaseSetChannelValue(lb, (powermeter_channel_t) 1, 0.5);
        // On the level page the base accepts 0.5 on channel 1, which the frequency page dropped at
        // 0.8, so the accepted range depends on the page.
        Assert.Equal(0.5, *(double*) ((byte*) lb + 1056));
    }

    [Fact]
    public void MeasureBaseWithAnUnknownReferenceSourceFails()
    {
        CDlgMeasureFreq* page = Module1.MeasureFreqConstruct(New<CDlgMeasureFreq>(4088));
        CDlgMeasureBase* b = (CDlgMeasureBase*) ((byte*) page + 240);
        (Int(b, 1224), Int(b, 1232), Int(b, 1236)) = (1, 2, 0);
        // With (1, 2, 0), SetFrequency returns false.
        Assert.False(Module1.MeasureBaseSetFrequency(b, 50e6));
        Assert.Equal(50e6, Channel((byte*) b + 24, 1).Item1);
        Assert.Equal(0.0, Channel((byte*) b + 24, 0).Item1);
        // Only channel 1 of the first record receives 50e6. Channel 0 of both records keeps 0.
        Assert.Equal(0.0, Channel((byte*) b + 100, 0).Item1);
    }

    [Fact]
    public void J46_FrequencyMeasurementPage()
    {
        CDlgMeasureFreq* page = Module1.MeasureFreqConstruct(New<CDlgMeasureFreq>(4088));
        Open(page, Module1.MeasureFreqIDD);
        Control(page, 1057).Check = 0;
        Control(page, 1058).Check = 1;
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) page, 1));
        // With the second radio of 1057 and 1058 checked, the int at 424 becomes 1.
        Assert.Equal(1, Int(page, 424));
        Int(page, 248) = 1;
        Control(page, 1058).Check = 0;
        Module1.WndUpdateData((CWnd*) page, 1);
        // While the int at 248 is 1, the update leaves 424 alone even with 1058 cleared.
        Assert.Equal(1, Int(page, 424));
        Int(page, 248) = 0;

        // Sizes the double array at 1544 to 3 and the result array at 2144 to 5. Their counts then
        // show at 1552 and 2152, each 8 bytes into its array.
        Module1.DoubleArraySetSize((CArray<double, double>*) ((byte*) page + 1544), 3, -1);
        Module1.ResultArraySetSize((qp*) ((byte*) page + 2144), 5, -1);
        (Int(page, 1312), Int(page, 1284), Int(page, 1328)) = (4, 1, 9);
        int iMax, kMax;
        Module1.MeasureFreqGetRange(page, &iMax, &kMax, 2);
        // With 4, 1 and 9 at offsets 1312, 1284 and 1328 and argument 2, GetRange gives iMax 3 and
        // kMax 4.
        Assert.Equal((3, 4), (iMax, kMax));
        Int(page, 1224) = 1;
        Module1.MeasureFreqClearResults(page, 0);
        // While 1224 is 1, ClearResults keeps the three doubles.
        Assert.Equal(3, Int(page, 1552));
        Int(page, 1224) = 0;
        Module1.MeasureFreqClearResults(page, 0);
        // While 1224 is 0, ClearResults empties both arrays and resets the int at 1328. It also
        // hides control 1165.
        Assert.Equal((0, 0, 0), (Int(page, 1552), Int(page, 2152), Int(page, 1328)));
        Assert.False(Visible(page, 1165));

        Module1.UpdateWindow(((CWnd*) page)->hWnd);
        Module1.MeasureFreqToggleView(page);
        // The first toggle sets 1228 to 1 and requests a repaint.
        Assert.Equal(1, Int(page, 1228));
        Assert.True(Module1.Wnd(((CWnd*) page)->hWnd).Invalid);
        Module1.MeasureFreqToggleView(page);
        // Toggling back to 0 moves focus to control 1156.
        Assert.Equal((0, Control(page, 1156).Handle), (Int(page, 1228), Module1.FocusWindow));

        Module1.MeasureFreqDisableControls(page);
        Assert.False(Enabled(page, 1014) || Enabled(page, 1418));
        // Controls 1014 and 1418 are disabled, while 1015 stays enabled and receives focus.
        Assert.Equal((true, Control(page, 1015).Handle), (Enabled(page, 1015), Module1.FocusWindow));

        (Int(page, 1552), Int(page, 1524), Int(page, 1332)) = (7, 0, 4);
        (Int(page, 2272), Int(page, 2292)) = (7, 3);
        int next = -1;
        // With a count of 7 at 1552, 0 at 1524, 4 at 1332, and 7 and 3 at 2272 and 2292, the
        // search returns 0 and writes next = 1.
        Assert.Equal(0, Module1.MeasureFreqFindNextIndex(page, &next));
        Assert.Equal(1, next);
        (Int(page, 2292), Int(page, 2312), Int(page, 2332)) = (7, 7, 7);
        // Once 2292, 2312 and 2332, each 20 bytes apart, also hold 7, the search returns 1.
        Assert.Equal(1, Module1.MeasureFreqFindNextIndex(page, &next));

        Module1.UpdateWindow(((CWnd*) page)->hWnd);
        Module1.MeasureFreqOnListSelect(page);
        Assert.True(Module1.Wnd(((CWnd*) page)->hWnd).Invalid);
        // OnListSelect requests a repaint, and the factor is checked to 12 decimal places.
        Assert.Equal(4.54e-05, Module1.MeasureFreqGetFactor(page), 12);
    }

    /// <summary>
    /// Writes the channel and value into the sheet at 224 and 228 before adding the page. The sheet
    /// is created so that the page initialises inside it, and the sheet is returned through the out
    /// parameter for later changes.
    /// </summary>
    private static CDlgCalculationLevelFreq* OpenCalculationSheet(int channel, int value, out CSheetMintern* sheet)
    {
        sheet = Module1.SheetMinternConstruct(New<CSheetMintern>(236));
        (Int(sheet, 224), Int(sheet, 228)) = (channel, value);
        CDlgCalculationLevelFreq* page = Module1.CalcLevelFreqConstruct(New<CDlgCalculationLevelFreq>(216));
        Module1.SheetAddPage((CPropertySheet*) sheet, (CPropertyPage*) page);
        Assert.Equal(1, Module1.SheetCreate((CPropertySheet*) sheet, null));
        return page;
    }

    [Fact]
    public void J47_LevelFrequencyCalculationPage()
    {
        CDlgCalculationLevelFreq* page = OpenCalculationSheet(1, 0, out _);
        Module1.Window window = Module1.Wnd(((CWnd*) page)->hWnd);
        // Creation starts timer 1 and sets 196 and 208 to 1 and 212 to 0.
        Assert.Contains(1u, window.Timers);
        Assert.Equal((1, 1, 0), (Int(page, 196), Int(page, 208), Int(page, 212)));
        // The module state holds a pointer at offset 4, and the int at offset 604 of the block it
        // points to reads 1.
        Assert.Equal(1, Int((void*) Int(Module1.AfxGetModuleState(), 4), 604));

        Module1.WndUpdateData((CWnd*) page, 0);
        // For channel 1, pushing data out checks 1074.
        Assert.Equal(1, Control(page, 1074).Check);
        Control(page, 1073).Check = 1;
        Control(page, 1074).Check = 0;
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) page, 1));
        // Checking 1073 instead gives 0 at offset 204.
        Assert.Equal(0, Int(page, 204));
        // Code 6 must return a non-null brush.
        Assert.True(Module1.CalcLevelFreqOnCtlColor(page, null, null, 6) != null);
    }

    [Fact]
    public void CalculationPageTakesItsValuesFromItsSheet()
    {
        CDlgCalculationLevelFreq* page = OpenCalculationSheet(1, 42, out CSheetMintern* sheet);
        // Initialisation stores the sheet pointer at 200, the sheet's channel at 204 and its value
        // at 192.
        Assert.Equal(((int) sheet, 1, 42), (Int(page, 200), Int(page, 204), Int(page, 192)));
        (Int(sheet, 224), Int(sheet, 228), Int(page, 208)) = (0, 17, 0);
        Assert.Equal(1, Module1.CalcLevelFreqOnSetActive(page));
        // After the sheet changes to channel 0 and value 17, OnSetActive returns 1, copies both
        // again and sets 208 back to 1.
        Assert.Equal((0, 17, 1), (Int(page, 204), Int(page, 192), Int(page, 208)));
    }
}
