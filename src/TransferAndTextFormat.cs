/*
 * Glue code for MFC dialogs, property pages and drawing helpers, all reached through raw byte
 * offsets into native objects. Data exchange routines bind controls to CString or int fields and
 * cap text lengths, and creation factories free the allocation if construction throws. Page
 * activation and deactivation handlers start or stop timers and child transfer dialogs around the
 * base property page calls. Further helpers read and write hex fields for EPROM data, scale
 * numbers into engineering form, choose text sizes by printing and metafile flags, hold GPIB error
 * state and turn hex text into bytes.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Binds the CString fields at offsets 168 to 184 to their controls: the first through the
	/// combo box string, the rest as edit text. Each DDV_MaxChars follows its own DDX call, so the
	/// length limits (40, 31, 20, 20, 20) apply to the value just exchanged.
	/// </summary>
	internal unsafe static void TermDoDataExchange(CDlgTerm* self, CDataExchange* pDX)
	{
		nint field168 = (nint)self + 168;
		DDX_CBString(pDX, 1188, (ATL.CStringT*)field168);
		DDV_MaxChars(pDX, (ATL.CStringT*)field168, 40);
		nint field172 = (nint)self + 172;
		DDX_Text(pDX, 1210, (ATL.CStringT*)field172);
		DDV_MaxChars(pDX, (ATL.CStringT*)field172, 31);
		nint field176 = (nint)self + 176;
		DDX_Text(pDX, 1304, (ATL.CStringT*)field176);
		DDV_MaxChars(pDX, (ATL.CStringT*)field176, 20);
		nint field180 = (nint)self + 180;
		DDX_Text(pDX, 1207, (ATL.CStringT*)field180);
		DDV_MaxChars(pDX, (ATL.CStringT*)field180, 20);
		nint field184 = (nint)self + 184;
		DDX_Text(pDX, 1208, (ATL.CStringT*)field184);
		DDV_MaxChars(pDX, (ATL.CStringT*)field184, 20);
	}

	internal unsafe static AFX_MSGMAP* TermGetMessageMap(CDlgTerm* self)
	{
		return TermGetThisMessageMap();
	}

	/// <summary>
	/// UpdateData with 1 first copies the control contents into the member fields, so both update
	/// steps below work on what the user typed rather than on stale values.
	/// </summary>
	internal unsafe static void TermUpdate(CDlgTerm* self)
	{
		WndUpdateData((CWnd*)self, 1);
		TermUpdateFirst(self);
		TermUpdateSecond(self);
	}

	/// <summary>
	/// Allocates 536 bytes and constructs them. If the constructor throws, constructed stays false
	/// and the finally block frees the raw memory. A null allocation returns null without running
	/// the constructor.
	/// </summary>
	internal unsafe static CObject* TestGenNrpCreateObject()
	{
		CDlgTestGenNrp* memory = (CDlgTestGenNrp*)@new(536u);
		bool constructed = false;
		CDlgTestGenNrp* result;
		try
		{
			if (memory != null)
			{
				result = TestGenNrpConstruct(memory);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), memory);
			}
		}
		return (CObject*)result;
	}

	internal unsafe static CRuntimeClass* TestGenNrpGetBaseClass()
	{
		return PropertyPageGetThisClass();
	}

	/// <summary>
	/// The int at offset 220 takes a radio group index rather than text. Every other field is a
	/// CString with its own length cap, from 5 up to 1000 characters.
	/// </summary>
	internal unsafe static void TestGenNrpDoDataExchange(CDlgTestGenNrp* self, CDataExchange* pDX)
	{
		CDlgTestGenNrp* field236 = (CDlgTestGenNrp*)((nint)self + 236);
		CDlgTestGenNrp* field232 = (CDlgTestGenNrp*)((nint)self + 232);
		CDlgTestGenNrp* field228 = (CDlgTestGenNrp*)((nint)self + 228);
		CDlgTestGenNrp* field224 = (CDlgTestGenNrp*)((nint)self + 224);
		CDlgTestGenNrp* field212 = (CDlgTestGenNrp*)((nint)self + 212);
		CDlgTestGenNrp* field204 = (CDlgTestGenNrp*)((nint)self + 204);
		CDlgTestGenNrp* field200 = (CDlgTestGenNrp*)((nint)self + 200);
		CDlgTestGenNrp* field196 = (CDlgTestGenNrp*)((nint)self + 196);
		CDlgTestGenNrp* field192 = (CDlgTestGenNrp*)((nint)self + 192);
		CDlgTestGenNrp* field240 = (CDlgTestGenNrp*)((nint)self + 240);
		DDX_Text(pDX, 1387, (ATL.CStringT*)field192);
		DDV_MaxChars(pDX, (ATL.CStringT*)field192, 5);
		DDX_Text(pDX, 1388, (ATL.CStringT*)field196);
		DDV_MaxChars(pDX, (ATL.CStringT*)field196, 5);
		DDX_Text(pDX, 1384, (ATL.CStringT*)field200);
		DDV_MaxChars(pDX, (ATL.CStringT*)field200, 5);
		DDX_Text(pDX, 1385, (ATL.CStringT*)field204);
		DDV_MaxChars(pDX, (ATL.CStringT*)field204, 5);
		DDX_Text(pDX, 1129, (ATL.CStringT*)field212);
		DDV_MaxChars(pDX, (ATL.CStringT*)field212, 500);
		// DDX_Radio stores the zero-based index of the checked button in the group that starts at
		// control 1389.
		DDX_Radio(pDX, 1389, (int*)((nint)self + 220));
		DDX_Text(pDX, 1392, (ATL.CStringT*)field224);
		DDV_MaxChars(pDX, (ATL.CStringT*)field224, 50);
		DDX_Text(pDX, 1391, (ATL.CStringT*)field228);
		DDV_MaxChars(pDX, (ATL.CStringT*)field228, 50);
		DDX_Text(pDX, 1130, (ATL.CStringT*)field232);
		DDV_MaxChars(pDX, (ATL.CStringT*)field232, 1000);
		DDX_Text(pDX, 1396, (ATL.CStringT*)field236);
		DDV_MaxChars(pDX, (ATL.CStringT*)field236, 500);
		DDX_Text(pDX, 1397, (ATL.CStringT*)field240);
		DDV_MaxChars(pDX, (ATL.CStringT*)field240, 500);
	}

	internal unsafe static AFX_MSGMAP* TestGenNrpGetMessageMap(CDlgTestGenNrp* self)
	{
		return TestGenNrpGetThisMessageMap();
	}

	/// <summary>
	/// If the base page refuses activation, the method returns 0 and leaves the flag at offset 500
	/// untouched. Otherwise it sets that flag and invalidates the whole client area (null rect,
	/// erase on) so the page repaints.
	/// </summary>
	internal unsafe static int TestGenNrpOnSetActive(CDlgTestGenNrp* self)
	{
		if (PropertyPageOnSetActive((CPropertyPage*)self) == 0)
		{
			return 0;
		}
		*(int*)((nint)self + 500) = 1;
		InvalidateRect(*(int*)((nint)self + 32), null, 1);
		return 1;
	}

	/// <summary>
	/// Cleanup happens before the base call and so runs even when the base returns 0 and the page
	/// stays active. Timer id 1 on the window handle at offset 32 is killed, the page is stopped
	/// and the mode is reset to 0.
	/// </summary>
	internal unsafe static int TestGenNrpOnKillActive(CDlgTestGenNrp* self)
	{
		KillTimer(*(int*)((nint)self + 32), 1u);
		TestGenNrpStop(self);
		TestGenNrpSetMode(self, 0);
		return PropertyPageOnKillActive((CPropertyPage*)self);
	}

	internal unsafe static void TestGenNrpOnButton0(CDlgTestGenNrp* self)
	{
		TestGenNrpButtonAction(self, 0);
	}

	internal unsafe static void TestGenNrpOnButton1(CDlgTestGenNrp* self)
	{
		TestGenNrpButtonAction(self, 1);
	}

	/// <summary>
	/// Bit 0 of flags chooses whether the 72-byte block is freed after destruction. The pointer is
	/// returned in both cases.
	/// </summary>
	internal unsafe static void* TransferRead1DeletingDestruct(CTransferRead1* self, uint flags)
	{
		TReadDestruct((CDlgTRead*)self);
		if ((flags & 1) != 0)
		{
			delete(self, 72u);
		}
		return self;
	}

	internal unsafe static void TransferRead1Destruct(CTransferRead1* self)
	{
		TReadDestruct((CDlgTRead*)self);
	}

	internal unsafe static void TRD1DoDataExchange(CDlgTRD1* self, CDataExchange* pDX)
	{
		DDX_Check(pDX, 1123, (int*)((nint)self + 168));
	}

	internal unsafe static AFX_MSGMAP* TRD1GetMessageMap(CDlgTRD1* self)
	{
		return TRD1GetThisMessageMap();
	}

	/// <summary>
	/// The channel is written to offset 184 before the dialog is created from template 175, so it
	/// is already in place during creation.
	/// </summary>
	internal unsafe static int TRD1Create(CDlgTRD1* self, powermeter_channel_t chn)
	{
		*(int*)((nint)self + 184) = (int)chn;
		return DialogCreateByTemplateName((CDialog*)self, 175, null);
	}

	/// <summary>
	/// Builds the owned CDlgTRD1 (368 bytes) and keeps its pointer as a 32-bit int at offset 8. The
	/// three byte flags start as 0, 0, 1, and the int at offset 12 starts at 0 until
	/// TransferRead1ChnCreate sets it.
	/// </summary>
	internal unsafe static CTransferRead1Chn* TransferRead1ChnConstruct(CTransferRead1Chn* self)
	{
		CDlgTRD1* dialog = (CDlgTRD1*)@new(368u);
		bool constructed = false;
		CDlgTRD1* result;
		try
		{
			if (dialog != null)
			{
				result = TRD1Construct(dialog, null);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), dialog);
			}
		}
		*(int*)((nint)self + 8) = (int)result;
		*(sbyte*)self = 0;
		*(sbyte*)((nint)self + 1) = 0;
		*(sbyte*)((nint)self + 2) = 1;
		*(int*)((nint)self + 12) = 0;
		return self;
	}

	/// <summary>
	/// Writes the channel straight into the child dialog's offset 184, the same slot TRD1Create
	/// uses, then creates and shows it. It returns 1 whatever DialogCreateByTemplateName returned.
	/// </summary>
	internal unsafe static int TransferRead1ChnCreate(CTransferRead1Chn* self, powermeter_channel_t chn)
	{
		CDlgTRD1* dialog = (CDlgTRD1*)(*(int*)((nint)self + 8));
		*(int*)((nint)dialog + 184) = (int)chn;
		DialogCreateByTemplateName((CDialog*)dialog, 175, null);
		WndShowWindow((CWnd*)(*(int*)((nint)self + 8)), 5);
		*(int*)((nint)self + 12) = 1;
		return 1;
	}

	internal unsafe static void CTransferReadDestruct(CTransferRead* self)
	{
		TReadDestruct((CDlgTRead*)self);
	}

	internal unsafe static void TransferReadDoDataExchange(CDlgTransferRead* self, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* TransferReadGetMessageMap(CDlgTransferRead* self)
	{
		return TransferReadGetThisMessageMap();
	}

	/// <summary>
	/// Kills timer 1 and stops the embedded CDlgTRead at offset 304 before asking the base class.
	/// The base result is then folded to exactly 0 or 1.
	/// </summary>
	internal unsafe static int TransferReadOnKillActive(CDlgTransferRead* self)
	{
		KillTimer(*(int*)((nint)self + 32), 1u);
		TReadStop((CDlgTRead*)((nint)self + 304), 1);
		int result;
		if (PropertyPageOnKillActive((CPropertyPage*)self) != 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal unsafe static void TransferReadOnChannelA(CDlgTransferRead* self)
	{
		TransferReadStart(self, 0);
	}

	internal unsafe static void TransferReadOnChannelB(CDlgTransferRead* self)
	{
		TransferReadStart(self, (powermeter_channel_t)1);
	}

	internal unsafe static void TransferReadOnShowWindow(CDlgTransferRead* self, int bShow, uint nStatus)
	{
		WndDefault((CWnd*)self);
	}

	internal unsafe static void WndOnShowWindow(CWnd* self, int bShow, uint nStatus)
	{
		WndDefault(self);
	}

	internal unsafe static CWnd* WndGetActiveWindow()
	{
		return WndFromHandle(GetActiveWindow());
	}

	/// <summary>
	/// Restores the dialog state: if the flag at offset 16 is set, control 1184 is hidden;
	/// otherwise the saved control gets its saved state. Afterwards it calls CmdTargetEndWaitCursor on the module
	/// state and moves focus to the saved control.
	/// </summary>
	internal unsafe static void TRunningRestore(CDlgTRunning* self)
	{
		// Offset 16 is the hide flag set by TRunningSetHideStatus. A control id of 0 at offset 8
		// means there is no control to re-enable.
		if (*(int*)((nint)self + 16) == 0)
		{
			int controlId = *(int*)((nint)self + 8);
			if (controlId != 0)
			{
				WndEnableWindow(WndGetDlgItem((CWnd*)(*(sbyte**)self), controlId), *(int*)((nint)self + 12));
			}
		}
		else
		{
			WndShowWindow(WndGetDlgItem((CWnd*)(*(sbyte**)self), 1184), 0);
		}
		CmdTargetEndWaitCursor(*(int*)((nint)AfxGetModuleState() + 4));
		// The focus id at offset 4 is separate from the enable id at offset 8. A 0 there skips the
		// focus change.
		int focusId = *(int*)((nint)self + 4);
		if (focusId != 0)
		{
			WndSetFocus(WndGetDlgItem((CWnd*)(*(sbyte**)self), focusId));
		}
	}

	/// <summary>
	/// Once set, later TRunningRestore calls hide control 1184 instead of re-enabling the saved
	/// control, because nothing here clears the flag.
	/// </summary>
	internal unsafe static void TRunningSetHideStatus(CDlgTRunning* self)
	{
		*(int*)((nint)self + 16) = 1;
	}

	internal unsafe static void TReadStart(CDlgTRead* self, powermeter_channel_t Chn)
	{
	}

	internal unsafe static void TWriteStart(CDlgTWrite* self, powermeter_channel_t Chn)
	{
	}

	/// <summary>
	/// The rect is null only when all four coordinates are 0. For example, {5,5,5,5} has no area
	/// but returns 0.
	/// </summary>
	internal unsafe static int RectIsNull(CRect* self)
	{
		int result;
		if (*(int*)self == 0 && *(int*)((nint)self + 8) == 0 && *(int*)((nint)self + 4) == 0 && *(int*)((nint)self + 12) == 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal unsafe static void WndSetRedraw(CWnd* self, int bRedraw)
	{
		SendMessageA(*(int*)((nint)self + 32), 11u, (uint)bRedraw, 0);
	}

	internal unsafe static int ComboBoxDir(CComboBox* self, uint attr, sbyte* lpszWildCard)
	{
		return SendMessageA(*(int*)((nint)self + 32), 325u, attr, lpszWildCard);
	}

	/// <summary>
	/// Same delete pattern as the read variant: bit 0 of flags frees 72 bytes after TWriteDestruct.
	/// </summary>
	internal unsafe static void* TransferWrite1DeletingDestruct(CTransferWrite1* self, uint flags)
	{
		TWriteDestruct((CDlgTWrite*)self);
		if ((flags & 1) != 0)
		{
			delete(self, 72u);
		}
		return self;
	}

	internal unsafe static void TransferWrite1Destruct(CTransferWrite1* self)
	{
		TWriteDestruct((CDlgTWrite*)self);
	}

	internal unsafe static void TWR1DoDataExchange(CDlgTWR1* self, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* TWR1GetMessageMap(CDlgTWR1* self)
	{
		return TWR1GetThisMessageMap();
	}

	/// <summary>
	/// The write dialog keeps its channel at offset 188, not 184 as in the read dialog.
	/// </summary>
	internal unsafe static int TWR1Create(CDlgTWR1* self, powermeter_channel_t chn)
	{
		*(int*)((nint)self + 188) = (int)chn;
		return DialogCreateByTemplateName((CDialog*)self, 1072, null);
	}

	/// <summary>
	/// The child dialog pointer sits at offset 16 and the created flag at offset 20, unlike offsets
	/// 8 and 12 in the read counterpart. It returns 1 regardless of the create result.
	/// </summary>
	internal unsafe static int TransferWrite1ChnCreate(CTransferWrite1Chn* self, powermeter_channel_t chn)
	{
		CDlgTWR1* dialog = (CDlgTWR1*)(*(int*)((nint)self + 16));
		*(int*)((nint)dialog + 188) = (int)chn;
		DialogCreateByTemplateName((CDialog*)dialog, 1072, null);
		WndShowWindow((CWnd*)(*(int*)((nint)self + 16)), 5);
		*(int*)((nint)self + 20) = 1;
		return 1;
	}

	internal unsafe static CRuntimeClass* TransferWriteGetBaseClass()
	{
		return PropertyPageGetThisClass();
	}

	internal unsafe static void TransferWriteDoDataExchange(CDlgTransferWrite* self, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* TransferWriteGetMessageMap(CDlgTransferWrite* self)
	{
		return TransferWriteGetThisMessageMap();
	}

	/// <summary>
	/// Passing force 1 makes the saved-rect cleanup run even when the rect is already empty, so
	/// control 1184 is hidden on every page exit.
	/// </summary>
	internal unsafe static int TransferWriteOnKillActive(CDlgTransferWrite* self)
	{
		KillTimer(*(int*)((nint)self + 32), 1u);
		TransferWriteInvalidateSavedRect(self, 1);
		int result;
		if (PropertyPageOnKillActive((CPropertyPage*)self) != 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal unsafe static void TransferWriteOnChannelA(CDlgTransferWrite* self)
	{
		TransferWriteStart(self, 0);
	}

	internal unsafe static void TransferWriteOnChannelB(CDlgTransferWrite* self)
	{
		TransferWriteStart(self, (powermeter_channel_t)1);
	}

	/// <summary>
	/// The saved rect at offset 304 holds left, top, right, bottom as ints. It is invalidated when
	/// any coordinate is nonzero or force is set, then emptied, so a second unforced call does
	/// nothing. Example: {0,0,0,0} with force 0 skips everything; {0,0,0,0} with force 1 still
	/// hides control 1184.
	/// </summary>
	internal unsafe static void TransferWriteInvalidateSavedRect(CDlgTransferWrite* self, int force)
	{
		int* rect = (int*)((nint)self + 304);
		if (rect[0] != 0 || rect[2] != 0 || rect[1] != 0 || rect[3] != 0 || force != 0)
		{
			InvalidateRect(*(int*)((nint)self + 32), (tagRECT*)rect, 1);
			SetRectEmpty((tagRECT*)rect);
			WndShowWindow(WndGetDlgItem((CWnd*)self, 1184), 0);
		}
	}

	/// <summary>
	/// Shifts every listed control by the same size. A control missing from this list stays put
	/// when the layout moves.
	/// </summary>
	internal unsafe static void TransferWriteMoveControls(CDlgTransferWrite* self, CSize size)
	{
		TransferWriteMoveControl(self, 1044, size);
		TransferWriteMoveControl(self, 1043, size);
		TransferWriteMoveControl(self, 1046, size);
		TransferWriteMoveControl(self, 1134, size);
		TransferWriteMoveControl(self, 1047, size);
		TransferWriteMoveControl(self, 1041, size);
		TransferWriteMoveControl(self, 1030, size);
		TransferWriteMoveControl(self, 1361, size);
		TransferWriteMoveControl(self, 1092, size);
		TransferWriteMoveControl(self, 1362, size);
		TransferWriteMoveControl(self, 1042, size);
		TransferWriteMoveControl(self, 1031, size);
		TransferWriteMoveControl(self, 1363, size);
		TransferWriteMoveControl(self, 1091, size);
		TransferWriteMoveControl(self, 1364, size);
		TransferWriteMoveControl(self, 1127, size);
		TransferWriteMoveControl(self, 1039, size);
		TransferWriteMoveControl(self, 1184, size);
		TransferWriteMoveControl(self, 1267, size);
		TransferWriteMoveControl(self, 1266, size);
	}

	/// <summary>
	/// Stores the two lengths at offsets 32 and 8 and clears the int at offset 4 before any data is
	/// processed.
	/// </summary>
	internal unsafe static void ChecksumInit(CChecksum* self, int extendedLength, uint readLen)
	{
		*(int*)((nint)self + 32) = extendedLength;
		*(int*)((nint)self + 8) = (int)readLen;
		*(int*)((nint)self + 4) = 0;
	}

	/// <summary>
	/// Same guarded construction as the other factories, for a 40-byte object.
	/// </summary>
	internal unsafe static CObject* EpromDataCreateObject()
	{
		CEpromData* memory = (CEpromData*)@new(40u);
		bool constructed = false;
		CEpromData* result;
		try
		{
			if (memory != null)
			{
				result = EpromDataConstruct(memory);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), memory);
			}
		}
		return (CObject*)result;
	}

	internal unsafe static CRuntimeClass* EpromDataGetBaseClass()
	{
		return ObjectGetThisClass();
	}

	internal unsafe static int quo(CEpromData* self)
	{
		return *(int*)((nint)self + 8);
	}

	/// <summary>
	/// Parses 3 hex characters at the member cursor (offset 12) into the double at offset 16, then
	/// moves the cursor on by 3. Two calls that start at position p leave the cursor at p+6.
	/// </summary>
	internal unsafe static double EpromDataReadHex3(CEpromData* self)
	{
		nint valuePtr = (nint)self + 16;
		asciihex2val((double*)valuePtr, *(int*)((nint)self + 12), 3, 1);
		nint positionPtr = (nint)self + 12;
		*(int*)positionPtr = *(int*)positionPtr + 3;
		return *(double*)valuePtr;
	}

	/// <summary>
	/// This overload advances the caller's cursor instead and leaves offset 12 alone. It still
	/// overwrites the double at offset 16.
	/// </summary>
	internal unsafe static double EpromDataReadHex3(CEpromData* self, byte** DataPtr)
	{
		nint valuePtr = (nint)self + 16;
		asciihex2val((double*)valuePtr, *(int*)DataPtr, 3, 1);
		*(int*)DataPtr = *(int*)DataPtr + 3;
		return *(double*)valuePtr;
	}

	internal unsafe static double EpromDataReadHex2(CEpromData* self, byte** DataPtr)
	{
		nint valuePtr = (nint)self + 16;
		asciihex2val((double*)valuePtr, *(int*)DataPtr, 2, 1);
		*(int*)DataPtr = *(int*)DataPtr + 2;
		return *(double*)valuePtr;
	}

	/// <summary>
	/// Writes 3 characters at the member cursor and advances it by 3, so writes and reads at the
	/// member cursor stay in step.
	/// </summary>
	internal unsafe static void EpromDataWriteHex3(CEpromData* self, double value)
	{
		val2asciihex(*(int*)((nint)self + 12), value, 3, 1);
		*(int*)((nint)self + 12) = *(int*)((nint)self + 12) + 3;
	}

	internal unsafe static void EpromDataWriteHex3(CEpromData* self, byte** DataPtr, double value)
	{
		val2asciihex(*(int*)DataPtr, value, 3, 1);
		*(int*)DataPtr = *(int*)DataPtr + 3;
	}

	internal unsafe static void EpromDataWriteHex2(CEpromData* self, byte** DataPtr, double value)
	{
		val2asciihex(*(int*)DataPtr, value, 2, 1);
		*(int*)DataPtr = *(int*)DataPtr + 2;
	}

	internal unsafe static sbyte* strchr(sbyte* _String, int _Ch)
	{
		return CrtStrchr(_String, _Ch);
	}

	internal unsafe static void ExceptionDestruct(CException* self)
	{
	}

	/// <summary>
	/// Checks the index against the size at offset 8. With size 4, index 3 returns the data pointer
	/// at offset 4 plus 3, while index 4 or -1 throws.
	/// </summary>
	internal unsafe static byte* ByteArrayElementAt(CByteArray* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((nint)self + 8))
		{
			return (byte*)(*(int*)((nint)self + 4) + nIndex);
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal unsafe static byte* ByteArrayElementAtConst(CByteArray* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((nint)self + 8))
		{
			return (byte*)(*(int*)((nint)self + 4) + nIndex);
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// A grow-by of -1 keeps the existing growth setting while the size drops to 0.
	/// </summary>
	internal unsafe static void ByteArrayRemoveAll(CByteArray* self)
	{
		ByteArraySetSize(self, 0, -1);
	}

	internal unsafe static void UIntArrayRemoveAll(CUIntArray* self)
	{
		UIntArraySetSize(self, 0, -1);
	}

	/// <summary>
	/// Replacement starts just past the last character with code 92, or at 0 if there is none. Only
	/// two characters are overwritten and the string length stays the same, so newHeader needs at
	/// least two characters.
	/// </summary>
	internal unsafe static void ReplaceFileNameHeader(ATL.CStringT* fNamePath, ATL.CStringT* newHeader)
	{
		int position = CStringReverseFind(fNamePath, 92);
		if (position >= 0)
		{
			position++;
		}
		else
		{
			position = 0;
		}
		CStringSetAt((ATL.CSimpleStringT*)fNamePath, position, CStringItem((ATL.CSimpleStringT*)newHeader, 0));
		CStringSetAt((ATL.CSimpleStringT*)fNamePath, position + 1, CStringItem((ATL.CSimpleStringT*)newHeader, 1));
	}

	/// <summary>
	/// Scales *value in place to an engineering power of 10 and returns exponent/3+4, which lies in
	/// 0..8. Examples: 2500 gives exponent 3, value 2.5 and returns 5; 999 gives exponent 2,
	/// engineering 0, so it stays 999 and returns 4. Zero, values between 0.1 and 1, and magnitudes
	/// at or below 1e-12 are left unchanged and return 4.
	/// </summary>
	internal unsafe static int value2format(double* value)
	{
		int exponent = 0;
		double original = *value;
		double magnitude = Math.Abs(original);
		if (original != 0.0)
		{
			if (magnitude > 1.0 || magnitude < 0.1)
			{
				if (magnitude > 1E-12)
				{
					// The cast truncates toward zero: log10(0.02) = -1.699 becomes -1. The result
					// is then clamped to the range -12..12.
					exponent = (int)Math.Log10(magnitude);
					int clamped = 0;
					clamped = ((exponent >= -12) ? ((exponent <= 12) ? exponent : 12) : (-12));
					exponent = clamped;
				}
				// Integer division truncates toward zero, so -1/3*3 = 0. The step below then moves
				// small values down to -3. Example: 0.02 becomes 20 with exponent -3, and the
				// method returns 3.
				int engineering = exponent / 3 * 3;
				if (magnitude < 0.5 && exponent != engineering)
				{
					engineering -= 3;
				}
				exponent = engineering;
			}
			*value = original / Math.Pow(10.0, exponent);
		}
		return exponent / 3 + 4;
	}

	/// <summary>
	/// coor picks a pair of doubles at 400+8*coor and 432+8*coor. The value minus the first,
	/// divided by the second, is truncated to a pixel. Example: 12 with 10 and 0.5 gives 4.
	/// </summary>
	internal unsafe static int FormatValueToPixel(CFormat* self, double value, int coor)
	{
		nint offset = (nint)coor * 8 + (nint)self;
		return (int)((value - *(double*)(offset + 400)) / *(double*)(offset + 432));
	}

	/// <summary>
	/// The saved rect at offset 488 holds logical coordinates. It is converted in place to device
	/// units as two points, invalidated, repainted at once, and then emptied so a repeat call does
	/// nothing.
	/// </summary>
	internal unsafe static void FormatInvalidateSavedRect(CFormat* self, CDC* pDC, CWnd* pWnd)
	{
		int* rect = (int*)((nint)self + 488);
		if (rect[0] != 0 || rect[2] != 0 || rect[1] != 0 || rect[3] != 0)
		{
			LPtoDP(*(int*)((nint)pDC + 8), (tagPOINT*)rect, 2);
			InvalidateRect(*(int*)((nint)pWnd + 32), (tagRECT*)rect, 1);
			UpdateWindow(*(int*)((nint)pWnd + 32));
			SetRectEmpty((tagRECT*)rect);
		}
	}

	internal unsafe static void FormatClearArrays(CFormat* self)
	{
		DoubleArraySetSize((CArray<double, double>*)((nint)self + 56), 0, -1);
		DoubleArraySetSize((CArray<double, double>*)((nint)self + 76), 0, -1);
		DoubleArraySetSize((CArray<double, double>*)((nint)self + 96), 0, -1);
		DoubleArraySetSize((CArray<double, double>*)((nint)self + 116), 0, -1);
	}

	/// <summary>
	/// The base size comes from TextDefGetSize5. For example, size 20 gives 22, or 26 when the
	/// factor 1.3 applies; the result is truncated.
	/// </summary>
	internal unsafe static int FormatGetLineHeight(CFormat* self, CDC* pDC)
	{
		double factor = 1.1;
		if (*(int*)((nint)self + 32) > 1200 || GetDeviceCaps(*(int*)((nint)pDC + 8), 10) < 800)
		{
			factor = 1.3;
		}
		return (int)(TextDefGetSize5((CTextDef*)((nint)self + 256)) * factor);
	}

	/// <summary>
	/// The X scale fields sit at offsets 144 to 176. FormatSetScaleY uses the same layout shifted
	/// by 40 bytes.
	/// </summary>
	internal unsafe static void FormatSetScaleX(CFormat* self, int ScaleMode, int ScaleSteps, double ScaleMin, double ScaleMax, int Norm2MaxExp, int pixlMinOffset)
	{
		*(int*)((nint)self + 148) = ScaleMode;
		*(int*)((nint)self + 152) = ScaleSteps;
		*(double*)((nint)self + 160) = ScaleMin;
		*(double*)((nint)self + 168) = ScaleMax;
		*(int*)((nint)self + 176) = Norm2MaxExp;
		*(int*)((nint)self + 144) = pixlMinOffset;
	}

	internal unsafe static void FormatSetScaleY(CFormat* self, int ScaleMode, int ScaleSteps, double ScaleMin, double ScaleMax, int Norm2MaxExp, int pixlMinOffset)
	{
		*(int*)((nint)self + 188) = ScaleMode;
		*(int*)((nint)self + 192) = ScaleSteps;
		*(double*)((nint)self + 200) = ScaleMin;
		*(double*)((nint)self + 208) = ScaleMax;
		*(int*)((nint)self + 216) = Norm2MaxExp;
		*(int*)((nint)self + 184) = pixlMinOffset;
	}

	/// <summary>
	/// The scaling decision reads the previous metafile byte at offset 224 before it is overwritten
	/// below. The printing flag at pDC+12 is the same one DcIsPrinting returns.
	/// </summary>
	internal unsafe static void FormatSetTextScaling(CFormat* self, CDC* pDC, int ScaleAllowed, double addScaling, [MarshalAs(UnmanagedType.U1)] bool metafile)
	{
		int scaled;
		if (*(int*)((nint)pDC + 12) == 0 && ScaleAllowed == 0 && *(byte*)((nint)self + 224) == 0)
		{
			scaled = 0;
		}
		else
		{
			scaled = 1;
		}
		CFormat* textDef = (CFormat*)((nint)self + 256);
		TextDefSetPrinting((CTextDef*)textDef, scaled);
		*(bool*)((nint)self + 224) = metafile;
		*(int*)((nint)self + 228) = 16;
		// A false metafile argument leaves the TextDef metafile flag as it was, because it is only
		// ever set to 1 here. The int at offset 228 becomes 16 or 48.
		if (metafile)
		{
			TextDefSetMetafile((CTextDef*)textDef, 1);
			*(int*)((nint)self + 228) = 48;
		}
	}

	internal unsafe static void DcLPtoDP(CDC* self, tagPOINT* lpPoints, int nCount)
	{
		LPtoDP(*(int*)((nint)self + 8), lpPoints, nCount);
	}

	internal unsafe static int DcGetMapMode(CDC* self)
	{
		return GetMapMode(*(int*)((nint)self + 8));
	}

	internal unsafe static int BrushCreateHatch(CBrush* self, int nIndex, uint crColor)
	{
		return GdiObjectAttach((CGdiObject*)self, CreateHatchBrush(nIndex, crColor));
	}

	internal unsafe static int DcIsPrinting(CDC* self)
	{
		return *(int*)((nint)self + 12);
	}

	internal unsafe static void PointOffset(CPoint* self, int xOffset, int yOffset)
	{
		*(int*)self = *(int*)self + xOffset;
		*(int*)((nint)self + 4) = *(int*)((nint)self + 4) + yOffset;
	}

	internal unsafe static CRect* RectAssign(CRect* self, tagRECT* lpSrcRect)
	{
		CopyRect((tagRECT*)self, lpSrcRect);
		return self;
	}

	internal unsafe static int DcRectangle(CDC* self, tagRECT* lpRect)
	{
		// Draws with the handle at offset 4 of the DC and the rect read as left, top, right,
		// bottom.
		return Rectangle(*(int*)((nint)self + 4), *(int*)lpRect, *(int*)((nint)lpRect + 4), *(int*)((nint)lpRect + 8), *(int*)((nint)lpRect + 12));
	}

	internal unsafe static int DcEllipse(CDC* self, tagRECT* lpRect)
	{
		return Ellipse(*(int*)((nint)self + 4), *(int*)lpRect, *(int*)((nint)lpRect + 4), *(int*)((nint)lpRect + 8), *(int*)((nint)lpRect + 12));
	}

	internal unsafe static void RectOrAssign(CRect* self, tagRECT* rect)
	{
		UnionRect((tagRECT*)self, (tagRECT*)self, rect);
	}

	/// <summary>
	/// Swaps the edges so that left &lt;= right and top &lt;= bottom. Example: {10,0,2,5} becomes
	/// {2,0,10,5}.
	/// </summary>
	internal unsafe static void RectNormalize(CRect* self)
	{
		int left = *(int*)self;
		int right = *(int*)((nint)self + 8);
		if (left > right)
		{
			*(int*)self = right;
			*(int*)((nint)self + 8) = left;
		}
		int top = *(int*)((nint)self + 4);
		int bottom = *(int*)((nint)self + 12);
		if (top > bottom)
		{
			*(int*)((nint)self + 4) = bottom;
			*(int*)((nint)self + 12) = top;
		}
	}

	internal unsafe static void FormatNumSetTextScaling(CFormatNum* self, CDC* pDC, int noScale)
	{
		int scaled;
		if (*(int*)((nint)pDC + 12) == 0 && noScale == 0)
		{
			scaled = 0;
		}
		else
		{
			scaled = 1;
		}
		TextDefSetPrinting((CTextDef*)((nint)self + 4), scaled);
	}

	/// <summary>
	/// Clears both the printing flag (offset 0) and the metafile flag (offset 4) before the size
	/// tables are filled.
	/// </summary>
	internal unsafe static CTextDef* TextDefConstruct(CTextDef* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		TextDefInitSizes(self);
		return self;
	}

	/// <summary>
	/// Sets only the printing flag and leaves offset 4 as the memory held it.
	/// </summary>
	internal unsafe static CTextDef* TextDefConstruct(CTextDef* self, int IsPrinting)
	{
		*(int*)self = IsPrinting;
		TextDefInitSizes(self);
		return self;
	}

	internal unsafe static void TextDefDestruct(CTextDef* self)
	{
	}

	internal unsafe static void TextDefSetPrinting(CTextDef* self, int flag)
	{
		*(int*)self = flag;
	}

	internal unsafe static void TextDefSetMetafile(CTextDef* self, int flag)
	{
		*(int*)((nint)self + 4) = flag;
	}

	/// <summary>
	/// The metafile flag wins and returns 3 times the screen size at offset 8. Otherwise the
	/// printing flag picks the size at offset 36, else the size at offset 8. Example: with screen
	/// 10 and printing 40, metafile mode gives 30. Size n reads offsets 8+4n and 36+4n.
	/// </summary>
	internal unsafe static uint TextDefGetSize0(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 8) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 36);
		}
		else
		{
			result = *(int*)((nint)self + 8);
		}
		return (uint)result;
	}

	internal unsafe static uint TextDefGetSize1(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 12) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 40);
		}
		else
		{
			result = *(int*)((nint)self + 12);
		}
		return (uint)result;
	}

	internal unsafe static uint TextDefGetSize2(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 16) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 44);
		}
		else
		{
			result = *(int*)((nint)self + 16);
		}
		return (uint)result;
	}

	internal unsafe static uint TextDefGetSize3(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 20) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 48);
		}
		else
		{
			result = *(int*)((nint)self + 20);
		}
		return (uint)result;
	}

	internal unsafe static uint TextDefGetSize4(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 24) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 52);
		}
		else
		{
			result = *(int*)((nint)self + 24);
		}
		return (uint)result;
	}

	internal unsafe static uint TextDefGetSize5(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 28) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 56);
		}
		else
		{
			result = *(int*)((nint)self + 28);
		}
		return (uint)result;
	}

	internal unsafe static uint TextDefGetSize6(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 32) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 60);
		}
		else
		{
			result = *(int*)((nint)self + 32);
		}
		return (uint)result;
	}

	/// <summary>
	/// qzo and qzp read the same fields as TextDefGetSize5, so all three return the same size.
	/// </summary>
	internal unsafe static uint qzo(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 28) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 56);
		}
		else
		{
			result = *(int*)((nint)self + 28);
		}
		return (uint)result;
	}

	internal unsafe static uint qzp(CTextDef* self)
	{
		if (*(int*)((nint)self + 4) != 0)
		{
			return (uint)(*(int*)((nint)self + 28) * 3);
		}
		int result;
		if (*(int*)self != 0)
		{
			result = *(int*)((nint)self + 56);
		}
		else
		{
			result = *(int*)((nint)self + 28);
		}
		return (uint)result;
	}

	internal unsafe static int GpibErrorGetCode(CGpibError* self)
	{
		return *(int*)self;
	}

	internal unsafe static void GpibErrorAssign(CGpibError* self, int x)
	{
		*(int*)self = x;
	}

	/// <summary>
	/// Adds error bits with OR so earlier bits are kept; use GpibErrorAssign to overwrite them.
	/// </summary>
	internal unsafe static void GpibErrorOrAssign(CGpibError* self, int x)
	{
		int current = *(int*)self;
		*(int*)self = current | x;
	}

	/// <summary>
	/// Length is found by scanning to the terminating zero byte. An empty string assigns length 0.
	/// </summary>
	internal unsafe static void GpibErrorSetText(CGpibError* self, sbyte* text)
	{
		sbyte* end = text;
		if (*text != 0)
		{
			do
			{
				end = (sbyte*)((nint)end + 1);
			}
			while (*end != 0);
		}
		int length = (int)((nint)end - (nint)text);
		StringAssign((std.basic_string*)((nint)self + 4), text, (uint)length);
	}

	internal unsafe static void IconFrameDestruct(CIconFrame* self)
	{
		DialogDestruct((CDialog*)self);
	}

	internal unsafe static int rce(CNrvd2State* self)
	{
		return *(int*)((nint)self + 76);
	}

	internal unsafe static int rcm(CNrvd3State* self)
	{
		return 0;
	}

	internal unsafe static int rcn(CNrvd3State* self)
	{
		return *(int*)((nint)self + 76);
	}

	/// <summary>
	/// Returns 1 only for an error code below 3 when NrvdStateGetStatus reports 0.
	/// </summary>
	internal unsafe static int NrvdStateCheckError(CNrvdState* self, int error)
	{
		int result;
		if (error < 3 && NrvdStateGetStatus(self) == 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal unsafe static int rde(CNrvdState* self)
	{
		return *(int*)((nint)self + 72);
	}

	internal unsafe static int rdi(CNrvdState* self, CWnd* window)
	{
		return rcz(self, window, 1, 0);
	}

	/// <summary>
	/// Copies the code, the string at offset 4 and the int at offset 28, and returns self so
	/// assignments can chain.
	/// </summary>
	internal unsafe static CGpibError* GpibErrorAssign(CGpibError* self, CGpibError* other)
	{
		*(int*)self = *(int*)other;
		StringAssign((std.basic_string*)((nint)self + 4), (std.basic_string*)((nint)other + 4));
		*(int*)((nint)self + 28) = *(int*)((nint)other + 28);
		return self;
	}

	/// <summary>
	/// On entry *bufferBinOUTLen is the output capacity; on exit it is the number of complete bytes
	/// written. Example: "1A3" with capacity 4 writes 0x1A and counts 1, while the trailing '3'
	/// leaves 0x30 in the next byte without counting it. Empty input or capacity 0 yields 0.
	/// </summary>
	internal unsafe static void NrvdStateHexToBinary(CNrvdState* self, sbyte* bufferHexIN, sbyte* bufferBinOUT, uint* bufferBinOUTLen)
	{
		sbyte* end = bufferHexIN;
		if (*bufferHexIN != 0)
		{
			do
			{
				end = (sbyte*)((nint)end + 1);
			}
			while (*end != 0);
		}
		int hexLength = (int)((nint)end - (nint)bufferHexIN);
		uint capacity = (uint)(*(int*)bufferBinOUTLen);
		*(int*)bufferBinOUTLen = 0;
		if (hexLength <= 0)
		{
			return;
		}
		for (int index = 0; index < hexLength; index++)
		{
			int nibble = *(index + bufferHexIN);
			if (isdigit(nibble) != 0)
			{
				nibble -= 48;
			}
			else if (isxdigit(nibble) != 0)
			{
				// Letters become 10 to 15 from either case.
				nibble = ((isupper(nibble) != 0) ? (nibble - 65) : (nibble - 97));
				nibble += 10;
			}
			else
			{
				// Any non-hex character counts as nibble 0, so "zz" produces a zero byte instead
				// of stopping the loop.
				nibble = 0;
			}
			uint outIndex = (uint)(*(int*)bufferBinOUTLen);
			// The check runs before either nibble is stored, so nothing is written past the
			// capacity.
			if (outIndex >= capacity)
			{
				break;
			}
			// An even index writes the high nibble and resets the byte. The following odd index
			// adds the low nibble and only then counts the byte.
			if ((index & 1) != 0)
			{
				*(sbyte*)((int)outIndex + (nint)bufferBinOUT) = (sbyte)(*(sbyte*)((int)outIndex + (nint)bufferBinOUT) + nibble);
				*(int*)bufferBinOUTLen = *(int*)bufferBinOUTLen + 1;
			}
			else
			{
				*(sbyte*)((int)outIndex + (nint)bufferBinOUT) = (sbyte)(nibble * 16);
			}
		}
	}
}
