/*
 * Tests the sensor and option dialogs and two sensor property pages on raw arena memory. Each test
 * calls single handlers directly and then checks members, control styles, timers, focus or
 * LastDdvMessage. Plain dialogs go through Open. The pages go through Sheet, which writes the
 * channel into the sheet before creating it so that the pages can read it during initialisation.
 * The last tests set the int at the sheet's offset 232, which makes both pages refuse to be left.
 */
using Xunit;
using static Native;

public unsafe class SensorDialogTests
{
    /// <summary>
    /// Reads the GDI object whose handle sits 4 bytes into the brush wrapper into a 12-byte
    /// LOGBRUSH, and returns the colour field at offset 4.
    /// </summary>
    private static uint BrushColour(void* brush)
    {
        byte* logBrush = stackalloc byte[12];
        Module1.GetObjectA((void*) Int(brush, 4), 12, logBrush);
        return *(uint*) (logBrush + 4);
    }

    /// <summary>
    /// Returns the same pointer, so that construction and creation can be nested in one expression.
    /// </summary>
    private static T* Open<T>(T* dialog, int idd) where T : unmanaged
    {
        Assert.Equal(1, Module1.DialogCreate((CDialog*) dialog, (uint) idd, null));
        return dialog;
    }

    // A CSheetMintern (or CSheetSintern) on the given channel, holding the pages.
    private static CWnd* Sheet(int channel, bool sintern, params void*[] pages)
    {
        // The same 236-byte block is constructed as either sheet type. The channel is written only
        // after construction, so the constructor cannot overwrite it.
        CPropertySheet* sheet = New<CPropertySheet>(236);
        if (sintern)
            Module1.SheetSinternConstruct((CSheetSintern*) sheet);
        else
            Module1.SheetMinternConstruct((CSheetMintern*) sheet);
        Int(sheet, 224) = channel;
        foreach (void* page in pages)
            Module1.SheetAddPage(sheet, (CPropertyPage*) page);
        Assert.Equal(1, Module1.SheetCreate(sheet, null));
        return (CWnd*) sheet;
    }

    [Fact]
    public void J32_NrvdDialog()
    {
        CDlgNrvd* dialog = Open(Module1.Nrvd_Construct(New<CDlgNrvd>(716), null), Module1.NrvdIDD);
        Control(dialog, 1018).Text = "12";
        Control(dialog, 1021).Text = "30";
        Int(dialog, 712) = 1;
        Module1.Nrvd_OnChangeValues(dialog);
        // With the flag at 712 set, OnChangeValues reads 1018 and 1021 into the ints at 704 and
        // 708.
        Assert.Equal((12, 30), (Int(dialog, 704), Int(dialog, 708)));
        Assert.Equal((12, 0), (Control(dialog, 1022).ScrollPos, Control(dialog, 1022).Arrows));
        // Scroll bars 1022 and 1023 follow the values: arrow state 0 at 12 and state 2 at the top,
        // 30.
        Assert.Equal((30, 2), (Control(dialog, 1023).ScrollPos, Control(dialog, 1023).Arrows));

        // A value past the range is refused, and the bar still leaves one arrow usable.
        Control(dialog, 1018).Text = "40";
        Module1.Nrvd_OnChangeValues(dialog);
        Assert.Contains("between 1 and 30", Module1.LastDdvMessage);
        // The bar for 1018 keeps arrow state 2 after the refusal.
        Assert.Equal(2, Control(dialog, 1022).Arrows);
    }

