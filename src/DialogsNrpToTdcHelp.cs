/*
 * Implements the handlers of several dialogs and property pages by reading and writing their
 * objects as raw memory at fixed byte offsets, mostly through IntField, with HandleOf supplying
 * the window handle for Win32 calls. The CreateObject factories allocate and construct pages and
 * release the block if construction throws. The DoDataExchange routines bind control IDs to fields
 * with length or range checks. The sensor pages follow a set order: OnSetActive takes the channel
 * from the parent sheet, the start handler starts timer 1, and OnKillActive stops it and can
 * refuse to leave while an internal sheet reports busy. The channel handlers write the channel
 * back into the sheet at offset 224, which shares that value with the next activation.
 */
using System;
using System.Runtime.InteropServices;

using ATL;

unsafe partial class Module1
{
	/// <summary>
	/// Returns a pointer to the 32-bit integer at the given byte offset from obj, with no bounds
	/// check. Every offset used here must match the native object layout, or reads and writes land
	/// in the wrong member.
	/// </summary>
	private static int* IntField(void* obj, int offset)
	{
		return (int*)((byte*)obj + offset);
	}

	/// <summary>
	/// Reads the int at offset 32 of a window object and uses it as the Win32 handle. This works
	/// for pages, controls and scroll bars alike, so an embedded control at offset X has its handle
	/// at X + 32.
	/// </summary>
	private static int HandleOf(void* wnd)
	{
		return *IntField(wnd, 32);
	}

	/// <summary>
	/// Stores the 64-bit value in the first eight bytes of the time object and returns the same
	/// pointer, so the call can be used inside an expression.
	/// </summary>
	internal static ATL.CTime* ConstructTime(ATL.CTime* time, long value)
	{
		*(long*)time = value;
		return time;
	}

	/// <summary>
	/// Allocates 15216 bytes and constructs the page only if allocation returned non-null, so a
	/// null allocation yields null. If the constructor throws, constructed stays false and the
	/// finally block frees the raw block through the unwind delete before the exception propagates.
	/// </summary>
	internal static CObject* NrpSensorService_CreateObject()
	{
		CDlgNrpSensorService* page = (CDlgNrpSensorService*)@new(15216u);
		bool constructed = false;
		try
		{
			CDlgNrpSensorService* result = page != null ? NrpSensorService_Construct(page) : null;
			constructed = true;
			return (CObject*)result;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), page);
			}
		}
	}

	internal static CRuntimeClass* NrpSensorService_GetBaseClass()
	{
		return PropertyPageGetThisClass();
	}

	/// <summary>
	/// Binds control 1443 both as a control object at 15080 and as text in the string at 15208,
	/// limited to 20 characters. The same string is cleared by the channel handlers and measured by
	/// NrpSensorService_OnChangeText.
	/// </summary>
	internal static void NrpSensorService_DoDataExchange(CDlgNrpSensorService* page, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1443, (CWnd*)((byte*)page + 15080));
		ATL.CStringT* text = (ATL.CStringT*)((byte*)page + 15208);
		DDX_Text(pDX, 1443, text);
		DDV_MaxChars(pDX, text, 20);
	}

	internal static AFX_MSGMAP* NrpSensorService_GetMessageMap(CDlgNrpSensorService* page)
	{
		return NrpSensorService_GetThisMessageMap();
	}

	/// <summary>
	/// Empty body: i_max and k_max are left as the caller set them, so callers must not expect
	/// sizes from this page.
	/// </summary>
	internal static void NrpSensorService_GetDataSetSize(CDlgNrpSensorService* page, int* i_max, int* k_max, int nDataSet)
	{
	}

	internal static void NrpSensorService_GetDataSetLine(CDlgNrpSensorService* page, ATL.CStringT* @string, int nDataSet, int i_)
	{
	}

	internal static void NrpSensorService_GetHeaderLine(CDlgNrpSensorService* page, ATL.CStringT* @string, int i_)
	{
	}

	/// <summary>
	/// Clears the flags at 1444 and 1448 before the base call, so they are reset even when the base
	/// refuses activation and 0 is returned.
	/// </summary>
	internal static int NrpSensorService_OnSetActive(CDlgNrpSensorService* page)
	{
		*IntField(page, 1444) = 0;
		*IntField(page, 1448) = 0;
		if (PropertyPageOnSetActive((CPropertyPage*)page) == 0)
		{
			return 0;
		}
		// The int at 15064 is the page's current channel, written by every branch below before
		// SetChannel reads it.
		int* channel = IntField(page, 15064);
		CWnd* parent = WndFromHandle(GetParent(HandleOf(page)));
		// When the parent is an internal sheet of either kind, the sheet pointer is stored as an
		// int (380 for one kind, 15060 for the other) and the channel is copied from the sheet's
		// offset 224. Any other parent falls back to channel 0.
		if (ObjectIsKindOf((CObject*)parent, SheetMinternGetThisClass()) != 0)
		{
			CWnd* sheet = WndFromHandle(GetParent(HandleOf(page)));
			*IntField(page, 380) = (int)sheet;
			*channel = *IntField(sheet, 224);
		}
		else if (ObjectIsKindOf((CObject*)parent, SheetSinternGetThisClass()) != 0)
		{
			CWnd* sheet = WndFromHandle(GetParent(HandleOf(page)));
			*IntField(page, 15060) = (int)sheet;
			*channel = *IntField(sheet, 224);
		}
		else
		{
			*channel = 0;
		}
		// SetChannel must run before RefreshChannel, because the refresh works from the channel
		// just applied.
		NrpSensorService_SetChannel(page, (powermeter_channel_t)(*channel));
		NrpSensorService_RefreshChannel(page);
		NrpSensorService_ShowControls(page, 0u);
		// Empties the message string at 1572, resets the int at 1568 to -1 and copies the now
		// empty text into edit 1129. The edit is cleared only if it exists.
		ATL.CSimpleStringT* message = (ATL.CSimpleStringT*)((byte*)page + 1572);
		CStringEmpty(message);
		*IntField(page, 1568) = -1;
		CEdit* edit = (CEdit*)WndGetDlgItem((CWnd*)page, 1129);
		if (edit != null)
		{
			WndSetWindowText((CWnd*)edit, CStringGetString(message));
		}
		*IntField(page, 1452) = 1;
		// Invalidates with erase, pushes the fields into the controls with UpdateData(0), then
		// UpdateWindow repaints at once. FinishSetActive runs last, once the display is current.
		InvalidateRect(HandleOf(page), null, 1);
		WndUpdateData((CWnd*)page, 0);
		UpdateWindow(HandleOf(page));
		NrpSensorService_FinishSetActive(page, 0);
		return 1;
	}

	/// <summary>
	/// Clears the running flag at 1444 and kills timer 1 before the busy check, so the timer stays
	/// stopped even when leaving is refused. Returns 0 only when the parent is the internal sheet
	/// type that reports busy; any other parent defers to the base result.
	/// </summary>
	internal static int NrpSensorService_OnKillActive(CDlgNrpSensorService* page)
	{
		*IntField(page, 1444) = 0;
		KillTimer(HandleOf(page), 1u);
		if (ObjectIsKindOf((CObject*)WndFromHandle(GetParent(HandleOf(page))), SheetMinternGetThisClass()) != 0
			&& SheetMinternIsBusy((CSheetMintern*)WndFromHandle(GetParent(HandleOf(page)))) != 0)
		{
			return 0;
		}
		return PropertyPageOnKillActive((CPropertyPage*)page) != 0 ? 1 : 0;
	}

	/// <summary>
	/// Order matters: the controls are shown and the fields pushed before timer 1 starts firing
	/// every 2000 ms. The flag at 1444 marks the run as active, and button 1438 is disabled until
	/// NrpSensorService_OnChangeText enables it again.
	/// </summary>
	internal static void NrpSensorService_OnStart(CDlgNrpSensorService* page)
	{
		NrpSensorService_PrepareStart(page);
		NrpSensorService_ShowControls(page, 5u);
		WndUpdateData((CWnd*)page, 0);
		SetTimer(HandleOf(page), 1u, 2000u, null);
		*IntField(page, 1444) = 1;
		WndEnableWindow(WndGetDlgItem((CWnd*)page, 1438), 0);
		// Clears the two result strings at 1576 and 1580 and zeroes 1280 before StartRun, so a new
		// run does not show values left from the last one.
		CStringEmpty((ATL.CSimpleStringT*)((byte*)page + 1576));
		CStringEmpty((ATL.CSimpleStringT*)((byte*)page + 1580));
		*IntField(page, 1280) = 0;
		NrpSensorService_StartRun(page);
		// Button 1450 is made visible here, but UpdateButton then decides from the channel's state
		// whether it is enabled.
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1450), 5);
		NrpSensorService_UpdateButton(page);
	}

	/// <summary>
	/// Applies the same sMode to nine fixed control IDs. WndGetDlgItem results go straight to
	/// WndShowWindow with no null check.
	/// </summary>
	internal static void NrpSensorService_ShowControls(CDlgNrpSensorService* page, uint sMode)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1090), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1030), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1092), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1115), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1031), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1091), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1220), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1057), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1059), (int)sMode);
	}

	/// <summary>
	/// Saves the previous channel in 15068, selects channel 0, resets 1280 and 15072 and clears the
	/// text at 15208. The two parent checks are independent ifs, and each one that matches stores
	/// the sheet pointer and writes the channel into the sheet's 224, which the next OnSetActive
	/// reads back.
	/// </summary>
	internal static void NrpSensorService_OnSelectChannelA(CDlgNrpSensorService* page)
	{
		*IntField(page, 15068) = *IntField(page, 15064);
		*IntField(page, 15064) = 0;
		*IntField(page, 1280) = 0;
		*IntField(page, 15072) = 0;
		CStringEmpty((ATL.CSimpleStringT*)((byte*)page + 15208));
		CWnd* parent = WndFromHandle(GetParent(HandleOf(page)));
		if (ObjectIsKindOf((CObject*)parent, SheetSinternGetThisClass()) != 0)
		{
			CWnd* sheet = WndFromHandle(GetParent(HandleOf(page)));
			*IntField(page, 15060) = (int)sheet;
			*IntField(sheet, 224) = *IntField(page, 15064);
		}
		if (ObjectIsKindOf((CObject*)parent, SheetMinternGetThisClass()) != 0)
		{
			CWnd* sheet = WndFromHandle(GetParent(HandleOf(page)));
			*IntField(page, 380) = (int)sheet;
			*IntField(sheet, 224) = *IntField(page, 15064);
		}
		NrpSensorService_RefreshChannel(page);
		NrpSensorService_UpdateButton(page);
	}

	/// <summary>
	/// Same as the channel A handler, except it selects channel 1.
	/// </summary>
	internal static void NrpSensorService_OnSelectChannelB(CDlgNrpSensorService* page)
	{
		*IntField(page, 15068) = *IntField(page, 15064);
		*IntField(page, 15064) = 1;
		*IntField(page, 1280) = 0;
		*IntField(page, 15072) = 0;
		CStringEmpty((ATL.CSimpleStringT*)((byte*)page + 15208));
		CWnd* parent = WndFromHandle(GetParent(HandleOf(page)));
		if (ObjectIsKindOf((CObject*)parent, SheetSinternGetThisClass()) != 0)
		{
			CWnd* sheet = WndFromHandle(GetParent(HandleOf(page)));
			*IntField(page, 15060) = (int)sheet;
			*IntField(sheet, 224) = *IntField(page, 15064);
		}
		if (ObjectIsKindOf((CObject*)parent, SheetMinternGetThisClass()) != 0)
		{
			CWnd* sheet = WndFromHandle(GetParent(HandleOf(page)));
			*IntField(page, 380) = (int)sheet;
			*IntField(sheet, 224) = *IntField(page, 15064);
		}
		NrpSensorService_RefreshChannel(page);
		NrpSensorService_UpdateButton(page);
	}

	/// <summary>
	/// Per-channel records lie 2672 bytes apart, starting at 2828. Channel 0 reads offset 2828 and
	/// channel 1 reads 2828 + 2672 = 5500. A non-zero value enables button 1450, and zero disables
	/// it.
	/// </summary>
	internal static void NrpSensorService_UpdateButton(CDlgNrpSensorService* page)
	{
		int channel = *IntField(page, 15064);
		if (*IntField(page, channel * 2672 + 2828) != 0)
		{
			WndEnableWindow(WndGetDlgItem((CWnd*)page, 1450), 1);
		}
		else
		{
			WndEnableWindow(WndGetDlgItem((CWnd*)page, 1450), 0);
		}
	}

	/// <summary>
	/// UpdateData(1) first pulls the edit text into 15208, then button 1438 is enabled only for a
	/// length of at least 6. For example, 5 characters keep it disabled and 6 enable it.
	/// </summary>
	internal static void NrpSensorService_OnChangeText(CDlgNrpSensorService* page)
	{
		WndUpdateData((CWnd*)page, 1);
		if (CStringGetLength((ATL.CSimpleStringT*)((byte*)page + 15208)) >= 6)
		{
			WndEnableWindow(WndGetDlgItem((CWnd*)page, 1438), 1);
		}
		else
		{
			WndEnableWindow(WndGetDlgItem((CWnd*)page, 1438), 0);
		}
	}

	/// <summary>
	/// Splits a packed 32-bit value: the low 16 bits go to the first int and the high 16 bits to
	/// the second, each sign-extended through the short cast. For example, 0x00140050 gives 80 and
	/// 20, and a low word of 0xFFFF gives -1.
	/// </summary>
	internal static CSize* ConstructSize(CSize* size, uint dwSize)
	{
		*(int*)size = (short)dwSize;
		*(int*)((byte*)size + 4) = (short)(dwSize >> 16);
		return size;
	}

	/// <summary>
	/// Measures with the handle at offset 8 of the DC, unlike the document and page wrappers below,
	/// which use offset 4. The packed result is split as in ConstructSize.
	/// </summary>
	internal static CSize* DC_GetTabbedTextExtent(CDC* dc, CSize* size, ATL.CStringT* str, int nTabPositions, int* lpnTabStopPositions)
	{
		uint extent = GetTabbedTextExtentA(*IntField(dc, 8), CStringGetString((ATL.CSimpleStringT*)str), CStringGetLength((ATL.CSimpleStringT*)str), nTabPositions, lpnTabStopPositions);
		*(int*)size = (short)extent;
		*(int*)((byte*)size + 4) = (short)(extent >> 16);
		return size;
	}

	/// <summary>
	/// Same allocate, construct and unwind-delete pattern as the service page, for a 1664-byte
	/// object.
	/// </summary>
	internal static CObject* NrpSensorTest_CreateObject()
	{
		CDlgNrpSensorTest* page = (CDlgNrpSensorTest*)@new(1664u);
		bool constructed = false;
		try
		{
			CDlgNrpSensorTest* result = page != null ? NrpSensorTest_Construct(page) : null;
			constructed = true;
			return (CObject*)result;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), page);
			}
		}
	}

	internal static CRuntimeClass* NrpSensorTest_GetBaseClass()
	{
		return PropertyPageGetThisClass();
	}

	internal static void NrpSensorTest_DoDataExchange(CDlgNrpSensorTest* page, CDataExchange* pDX)
	{
	}

	internal static AFX_MSGMAP* NrpSensorTest_GetMessageMap(CDlgNrpSensorTest* page)
	{
		return NrpSensorTest_GetThisMessageMap();
	}

	internal static void NrpSensorTest_GetDataSetSize(CDlgNrpSensorTest* page, int* i_max, int* k_max, int nDataSet)
	{
	}

	internal static void NrpSensorTest_GetDataSetLine(CDlgNrpSensorTest* page, ATL.CStringT* @string, int nDataSet, int i_)
	{
	}

	internal static void NrpSensorTest_GetHeaderLine(CDlgNrpSensorTest* page, ATL.CStringT* @string, int i_)
	{
	}

	/// <summary>
	/// Here the running flag is a single byte at 1441, not an int. Otherwise the logic matches the
	/// service page: the timer is killed first, and leaving is refused while the internal sheet is
	/// busy.
	/// </summary>
	internal static int NrpSensorTest_OnKillActive(CDlgNrpSensorTest* page)
	{
		*((sbyte*)page + 1441) = 0;
		KillTimer(HandleOf(page), 1u);
		if (ObjectIsKindOf((CObject*)WndFromHandle(GetParent(HandleOf(page))), SheetMinternGetThisClass()) != 0
			&& SheetMinternIsBusy((CSheetMintern*)WndFromHandle(GetParent(HandleOf(page)))) != 0)
		{
			return 0;
		}
		return PropertyPageOnKillActive((CPropertyPage*)page) != 0 ? 1 : 0;
	}

	/// <summary>
	/// Empty: the requested channel mode is ignored on this page.
	/// </summary>
	internal static void NrpSensorTest_SetChannel(CDlgNrpSensorTest* page, powermeter_channel_t chnMode)
	{
	}

	/// <summary>
	/// Same start order as the service page, with the byte flag at 1441.
	/// </summary>
	internal static void NrpSensorTest_OnStart(CDlgNrpSensorTest* page)
	{
		NrpSensorTest_PrepareStart(page);
		NrpSensorTest_ShowControls(page, 5u);
		WndUpdateData((CWnd*)page, 0);
		SetTimer(HandleOf(page), 1u, 2000u, null);
		*((sbyte*)page + 1441) = 1;
		// The message is sent only when control 1316 exists and is enabled. The null check comes
		// first, so WndIsWindowEnabled never receives null.
		CWnd* control = WndGetDlgItem((CWnd*)page, 1316);
		if (control != null && WndIsWindowEnabled(control) != 0)
		{
			SendMessageA(HandleOf(page), 40u, (uint)HandleOf(control), 1);
		}
	}

	/// <summary>
	/// The nine IDs of the service page plus 1129 and 1316, all set to the same sMode.
	/// </summary>
	internal static void NrpSensorTest_ShowControls(CDlgNrpSensorTest* page, uint sMode)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1090), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1030), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1092), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1115), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1031), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1091), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1220), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1057), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1059), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1129), (int)sMode);
		WndShowWindow(WndGetDlgItem((CWnd*)page, 1316), (int)sMode);
	}

	/// <summary>
	/// Each of the eight selection handlers saves the previous item (1640 into 1648) and set (1644
	/// into 1652), writes its own item 0 to 3 and set 0 or 1, then refreshes. For example, from
	/// item 2 in set 1 this handler leaves 1648 = 2, 1652 = 1, 1640 = 0 and 1644 = 0.
	/// </summary>
	internal static void NrpSensorTest_OnSelectItem0Set0(CDlgNrpSensorTest* page)
	{
		*IntField(page, 1648) = *IntField(page, 1640);
		*IntField(page, 1640) = 0;
		*IntField(page, 1652) = *IntField(page, 1644);
		*IntField(page, 1644) = 0;
		NrpSensorTest_RefreshSelection(page);
	}

	internal static void NrpSensorTest_OnSelectItem1Set0(CDlgNrpSensorTest* page)
	{
		*IntField(page, 1648) = *IntField(page, 1640);
		*IntField(page, 1640) = 1;
		*IntField(page, 1652) = *IntField(page, 1644);
		*IntField(page, 1644) = 0;
		NrpSensorTest_RefreshSelection(page);
	}

	internal static void NrpSensorTest_OnSelectItem2Set0(CDlgNrpSensorTest* page)
	{
		*IntField(page, 1648) = *IntField(page, 1640);
		*IntField(page, 1640) = 2;
		*IntField(page, 1652) = *IntField(page, 1644);
		*IntField(page, 1644) = 0;
		NrpSensorTest_RefreshSelection(page);
	}

	internal static void NrpSensorTest_OnSelectItem3Set0(CDlgNrpSensorTest* page)
	{
		*IntField(page, 1648) = *IntField(page, 1640);
		*IntField(page, 1640) = 3;
		*IntField(page, 1652) = *IntField(page, 1644);
		*IntField(page, 1644) = 0;
		NrpSensorTest_RefreshSelection(page);
	}

	internal static void NrpSensorTest_OnSelectItem0Set1(CDlgNrpSensorTest* page)
	{
		*IntField(page, 1648) = *IntField(page, 1640);
		*IntField(page, 1640) = 0;
		*IntField(page, 1652) = *IntField(page, 1644);
		*IntField(page, 1644) = 1;
		NrpSensorTest_RefreshSelection(page);
	}

	internal static void NrpSensorTest_OnSelectItem1Set1(CDlgNrpSensorTest* page)
	{
		*IntField(page, 1648) = *IntField(page, 1640);
		*IntField(page, 1640) = 1;
		*IntField(page, 1652) = *IntField(page, 1644);
		*IntField(page, 1644) = 1;
		NrpSensorTest_RefreshSelection(page);
	}

	internal static void NrpSensorTest_OnSelectItem2Set1(CDlgNrpSensorTest* page)
	{
		*IntField(page, 1648) = *IntField(page, 1640);
		*IntField(page, 1640) = 2;
		*IntField(page, 1652) = *IntField(page, 1644);
		*IntField(page, 1644) = 1;
		NrpSensorTest_RefreshSelection(page);
	}

	internal static void NrpSensorTest_OnSelectItem3Set1(CDlgNrpSensorTest* page)
	{
		*IntField(page, 1648) = *IntField(page, 1640);
		*IntField(page, 1640) = 3;
		*IntField(page, 1652) = *IntField(page, 1644);
		*IntField(page, 1644) = 1;
		NrpSensorTest_RefreshSelection(page);
	}

	/// <summary>
	/// Math.Abs throws OverflowException for int.MinValue instead of returning a value.
	/// </summary>
	internal static int abs(int _X)
	{
		return Math.Abs(_X);
	}

	/// <summary>
	/// The value at 704 is validated as unsigned from 1 to 30, so -1 becomes 4294967295 and fails.
	/// The value at 708 uses the signed check with the same bounds.
	/// </summary>
	internal static void Nrvd_DoDataExchange(CDlgNrvd* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1128, (CWnd*)((byte*)dialog + 192));
		DDX_Control(pDX, 1399, (CWnd*)((byte*)dialog + 320));
		DDX_Control(pDX, 1023, (CWnd*)((byte*)dialog + 448));
		DDX_Control(pDX, 1022, (CWnd*)((byte*)dialog + 576));
		int* firstValue = IntField(dialog, 704);
		DDX_Text(pDX, 1018, firstValue);
		DDV_MinMaxUInt(pDX, (uint)(*firstValue), 1u, 30u);
		int* secondValue = IntField(dialog, 708);
		DDX_Text(pDX, 1021, secondValue);
		DDV_MinMaxInt(pDX, *secondValue, 1, 30);
	}

	internal static AFX_MSGMAP* Nrvd_GetMessageMap(CDlgNrvd* dialog)
	{
		return Nrvd_GetThisMessageMap();
	}

	/// <summary>
	/// First applies 0 to the bar, then 1 at or below the lower bound and 2 at or above the upper
	/// bound, which matches the 1 to 30 DDV range. For example, nX = 1 gives calls with 0 then 1,
	/// nX = 15 gives only 0, and nX = 30 gives 0 then 2.
	/// </summary>
	internal static void Nrvd_UpdateScrollArrows(CDlgNrvd* dialog, int nX, CScrollBar* pScrollBar)
	{
		EnableScrollBar(HandleOf(pScrollBar), 2u, 0u);
		if (nX <= 1)
		{
			EnableScrollBar(HandleOf(pScrollBar), 2u, 1u);
		}
		if (nX >= 30)
		{
			EnableScrollBar(HandleOf(pScrollBar), 2u, 2u);
		}
	}

	/// <summary>
	/// Pulls the fields first so the scroll position follows the typed value. The second bar (1023)
	/// is updated only when the int at 712 is non-zero.
	/// </summary>
	internal static void Nrvd_OnChangeValues(CDlgNrvd* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
		CScrollBar* scrollBar = (CScrollBar*)WndGetDlgItem((CWnd*)dialog, 1022);
		SetScrollPos(HandleOf(scrollBar), 2, *IntField(dialog, 704), 1);
		Nrvd_UpdateScrollArrows(dialog, *IntField(dialog, 704), scrollBar);
		if (*IntField(dialog, 712) != 0)
		{
			scrollBar = (CScrollBar*)WndGetDlgItem((CWnd*)dialog, 1023);
			SetScrollPos(HandleOf(scrollBar), 2, *IntField(dialog, 708), 1);
			Nrvd_UpdateScrollArrows(dialog, *IntField(dialog, 708), scrollBar);
		}
	}

	/// <summary>
	/// Four adjacent strings, 4 bytes apart, each limited to 1000 characters.
	/// </summary>
	internal static void OptDr_DoDataExchange(CDlgOptDr* dialog, CDataExchange* pDX)
	{
		ATL.CStringT* first = (ATL.CStringT*)((byte*)dialog + 168);
		DDX_Text(pDX, 1012, first);
		DDV_MaxChars(pDX, first, 1000);
		ATL.CStringT* second = (ATL.CStringT*)((byte*)dialog + 172);
		DDX_Text(pDX, 1015, second);
		DDV_MaxChars(pDX, second, 1000);
		ATL.CStringT* third = (ATL.CStringT*)((byte*)dialog + 176);
		DDX_Text(pDX, 1011, third);
		DDV_MaxChars(pDX, third, 1000);
		ATL.CStringT* fourth = (ATL.CStringT*)((byte*)dialog + 180);
		DDX_Text(pDX, 1017, fourth);
		DDV_MaxChars(pDX, fourth, 1000);
	}

	internal static AFX_MSGMAP* OptDr_GetMessageMap(CDlgOptDr* dialog)
	{
		return OptDr_GetThisMessageMap();
	}

	/// <summary>
	/// Combo 1006 is bound both as a control object at 192 and, by DDX_CBString, as the string at
	/// 184, limited to 20 characters.
	/// </summary>
	internal static void OptLb_DoDataExchange(CDlgOptLb* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1006, (CWnd*)((byte*)dialog + 192));
		ATL.CStringT* first = (ATL.CStringT*)((byte*)dialog + 168);
		DDX_Text(pDX, 1005, first);
		DDV_MaxChars(pDX, first, 20);
		ATL.CStringT* second = (ATL.CStringT*)((byte*)dialog + 172);
		DDX_Text(pDX, 1007, second);
		DDV_MaxChars(pDX, second, 40);
		ATL.CStringT* third = (ATL.CStringT*)((byte*)dialog + 176);
		DDX_Text(pDX, 1008, third);
		DDV_MaxChars(pDX, third, 40);
		ATL.CStringT* fourth = (ATL.CStringT*)((byte*)dialog + 180);
		DDX_Text(pDX, 1009, fourth);
		DDV_MaxChars(pDX, fourth, 40);
		ATL.CStringT* selection = (ATL.CStringT*)((byte*)dialog + 184);
		DDX_CBString(pDX, 1006, selection);
		DDV_MaxChars(pDX, selection, 20);
	}

	internal static AFX_MSGMAP* OptLb_GetMessageMap(CDlgOptLb* dialog)
	{
		return OptLb_GetThisMessageMap();
	}

	/// <summary>
	/// Each focus handler shows its own helper control (1103 to 1107), which the matching
	/// kill-focus handler hides again. The fields are pushed into the controls before the
	/// field-specific focus routine runs.
	/// </summary>
	internal static void OptLb_OnSetFocus1(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1103), 5);
		WndUpdateData((CWnd*)dialog, 0);
		OptLb_FocusField1(dialog);
	}

	/// <summary>
	/// Only field 2 also sets the int at 320 while it has focus, and OptLb_OnKillFocus2 clears it
	/// again.
	/// </summary>
	internal static void OptLb_OnSetFocus2(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1104), 5);
		*IntField(dialog, 320) = 1;
		WndUpdateData((CWnd*)dialog, 0);
		OptLb_FocusField2(dialog);
	}

	internal static void OptLb_OnSetFocus3(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1105), 5);
		WndUpdateData((CWnd*)dialog, 0);
		OptLb_FocusField3(dialog);
	}

	internal static void OptLb_OnSetFocus4(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1106), 5);
		WndUpdateData((CWnd*)dialog, 0);
		OptLb_FocusField4(dialog);
	}

	internal static void OptLb_OnSetFocus5(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1107), 5);
		WndUpdateData((CWnd*)dialog, 0);
		OptLb_FocusField5(dialog);
	}

	internal static void OptLb_OnKillFocus1(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1103), 0);
	}

	internal static void OptLb_OnKillFocus2(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1104), 0);
		*IntField(dialog, 320) = 0;
	}

	internal static void OptLb_OnKillFocus3(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1105), 0);
	}

	internal static void OptLb_OnKillFocus4(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1106), 0);
	}

	internal static void OptLb_OnKillFocus5(CDlgOptLb* dialog)
	{
		WndShowWindow(WndGetDlgItem((CWnd*)dialog, 1107), 0);
	}

	/// <summary>
	/// Sends to the handle at 224, which is the window handle of the combo embedded at 192 (192 +
	/// 32). It is the same message ComboBoxShowDropDown sends, with wParam 0.
	/// </summary>
	internal static void OptLb_HideDropDown(CDlgOptLb* dialog)
	{
		SendMessageA(*IntField(dialog, 224), 335u, 0u, 0);
	}

	/// <summary>
	/// Compares the contents of str1 with the character buffer of str2, and a result of 0 means
	/// equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool StringEquals(ATL.CStringT* str1, ATL.CStringT* str2)
	{
		return CStringCompare(str1, CStringGetString((ATL.CSimpleStringT*)str2)) == 0;
	}

	internal static void ComboBoxShowDropDown(CComboBox* comboBox, int bShowIt)
	{
		SendMessageA(HandleOf(comboBox), 335u, (uint)bShowIt, 0);
	}

	/// <summary>
	/// Reads the current element count at offset 8 and stores the element at that index, which
	/// grows the array by one. For example, with 3 elements the new one lands at index 3 and 3 is
	/// returned.
	/// </summary>
	internal static int StringArrayAdd(CStringArray* array, ATL.CStringT* newElement)
	{
		int index = *IntField(array, 8);
		StringArraySetAtGrow(array, index, newElement);
		return index;
	}

	/// <summary>
	/// The document and page wrappers all pass the handle at offset 4 of the DC and return the
	/// Win32 result unchanged.
	/// </summary>
	internal static int DC_AbortDoc(CDC* dc)
	{
		return AbortDoc(*IntField(dc, 4));
	}

	internal static int DC_EndDoc(CDC* dc)
	{
		return EndDoc(*IntField(dc, 4));
	}

	internal static int DC_EndPage(CDC* dc)
	{
		return EndPage(*IntField(dc, 4));
	}

	internal static int DC_StartPage(CDC* dc)
	{
		return StartPage(*IntField(dc, 4));
	}

	internal static int DC_StartDoc(CDC* dc, _DOCINFOA* lpDocInfo)
	{
		return StartDocA(*IntField(dc, 4), lpDocInfo);
	}

	/// <summary>
	/// Controls 1400, 1373 and 1307 are embedded at 168, 296 and 424, so their handles sit at 200,
	/// 328 and 456. The radio groups starting at 1057 and 1240 store their selected index in 552
	/// and 556.
	/// </summary>
	internal static void Record_DoDataExchange(CDlgRecord* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1400, (CWnd*)((byte*)dialog + 168));
		DDX_Control(pDX, 1373, (CWnd*)((byte*)dialog + 296));
		DDX_Control(pDX, 1307, (CWnd*)((byte*)dialog + 424));
		DDX_Radio(pDX, 1057, IntField(dialog, 552));
		DDX_Radio(pDX, 1240, IntField(dialog, 556));
		ATL.CStringT* first = (ATL.CStringT*)((byte*)dialog + 560);
		DDX_Text(pDX, 1244, first);
		DDV_MaxChars(pDX, first, 50);
		ATL.CStringT* second = (ATL.CStringT*)((byte*)dialog + 564);
		DDX_Text(pDX, 1245, second);
		DDV_MaxChars(pDX, second, 25);
		DDX_Check(pDX, 1373, IntField(dialog, 568));
		ATL.CStringT* third = (ATL.CStringT*)((byte*)dialog + 572);
		DDX_Text(pDX, 1401, third);
		DDV_MaxChars(pDX, third, 8);
		ATL.CStringT* fourth = (ATL.CStringT*)((byte*)dialog + 576);
		DDX_Text(pDX, 1403, fourth);
		DDV_MaxChars(pDX, fourth, 20);
		ATL.CStringT* fifth = (ATL.CStringT*)((byte*)dialog + 580);
		DDX_Text(pDX, 1404, fifth);
		DDV_MaxChars(pDX, fifth, 31);
	}

	internal static AFX_MSGMAP* Record_GetMessageMap(CDlgRecord* dialog)
	{
		return Record_GetThisMessageMap();
	}

	internal static void Record_OnRefresh(CDlgRecord* dialog)
	{
		Record_Refresh(dialog);
	}

	internal static void Record_OnNoAction(CDlgRecord* dialog)
	{
	}

	internal static void Record_OnChange1(CDlgRecord* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	/// <summary>
	/// Queries the control whose handle is at 456 (control 1307 at 424) and stores 1 in 596 only
	/// when the reply is exactly 1; any other reply stores 0.
	/// </summary>
	internal static void Record_OnCheckOption(CDlgRecord* dialog)
	{
		*IntField(dialog, 596) = SendMessageA(*IntField(dialog, 456), 240u, 0u, 0) == 1 ? 1 : 0;
	}

	/// <summary>
	/// Queries control 1400 through its handle at 200, stores the result as 0 or 1 in 600, then
	/// enables or disables edit 1401 to match, if that edit exists.
	/// </summary>
	internal static void Record_OnCheckEnable(CDlgRecord* dialog)
	{
		*IntField(dialog, 600) = SendMessageA(*IntField(dialog, 200), 240u, 0u, 0) == 1 ? 1 : 0;
		CWnd* edit = WndGetDlgItem((CWnd*)dialog, 1401);
		if (edit != null)
		{
			WndEnableWindow(edit, *IntField(dialog, 600) != 0 ? 1 : 0);
		}
	}

	/// <summary>
	/// Pulls the new selection into the fields, then pushes all fields back so every control shows
	/// the updated state.
	/// </summary>
	internal static void Record_OnRadio1(CDlgRecord* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
		WndUpdateData((CWnd*)dialog, 0);
	}

	internal static void Record_OnRadio2(CDlgRecord* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
		WndUpdateData((CWnd*)dialog, 0);
	}

	internal static void Record_OnChange2(CDlgRecord* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	internal static void Record_OnChange3(CDlgRecord* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	/// <summary>
	/// Closes the dialog and returns 1273 as its result to the caller.
	/// </summary>
	internal static void Record_OnEnd(CDlgRecord* dialog)
	{
		DialogEndDialog((CDialog*)dialog, 1273);
	}

	internal static void Record_OnChange4(CDlgRecord* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	/// <summary>
	/// Both values at 448 and 452 use the unsigned 1 to 30 check, so negative input fails the
	/// range.
	/// </summary>
	internal static void Sm3_DoDataExchange(CDlgSm3* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1025, (CWnd*)((byte*)dialog + 192));
		DDX_Control(pDX, 1024, (CWnd*)((byte*)dialog + 320));
		int* firstValue = IntField(dialog, 448);
		DDX_Text(pDX, 1029, firstValue);
		DDV_MinMaxUInt(pDX, (uint)(*firstValue), 1u, 30u);
		int* secondValue = IntField(dialog, 452);
		DDX_Text(pDX, 1031, secondValue);
		DDV_MinMaxUInt(pDX, (uint)(*secondValue), 1u, 30u);
	}

	internal static AFX_MSGMAP* Sm3_GetMessageMap(CDlgSm3* dialog)
	{
		return Sm3_GetThisMessageMap();
	}

	/// <summary>
	/// Same arrow logic as the Nrvd version: reset with 0, then apply 1 at the lower bound and 2 at
	/// the upper bound.
	/// </summary>
	internal static void Sm3_UpdateScrollArrows(CDlgSm3* dialog, int nX, CScrollBar* pScrollBar)
	{
		EnableScrollBar(HandleOf(pScrollBar), 2u, 0u);
		if (nX <= 1)
		{
			EnableScrollBar(HandleOf(pScrollBar), 2u, 1u);
		}
		if (nX >= 30)
		{
			EnableScrollBar(HandleOf(pScrollBar), 2u, 2u);
		}
	}

	internal static CRuntimeClass* SpdtSwitch_GetBaseClass()
	{
		return DialogGetThisClass();
	}

	internal static void SpdtSwitch_DoDataExchange(CDlgSpdtSwitch* dialog, CDataExchange* pDX)
	{
	}

	internal static AFX_MSGMAP* SpdtSwitch_GetMessageMap(CDlgSpdtSwitch* dialog)
	{
		return SpdtSwitch_GetThisMessageMap();
	}

	/// <summary>
	/// Attaches four solid brushes to GDI objects at 168 to 192, 8 bytes apart, then shows position
	/// -1 as the starting state. The result of the base init is ignored, and 1 is always returned.
	/// </summary>
	internal static int SpdtSwitch_OnInitDialog(CDlgSpdtSwitch* dialog)
	{
		DialogOnInitDialog((CDialog*)dialog);
		GdiObjectAttach((CGdiObject*)((byte*)dialog + 168), CreateSolidBrush(16777215u));
		GdiObjectAttach((CGdiObject*)((byte*)dialog + 176), CreateSolidBrush(65280u));
		GdiObjectAttach((CGdiObject*)((byte*)dialog + 184), CreateSolidBrush(255u));
		GdiObjectAttach((CGdiObject*)((byte*)dialog + 192), CreateSolidBrush(16744576u));
		SpdtSwitch_ShowPosition(dialog, -1);
		return 1;
	}

	/// <summary>
	/// Uses the same -1 as OnInitDialog, so a reset restores the initial display.
	/// </summary>
	internal static void SpdtSwitch_OnReset(CDlgSpdtSwitch* dialog)
	{
		SpdtSwitch_ShowPosition(dialog, -1);
	}

	internal static void SpdtSwitch_OnPosition1(CDlgSpdtSwitch* dialog)
	{
		SpdtSwitch_ShowPosition(dialog, 1);
	}

	internal static void SpdtSwitch_OnPosition2(CDlgSpdtSwitch* dialog)
	{
		SpdtSwitch_ShowPosition(dialog, 2);
	}

	internal static CRuntimeClass* TdcHelp_GetBaseClass()
	{
		return DialogGetThisClass();
	}

	/// <summary>
	/// Six strings, 4 bytes apart, each limited to 20 characters. The control IDs do not follow
	/// offset order: 1453 and 1454 map to the third and fourth fields, and 1455 to the second.
	/// </summary>
	internal static void TdcHelp_DoDataExchange(CDlgTdcHelp* dialog, CDataExchange* pDX)
	{
		ATL.CStringT* first = (ATL.CStringT*)((byte*)dialog + 168);
		DDX_Text(pDX, 1452, first);
		DDV_MaxChars(pDX, first, 20);
		ATL.CStringT* second = (ATL.CStringT*)((byte*)dialog + 172);
		DDX_Text(pDX, 1455, second);
		DDV_MaxChars(pDX, second, 20);
		ATL.CStringT* third = (ATL.CStringT*)((byte*)dialog + 176);
		DDX_Text(pDX, 1453, third);
		DDV_MaxChars(pDX, third, 20);
		ATL.CStringT* fourth = (ATL.CStringT*)((byte*)dialog + 180);
		DDX_Text(pDX, 1454, fourth);
		DDV_MaxChars(pDX, fourth, 20);
		ATL.CStringT* fifth = (ATL.CStringT*)((byte*)dialog + 184);
		DDX_Text(pDX, 1456, fifth);
		DDV_MaxChars(pDX, fifth, 20);
		ATL.CStringT* sixth = (ATL.CStringT*)((byte*)dialog + 188);
		DDX_Text(pDX, 1457, sixth);
		DDV_MaxChars(pDX, sixth, 20);
	}

	internal static AFX_MSGMAP* TdcHelp_GetMessageMap(CDlgTdcHelp* dialog)
	{
		return TdcHelp_GetThisMessageMap();
	}

	/// <summary>
	/// Each change handler pulls every bound field, not just the changed one, so all six strings
	/// stay current after any edit.
	/// </summary>
	internal static void TdcHelp_OnChange1(CDlgTdcHelp* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	internal static void TdcHelp_OnChange2(CDlgTdcHelp* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	internal static void TdcHelp_OnChange3(CDlgTdcHelp* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	internal static void TdcHelp_OnChange4(CDlgTdcHelp* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	internal static void TdcHelp_OnChange5(CDlgTdcHelp* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}

	internal static void TdcHelp_OnChange6(CDlgTdcHelp* dialog)
	{
		WndUpdateData((CWnd*)dialog, 1);
	}
}