    [Fact]
    public void J33_Sm3Dialog()
    {
        CDlgSm3* dialog = Open(Module1.Sm3_Construct(New<CDlgSm3>(456), null), Module1.Sm3IDD);
        Control(dialog, 1029).Text = "3";
        Control(dialog, 1031).Text = "30";
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) dialog, 1));
        // The update copies 1029 and 1031 into the ints at 448 and 452.
        Assert.Equal((3, 30), (Int(dialog, 448), Int(dialog, 452)));
        Int(dialog, 448) = 7;
        Module1.WndUpdateData((CWnd*) dialog, 0);
        // Pushing data out writes 7 back into control 1029.
        Assert.Equal("7", Control(dialog, 1029).Text);

        CScrollBar* first = (CScrollBar*) Module1.WndGetDlgItem((CWnd*) dialog, 1025), second = (CScrollBar*) Module1.WndGetDlgItem((CWnd*) dialog, 1024);
        Module1.Sm3_UpdateScrollArrows(dialog, 1, first);
        Module1.Sm3_UpdateScrollArrows(dialog, 30, second);
        // UpdateScrollArrows gives state 1 at the low end of 1 and state 2 at 30.
        Assert.Equal((1, 2), (Control(dialog, 1025).Arrows, Control(dialog, 1024).Arrows));
        Module1.Sm3_UpdateScrollArrows(dialog, 15, first);
        // A value inside the range, such as 15, gives state 0.
        Assert.Equal(0, Control(dialog, 1025).Arrows);

        Control(dialog, 1031).Text = "0";
        // 0 in 1031 is refused.
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) dialog, 1));
    }

    [Fact]
    public void J34_RecordDialog()
    {
        CDlgRecord* dialog = Open(Module1.Record_Construct(New<CDlgRecord>(604), null), Module1.RecordIDD);
        Control(dialog, 1244).Text = "Name";
        Control(dialog, 1245).Text = "Place";
        Module1.Record_OnChange1(dialog);
        Module1.Record_OnChange2(dialog);
        // Each change handler copies one control into its CString, 1244 to 560 and 1245 to 564.
        Assert.Equal(("Name", "Place"), (Text(dialog, 560), Text(dialog, 564)));

        (Control(dialog, 1057).Check, Control(dialog, 1058).Check) = (0, 1);
        Module1.Record_OnRadio1(dialog);
        (Control(dialog, 1240).Check, Control(dialog, 1241).Check) = (0, 1);
        Module1.Record_OnRadio2(dialog);
        // Each radio handler turns the second radio of its pair into 1 at 552 or 556.
        Assert.Equal((1, 1), (Int(dialog, 552), Int(dialog, 556)));

        Control(dialog, 1400).Check = 1;
        Module1.Record_OnCheckEnable(dialog);
        // Checking 1400 sets 600 to 1 and enables 1401. Unchecking reverses both.
        Assert.True(Int(dialog, 600) == 1 && Enabled(dialog, 1401));
        Control(dialog, 1400).Check = 0;
        Module1.Record_OnCheckEnable(dialog);
        Assert.True(Int(dialog, 600) == 0 && !Enabled(dialog, 1401));
        Control(dialog, 1307).Check = 1;
        Module1.Record_OnCheckOption(dialog);
        Assert.Equal(1, Int(dialog, 596));
        Control(dialog, 1307).Check = 2;
        Module1.Record_OnCheckOption(dialog);
        // Check 1 sets 596 to 1, and a check of 2 gives 0.
        Assert.Equal(0, Int(dialog, 596));

        // Eight characters at most in 1401.
        Control(dialog, 1401).Text = "123456789";
        Module1.Record_OnChange3(dialog);
        Assert.Contains("8 characters", Module1.LastDdvMessage);
        Control(dialog, 1401).Text = "1234";
        Module1.Record_OnChange4(dialog);
        // OnChange4 copies 1401 into the CString at 572.
        Assert.Equal("1234", Text(dialog, 572));

        // The CString at 576 is written directly so that OnRefresh has something to show in
        // control 1403.
        Module1.CStringSet((ATL.CStringT*) ((byte*) dialog + 576), "again");
        Module1.Record_OnNoAction(dialog);
        Module1.Record_OnRefresh(dialog);
        Assert.Equal("again", Control(dialog, 1403).Text);
        Module1.Record_OnEnd(dialog);
        // OnEnd closes the dialog with result 1273.
        Assert.Equal(1273, Own(dialog).ModalResult);
    }

    [Fact]
    public void J35_OptionDialogs()
    {
        CDlgOptLb* lb = Open(Module1.OptLb_Construct(New<CDlgOptLb>(324), null), Module1.OptLbIDD);
        Control(lb, 1005).Text = "label";
        Control(lb, 1006).Text = "COM1";
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) lb, 1));
        // The update copies 1005 and 1006 into the CStrings at 168 and 184, and creation sets a
        // text limit of 40 on control 1007.
        Assert.Equal(("label", "COM1"), (Text(lb, 168), Text(lb, 184)));
        Assert.Equal(40, Control(lb, 1007).LimitText);

        Module1.OptLb_OnSetFocus2(lb);
        // Focus entering the second field shows 1104 and sets 320 to 1. Losing focus hides 1104
        // and clears 320.
        Assert.True(Visible(lb, 1104) && Int(lb, 320) == 1);
        Module1.OptLb_OnKillFocus2(lb);
        Assert.True(!Visible(lb, 1104) && Int(lb, 320) == 0);
        Module1.OptLb_OnKillFocus5(lb);
        Assert.False(Visible(lb, 1107));
        Module1.OptLb_OnSetFocus5(lb);
        Assert.True(Visible(lb, 1107));
        // The CComboBox member at offset 192 is attached to control 1006.
        Module1.ComboBoxShowDropDown((CComboBox*) ((byte*) lb + 192), 1);
        Assert.True(Control(lb, 1006).DroppedDown);
        Module1.OptLb_HideDropDown(lb);
        Assert.False(Control(lb, 1006).DroppedDown);
        Control(lb, 1005).Text = new string('x', 21);
        // 21 characters in 1005 are refused.
        Assert.Equal(0, Module1.WndUpdateData((CWnd*) lb, 1));

        CDlgOptDr* dr = Open(Module1.OptDr_Construct(New<CDlgOptDr>(184), null), Module1.OptDrIDD);
        Control(dr, 1012).Text = "first";
        Assert.Equal(1, Module1.WndUpdateData((CWnd*) dr, 1));
        Assert.Equal("first", Text(dr, 168));
    }

    [Fact]
    public void J36_TdcHelpDialog()
    {
        CDlgTdcHelp* dialog = Open(Module1.TdcHelp_Construct(New<CDlgTdcHelp>(192), null), Module1.TdcHelpIDD);
        Control(dialog, 1452).Text = "a";
        Module1.TdcHelp_OnChange1(dialog);
        Control(dialog, 1455).Text = "b";
        Module1.TdcHelp_OnChange2(dialog);
        Control(dialog, 1457).Text = "f";
        Module1.TdcHelp_OnChange6(dialog);
        // Each change handler copies one control into its own CString: 1452 to 168, 1455 to 172
        // and 1457 to 188.
        Assert.Equal(("a", "b", "f"), (Text(dialog, 168), Text(dialog, 172), Text(dialog, 188)));
        Control(dialog, 1453).Text = new string('x', 21);
        Module1.TdcHelp_OnChange3(dialog);
        // 21 characters in 1453 are refused, and the message names 20 characters.
        Assert.Contains("20 characters", Module1.LastDdvMessage);
    }

    [Fact]
    public void J38_ColourHelpDialogs()
    {
        CDlgDDHelp* help = Module1.DDHelpConstruct(New<CDlgDDHelp>(208), null);
        Module1.CStringSet((ATL.CStringT*) ((byte*) help + 168), "help");
        Module1.CStringSet((ATL.CStringT*) ((byte*) help + 172), "more");
        Open(help, Module1.DDHelpIDD);
        // The two CStrings set before creation appear in controls 1129 and 1458.
        Assert.Equal(("help", "more"), (Control(help, 1129).Text, Control(help, 1458).Text));
        Assert.Equal((0xFFFFFFu, 0xFF00u, 0xFFu, 0xFF8080u),
            (BrushColour((byte*) help + 176), BrushColour((byte*) help + 184), BrushColour((byte*) help + 192), BrushColour((byte*) help + 200)));

        CDlgSpdtSwitch* spdt = Open(Module1.SpdtSwitch_Construct(New<CDlgSpdtSwitch>(204), null), Module1.SpdtSwitchIDD);
        // Creation sets the position at 200 to -1.
        Assert.Equal(-1, Int(spdt, 200));
        Module1.SpdtSwitch_OnPosition1(spdt);
        Assert.Equal(1, Int(spdt, 200));
        Module1.SpdtSwitch_OnPosition2(spdt);
        // Each position handler stores its number, and the second one requests a repaint.
        Assert.True(Int(spdt, 200) == 2 && Own(spdt).Invalid);
        Module1.SpdtSwitch_OnReset(spdt);
        Assert.Equal(-1, Int(spdt, 200));
    }

    [Fact]
    public void J42_SensorServicePage()
    {
        CDlgNrpSensorService* page = (CDlgNrpSensorService*) Module1.NrpSensorService_CreateObject();
        CWnd* sheet = Sheet(1, false, page);
        // The page stores the sheet's channel, 1, at 15064 and the sheet pointer at 380.
        Assert.Equal((1, (int) sheet), (Int(page, 15064), Int(page, 380)));
        // Before a run, 1090 is hidden, 1568 is -1 and 1452 is 1.
        Assert.True(!Visible(page, 1090) && Int(page, 1568) == -1 && Int(page, 1452) == 1);

        // The int at 2828 + 2672 (byte 5500) is set to 1 before OnStart.
        Int(page, 2828 + 2672) = 1;
        Module1.NrpSensorService_OnStart(page);
        Assert.True(Visible(page, 1090) && Visible(page, 1450));
        Assert.Contains(1u, Own(page).Timers);
        // OnStart shows 1090 and 1450, starts timer 1, sets 1444 to 1 and disables 1438.
        Assert.True(Int(page, 1444) == 1 && !Enabled(page, 1438) && Enabled(page, 1450));

        Control(page, 1443).Text = "ABCDE";
        Module1.NrpSensorService_OnChangeText(page);
        Assert.False(Enabled(page, 1438));
        Control(page, 1443).Text = "ABCDEF";
        Module1.NrpSensorService_OnChangeText(page);
        // 1438 stays disabled at five characters and is enabled at six.
        Assert.True(Enabled(page, 1438));

        Module1.NrpSensorService_OnSelectChannelA(page);
        // Choosing channel A sets 15068 to 1 and sets the page's channel and the sheet's channel
        // to 0.
        Assert.Equal((1, 0, 0), (Int(page, 15068), Int(page, 15064), Int(sheet, 224)));
        // It also clears the text in 1443 and disables 1450.
        Assert.True(Control(page, 1443).Text == "" && !Enabled(page, 1450));
        Module1.NrpSensorService_OnSelectChannelB(page);
        // Choosing channel B writes 1 back into the sheet and enables 1450 again.
        Assert.True(Int(sheet, 224) == 1 && Enabled(page, 1450));

        // A text past 20 characters keeps the page from being left.
        Control(page, 1443).Text = new string('x', 21);
        Assert.Equal(0, Module1.NrpSensorService_OnKillActive(page));
        Control(page, 1443).Text = "ABCDEF";
        Assert.Equal(1, Module1.NrpSensorService_OnKillActive(page));
        // Leaving the page stops the run: 1444 drops to 0 and no timers remain.
        Assert.True(Int(page, 1444) == 0 && Own(page).Timers.Count == 0);
    }

    [Fact]
    public void J43_SensorTestPage()
    {
        CDlgNrpSensorTest* page = (CDlgNrpSensorTest*) Module1.NrpSensorTest_CreateObject();
        Sheet(0, false, page);
        Module1.NrpSensorTest_ShowControls(page, 0);
        // Mode 0 hides 1316.
        Assert.False(Visible(page, 1316));
        Module1.NrpSensorTest_OnStart(page);
        foreach (int id in new[] { 1090, 1030, 1092, 1115, 1031, 1091, 1220, 1057, 1059, 1129, 1316 })
            Assert.True(Visible(page, id));
        Assert.Contains(1u, Own(page).Timers);
        Assert.Equal(1, *((byte*) page + 1441));
        // OnStart shows eleven controls, starts timer 1, sets the byte at 1441 to 1 and focuses
        // 1316.
        Assert.Equal(Control(page, 1316).Handle, Module1.FocusWindow);

        delegate*<CDlgNrpSensorTest*, void>[] handlers =
        {
            &Module1.NrpSensorTest_OnSelectItem0Set0, &Module1.NrpSensorTest_OnSelectItem1Set0,
            &Module1.NrpSensorTest_OnSelectItem2Set0, &Module1.NrpSensorTest_OnSelectItem3Set0,
            &Module1.NrpSensorTest_OnSelectItem0Set1, &Module1.NrpSensorTest_OnSelectItem1Set1,
            &Module1.NrpSensorTest_OnSelectItem2Set1, &Module1.NrpSensorTest_OnSelectItem3Set1,
        };
        (int item, int set) previous = (0, 0);
        for (int i = 0; i < 8; i++)
        {
            handlers[i](page);
            // Each handler writes its item (i % 4) and set (i / 4) into 1640 and 1644 and moves
            // the earlier pair to 1648 and 1652. For example, at i = 5 the expected values are (1,
            // 1, 0, 1).
            Assert.Equal((i % 4, i / 4, previous.item, previous.set), (Int(page, 1640), Int(page, 1644), Int(page, 1648), Int(page, 1652)));
            previous = (i % 4, i / 4);
        }

        Assert.Equal(1, Module1.NrpSensorTest_OnKillActive(page));
        // Leaving returns 1, clears the byte at 1441 and stops every timer.
        Assert.True(*((byte*) page + 1441) == 0 && Own(page).Timers.Count == 0);
    }

    [Fact]
    public void NrvdAcceptsOneToThirtyAndRefusesANegativeEntry()
    {
        CDlgNrvd* dialog = Open(Module1.Nrvd_Construct(New<CDlgNrvd>(716), null), Module1.NrvdIDD);
        Control(dialog, 1021).Text = "1";
        foreach ((string text, int expected) in new[] { ("1", 1), ("30", 1), ("0", 0), ("31", 0), ("-1", 0) })
        {
            Control(dialog, 1018).Text = text;
            // With 1021 at 1, the values 1 and 30 pass, while 0, 31 and -1 are each refused.
            Assert.Equal(expected, Module1.WndUpdateData((CWnd*) dialog, 1));
        }
    }

    [Fact]
    public void PageTakesItsChannelFromItsSheetElseZero()
    {
        CDlgNrpSensorService* page = (CDlgNrpSensorService*) Module1.NrpSensorService_CreateObject();
        CWnd* sheet = Sheet(1, true, page);
        // Inside a CSheetSintern, the sheet pointer is stored at 15060 and 380 stays 0, so the
        // offset used depends on the sheet type.
        Assert.Equal((1, (int) sheet, 0), (Int(page, 15064), Int(page, 15060), Int(page, 380)));

        CPropertySheet* other = Module1.SheetConstruct(New<CPropertySheet>(236));
        Int(other, 224) = 1;
        CDlgNrpSensorService* lone = (CDlgNrpSensorService*) Module1.NrpSensorService_CreateObject();
        Module1.SheetAddPage(other, (CPropertyPage*) lone);
        Module1.SheetCreate(other, null);
        // A plain CPropertySheet holding 1 at offset 224 still leaves the page's channel at 0, so
        // only the two sheet types have their channel read.
        Assert.Equal(0, Int(lone, 15064));
    }

    [Fact]
    public void PagesRefuseToBeLeftWhileTheSheetIsBusy()
    {
        CDlgNrpSensorService* service = (CDlgNrpSensorService*) Module1.NrpSensorService_CreateObject();
        CDlgNrpSensorTest* test = (CDlgNrpSensorTest*) Module1.NrpSensorTest_CreateObject();
        CWnd* sheet = Sheet(0, false, service, test);
        Module1.NrpSensorService_OnStart(service);
        Module1.NrpSensorTest_OnStart(test);

        // While the sheet's int at 232 is 1, both pages refuse to be left.
        Int(sheet, 232) = 1;
        Assert.Equal(0, Module1.NrpSensorService_OnKillActive(service));
        Assert.Equal(0, Module1.NrpSensorTest_OnKillActive(test));
        // The run stops even though the page stays.
        Assert.True(Int(service, 1444) == 0 && Own(service).Timers.Count == 0);
        Assert.True(*((byte*) test + 1441) == 0 && Own(test).Timers.Count == 0);
        Int(sheet, 232) = 0;
        // Once 232 is back at 0, the service page can be left again.
        Assert.Equal(1, Module1.NrpSensorService_OnKillActive(service));
    }
}
