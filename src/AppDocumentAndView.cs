/*
 * Helpers for an MFC document/view application that mostly read or write fields of native objects
 * at fixed byte offsets, or forward to Win32 calls using the handle each wrapper stores: the HWND
 * at offset 32 of a window, the HMENU at offset 4 of a menu and the HDC at offset 4 of a device
 * context. Base64 routines compute encoded sizes and decode text, and Base64Decode can first be
 * called with a null destination to learn the size it needs. WindowInfoConstruct fills a
 * window-placement snapshot with a checksum, and WindowInfoIsValid later tests it. Other routines
 * remove commands, and the separators above them, from the menu bar. Object factories allocate
 * fixed-size blocks and free them if construction throws, and a group of std::string helpers
 * compares 24-byte strings and finds the largest in a range.
 */
using System;
using System.Runtime.InteropServices;

partial class Module1
{
	/// <summary>
	/// Copies one term into another field by field and returns self so assignments can chain. It
	/// copies five string members, the double at 120 and the int at 128. The double at 136 is reset
	/// to 0.0 instead of copied, so the target never takes that value from the source.
	/// </summary>
	internal static unsafe CTerm* TermAssign(CTerm* self, CTerm* Iterm)
	{
		CStringAssign((ATL.CStringT*)((nint)self + 96), (ATL.CStringT*)((nint)Iterm + 96));
		CStringAssign((ATL.CStringT*)((nint)self + 104), (ATL.CStringT*)((nint)Iterm + 104));
		CStringAssign((ATL.CStringT*)((nint)self + 100), (ATL.CStringT*)((nint)Iterm + 100));
		CStringAssign((ATL.CStringT*)((nint)self + 108), (ATL.CStringT*)((nint)Iterm + 108));
		*(double*)((nint)self + 120) = (*(double*)((nint)Iterm + 120));
		CStringAssign((ATL.CStringT*)((nint)self + 112), (ATL.CStringT*)((nint)Iterm + 112));
		*(int*)((nint)self + 128) = (*(int*)((nint)Iterm + 128));
		*(double*)((nint)self + 136) = 0.0;
		// The three double arrays start at 144 and lie 20 bytes apart (144, 164, 184). offset is
		// the distance from self to Iterm, so element + offset addresses the matching array in the
		// source, and the loop copies exactly three.
		CTerm* element = (CTerm*)((nint)self + 144);
		uint remaining;
		int offset = unchecked((int)((nint)Iterm - (nint)self));
		remaining = 3u;
		do
		{
			DoubleArrayCopy((CArray<double, double>*)(nint)element, (CArray<double, double>*)(offset + (nint)element));
			element = (CTerm*)((nint)element + 20);
			remaining--;
		}
		while (remaining > 0u);
		return self;
	}

	/// <summary>
	/// Returns the buffer size for Base64 text of nSrcLen bytes. Flag bit 1 skips the partial-group
	/// adjustment, and flag bit 2 skips the two line-end characters per line. Example with both
	/// bits clear and nSrcLen 10: 40/3 = 13, plus 10 mod 3 gives 14, one line of 14 padded to 16,
	/// plus 2 for its line end = 18.
	/// </summary>
	internal static int Base64EncodeGetRequiredLength(int nSrcLen, uint dwFlags)
	{
		// Multiplying in 64 bits keeps the check below meaningful for lengths whose fourfold value
		// would overflow int.
		long encodedLength = nSrcLen * 4L;
		// A result above int.MaxValue cannot be returned as an int, so it is reported through ThrowHResult
		// with an HRESULT failure code instead.
		if (encodedLength > int.MaxValue)
		{
			ThrowHResult(-2147467259);
		}
		int result = (int)(encodedLength / 3L);
		if ((dwFlags & 1) == 0)
		{
			// Adds nSrcLen mod 3, one extra character for each byte in an incomplete final group.
			result = nSrcLen - nSrcLen / 3 * 3 + result;
		}
		// Lines hold 76 characters, and lineCount always counts one line for the remainder, even
		// when it is empty. A result of exactly 76 therefore gets fullLines 1, lineCount 2 and
		// four line-end characters.
		int fullLines = result / 76;
		int lineCount = fullLines + 1;
		int lastLineLength = result - fullLines * 76;
		if (lastLineLength != 0)
		{
			// Only the last, partial line is rounded up to a multiple of 4, because a full line of
			// 76 already is one.
			int remainder = lastLineLength % 4;
			if (remainder != 0)
			{
				result = 4 - remainder + result;
			}
		}
		if ((dwFlags & 2) == 0)
		{
			result = lineCount * 2 + result;
		}
		return result;
	}

	/// <summary>
	/// Maps one Base64 alphabet character to its 6-bit value and returns -1 for anything else,
	/// including '=' padding and NUL. Subtracting in uint turns each range test into a single
	/// compare, because for ch below 65, ch - 65 wraps to a huge value and fails offset &lt;= 25.
	/// Examples: 'A' gives 0, 'a' (97) gives 26, '0' (48) gives 52, '+' gives 62 and '/' gives 63.
	/// </summary>
	internal static int DecodeBase64Char(uint ch)
	{
		uint offset = ch - 65;
		if (offset <= 25)
		{
			return (int)offset;
		}
		if (ch - 97 <= 25)
		{
			return (int)ch - 71;
		}
		if (ch - 48 <= 9)
		{
			return (int)ch + 4;
		}
		if (ch == 43)
		{
			return 62;
		}
		int result;
		if (ch != 47)
		{
			result = -1;
		}
		else
		{
			result = 63;
		}
		return result;
	}

	/// <summary>
	/// Decodes up to nSrcLen characters into pbDest and stores the decoded byte count in
	/// *pnDestLen. Returns 1 on success, and 0 when szSrc or pnDestLen is null or the output does
	/// not fit. A null pbDest counts as overflow from the start, so nothing is written but
	/// *pnDestLen still receives the full decoded length.
	/// </summary>
	internal unsafe static int Base64Decode(sbyte* szSrc, int nSrcLen, byte* pbDest, int* pnDestLen)
	{
		if (szSrc != null && pnDestLen != null)
		{
			sbyte* end = szSrc + nSrcLen;
			int written = 0;
			int overflow = ((nint)pbDest == 0) ? 1 : 0;
			if (szSrc < end)
			{
				// A NUL is tested only at the start of each four-character group; inside a group
				// it decodes to -1 and is skipped like any other invalid character.
				while (*szSrc != 0)
				{
					uint bits = 0u;
					int bitCount = 0;
					int charCount = 0;
					while (szSrc < end)
					{
						int value = DecodeBase64Char((uint)(*(szSrc++)));
						if (value == -1)
						{
							// Cancels the increment below, so characters outside the alphabet,
							// such as '=', do not count toward the four characters of a group.
							charCount--;
						}
						else
						{
							bits = (bits << 6) | (uint)value;
							bitCount += 6;
						}
						charCount++;
						if (charCount >= 4)
						{
							break;
						}
					}
					if (overflow == 0)
					{
						// The check runs before any byte of the group is written, so a group that
						// would not fit sets overflow and writes none of its bytes. Bytes from
						// earlier groups stay in pbDest, and written keeps counting so the full
						// length is still reported.
						overflow = ((bitCount / 8 + written <= *pnDestLen) ? overflow : 1);
					}
					// Left-aligns the collected bits in a 24-bit window, so each output byte is
					// taken from bits 16 to 23. Example for "TQ==": T=19 and Q=16 give 1232 in 12
					// bits, shifted left by 12, which yields one byte, 1232 >> 4 = 77.
					bits <<= 24 - bitCount;
					int byteCount = bitCount / 8;
					if (0 < byteCount)
					{
						uint remaining = (uint)byteCount;
						written += byteCount;
						do
						{
							if (overflow == 0)
							{
								*pbDest = (byte)((int)bits >> 16);
								pbDest++;
							}
							// Shifting after each byte moves the next 8 bits into the 16 to 23
							// window; bits above bit 31 fall off harmlessly.
							bits <<= 8;
							remaining--;
						}
						while (remaining > 0);
					}
					if (szSrc >= end)
					{
						break;
					}
				}
			}
			*pnDestLen = written;
			int result;
			if (overflow != 0)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result;
		}
		return 0;
	}

	/// <summary>
	/// Fills a WINDOWPLACEMENT with the frame's placement, adds status bar and tool bar visibility
	/// flags at offsets 44 and 45, and stores a 16-bit byte-sum checksum at 46. On failure the
	/// length field is set to 0, which WindowInfoIsValid reads as invalid.
	/// </summary>
	internal unsafe static CRecalApp.windowInfo_t* WindowInfoConstruct(CRecalApp.windowInfo_t* self, CWnd* wnd)
	{
		*(sbyte*)((nint)self + 44) = 0;
		*(sbyte*)((nint)self + 45) = 0;
		*(short*)((nint)self + 46) = 0;
		*(int*)self = 44;
		// The length field set to 44 just before this call is the WINDOWPLACEMENT size that
		// GetWindowPlacement requires in that field.
		if (WndGetWindowPlacement(wnd, (tagWINDOWPLACEMENT*)self) != 0)
		{
			CWnd* statusBar = WndGetDescendantWindow(*(HWND__**)((nint)wnd + 32), 59393, 0);
			// 0x10000000 is the WS_VISIBLE style bit, so the flag is 1 only when the bar exists
			// and is currently shown.
			if (statusBar != null && (WndGetStyle(statusBar) & 0x10000000) != 0)
			{
				*(sbyte*)((nint)self + 44) = 1;
			}
			else
			{
				*(sbyte*)((nint)self + 44) = 0;
			}
			CWnd* toolBar = WndGetDescendantWindow(*(HWND__**)((nint)wnd + 32), 59392, 0);
			if (toolBar != null && (WndGetStyle(toolBar) & 0x10000000) != 0)
			{
				*(sbyte*)((nint)self + 45) = 1;
			}
			else
			{
				*(sbyte*)((nint)self + 45) = 0;
			}
			// Sums bytes 0 through 45, two per pass over 23 passes: cursor + backOffset reads the
			// even byte and cursor reads the odd one. Each byte is read as sbyte, so values above
			// 127 are sign-extended and lower the 16-bit sum. The checksum field lies past byte 45
			// and is zero when the loop starts, so it is not summed.
			CRecalApp.windowInfo_t* second = (CRecalApp.windowInfo_t*)((nint)self + 1);
			ushort checksum = *(ushort*)((nint)self + 46);
			CRecalApp.windowInfo_t* cursor = second;
			int backOffset = unchecked((int)((nint)self - (nint)second));
			uint pairs = 23u;
			do
			{
				checksum = (ushort)((*(sbyte*)((nint)cursor + backOffset)) + checksum);
				*(short*)((nint)self + 46) = (short)checksum;
				checksum = (ushort)((*(sbyte*)cursor) + checksum);
				*(short*)((nint)self + 46) = (short)checksum;
				cursor = (CRecalApp.windowInfo_t*)((nint)cursor + 2);
				pairs--;
			}
			while (pairs > 0);
		}
		else
		{
			*(int*)self = 0;
		}
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool WindowInfoIsValid(CRecalApp.windowInfo_t* self)
	{
		// Tests only the length field, which WindowInfoConstruct sets to 0 when GetWindowPlacement
		// fails; the checksum is not rechecked here.
		return *(int*)self != 0;
	}

	internal unsafe static void AboutDlgDestruct(CAboutDlg* self)
	{
		DialogDestruct((CDialog*)self);
	}

	internal unsafe static void AboutDlgDoDataExchange(CAboutDlg* self, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* AboutDlgGetMessageMap(CAboutDlg* self)
	{
		return AboutDlgGetThisMessageMap();
	}

	internal unsafe static AFX_MSGMAP* RecalAppGetMessageMap(CRecalApp* self)
	{
		return RecalAppGetThisMessageMap();
	}

	/// <summary>
	/// Removes command 32800 from the second-to-last top-level menu of pMenuLine. When the command
	/// is found, it also removes the item just above it if that item is a separator. Nothing
	/// changes when the submenu or the command is missing.
	/// </summary>
	internal unsafe static void RecalAppRemoveMenuItem32800(CRecalApp* self, CMenu* pMenuLine)
	{
		CMenu* menu = MenuFromHandle(GetSubMenu(*(HMENU__**)((nint)pMenuLine + 4), GetMenuItemCount(*(HMENU__**)((nint)pMenuLine + 4)) - 2));
		if (menu != null)
		{
			int menuItemCount = GetMenuItemCount(*(HMENU__**)((nint)menu + 4));
			int index = 0;
			// The search only finds the command's position, which locates the item above it for
			// the separator check after removal.
			while (index < menuItemCount && GetMenuItemID(*(HMENU__**)((nint)menu + 4), index) != 32800)
			{
				index++;
			}
			if (index < menuItemCount)
			{
				// Flag 0 removes by command. The later calls pass 1024 (MF_BYPOSITION), and 0x800
				// is MF_SEPARATOR, so the separator is dropped only when the command was actually
				// removed.
				int removed = RemoveMenu(*(HMENU__**)((nint)menu + 4), 32800u, 0u);
				int separator = index - 1;
				uint menuState = GetMenuState(*(HMENU__**)((nint)menu + 4), (uint)separator, 1024u);
				if (removed != 0 && (menuState & 0x800) != 0)
				{
					RemoveMenu(*(HMENU__**)((nint)menu + 4), (uint)separator, 1024u);
				}
			}
		}
	}

	/// <summary>
	/// Same steps as RecalAppRemoveMenuItem32800, for command 32824.
	/// </summary>
	internal unsafe static void RecalAppRemoveMenuItem32824(CRecalApp* self, CMenu* pMenuLine)
	{
		CMenu* menu = MenuFromHandle(GetSubMenu(*(HMENU__**)((nint)pMenuLine + 4), GetMenuItemCount(*(HMENU__**)((nint)pMenuLine + 4)) - 2));
		if (menu != null)
		{
			int menuItemCount = GetMenuItemCount(*(HMENU__**)((nint)menu + 4));
			int index = 0;
			while (index < menuItemCount && GetMenuItemID(*(HMENU__**)((nint)menu + 4), index) != 32824)
			{
				index++;
			}
			if (index < menuItemCount)
			{
				int removed = RemoveMenu(*(HMENU__**)((nint)menu + 4), 32824u, 0u);
				int separator = index - 1;
				uint menuState = GetMenuState(*(HMENU__**)((nint)menu + 4), (uint)separator, 1024u);
				if (removed != 0 && (menuState & 0x800) != 0)
				{
					RemoveMenu(*(HMENU__**)((nint)menu + 4), (uint)separator, 1024u);
				}
			}
		}
	}

	/// <summary>
	/// Acts only while the field at 428 is zero, and works on the first top-level submenu instead
	/// of the second to last. Unlike the other removers, it neither checks the submenu for null nor
	/// removes a neighbouring separator.
	/// </summary>
	internal unsafe static void RecalAppRemoveMenuItem32818(CRecalApp* self, CMenu* pMenuLine)
	{
		if (*(int*)((nint)self + 428) == 0)
		{
			CMenu* menu = MenuFromHandle(GetSubMenu(*(HMENU__**)((nint)pMenuLine + 4), 0));
			int menuItemCount = GetMenuItemCount(*(HMENU__**)((nint)menu + 4));
			int index = 0;
			while (index < menuItemCount && GetMenuItemID(*(HMENU__**)((nint)menu + 4), index) != 32818)
			{
				index++;
			}
			if (index < menuItemCount)
			{
				RemoveMenu(*(HMENU__**)((nint)menu + 4), 32818u, 0u);
			}
		}
	}

	/// <summary>
	/// Same steps as RecalAppRemoveMenuItem32800, for command 32826.
	/// </summary>
	internal unsafe static void RecalAppRemoveMenuItem32826(CRecalApp* self, CMenu* pMenuLine)
	{
		CMenu* menu = MenuFromHandle(GetSubMenu(*(HMENU__**)((nint)pMenuLine + 4), GetMenuItemCount(*(HMENU__**)((nint)pMenuLine + 4)) - 2));
		if (menu != null)
		{
			int menuItemCount = GetMenuItemCount(*(HMENU__**)((nint)menu + 4));
			int index = 0;
			while (index < menuItemCount && GetMenuItemID(*(HMENU__**)((nint)menu + 4), index) != 32826)
			{
				index++;
			}
			if (index < menuItemCount)
			{
				int removed = RemoveMenu(*(HMENU__**)((nint)menu + 4), 32826u, 0u);
				int separator = index - 1;
				uint menuState = GetMenuState(*(HMENU__**)((nint)menu + 4), (uint)separator, 1024u);
				if (removed != 0 && (menuState & 0x800) != 0)
				{
					RemoveMenu(*(HMENU__**)((nint)menu + 4), (uint)separator, 1024u);
				}
			}
		}
	}

	/// <summary>
	/// Chooses between two calls by the field at 364: zero calls sjj, and any other value calls sjh
	/// with zero arguments.
	/// </summary>
	internal unsafe static void sji(CRecalApp* self)
	{
		if (*(int*)((nint)self + 364) == 0)
		{
			sjj(self);
		}
		else
		{
			sjh(self, 0, 0u);
		}
	}

	internal unsafe static void sjk(CRecalApp* self)
	{
		sjl(self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RecalAppStringsAreSet(CRecalApp* self)
	{
		// True only when all three strings at 224, 228 and 232 are non-empty; evaluation stops at
		// the first empty one.
		int result = ((!CStringIsEmpty((ATL.CSimpleStringT*)((nint)self + 224)) && !CStringIsEmpty((ATL.CSimpleStringT*)((nint)self + 228)) && !CStringIsEmpty((ATL.CSimpleStringT*)((nint)self + 232))) ? 1 : 0);
		return result != 0;
	}

	internal unsafe static void sjn(CRecalApp* self)
	{
		sjo(self, 0);
	}

	internal unsafe static CFrameWnd* RecalAppGetActiveFrame(CRecalApp* self)
	{
		// Treats the main window as an MDI frame and returns its active child frame.
		return (CFrameWnd*)MDIFrameWndMDIGetActive((CMDIFrameWnd*)AfxGetMainWnd(), 0);
	}

	internal unsafe static int RecalAppProcessMessageFilter(CRecalApp* self, int code, tagMSG* lpMsg)
	{
		HWND__* hwndDialog = *(HWND__**)((nint)self + 600);
		if (hwndDialog != null)
		{
			HWND__* hwndTarget = (HWND__*)(*(int*)lpMsg);
			if (hwndTarget != hwndDialog)
			{
				IsChild(hwndDialog, hwndTarget);
			}
		}
		// Whatever the handle at 600 holds, the value returned is the base CWinThread filter's
		// result for code and lpMsg.
		return WinThreadProcessMessageFilter((CWinThread*)self, code, lpMsg);
	}

	/// <summary>
	/// The field at 524 is 1 only while sjh runs, and it is cleared once sjh returns.
	/// </summary>
	internal unsafe static void sks(CRecalApp* self)
	{
		*(int*)((nint)self + 524) = 1;
		sjh(self, 0, 0u);
		*(int*)((nint)self + 524) = 0;
	}

	internal unsafe static void RecalAppDebugOutput(CRecalApp* self, sbyte* fmttxt)
	{
		// Text reaches the debugger only while the field at 456 is nonzero.
		if (*(int*)((nint)self + 456) != 0)
		{
			OutputDebugStringA(fmttxt);
		}
	}

	internal unsafe static uint WinAppGetApplicationRecoveryPingInterval(CWinApp* self)
	{
		return 5000u;
	}

	internal unsafe static void* WinAppGetApplicationRecoveryParameter(CWinApp* self)
	{
		return (void*)0;
	}

	internal unsafe static uint WinAppGetApplicationRestartFlags(CWinApp* self)
	{
		return 0u;
	}

	/// <summary>
	/// This query and the five after it each test one bit of the flags word at 172 (0x20, 0x10, 8,
	/// 4, 2, 1). They return the masked bit, not 1, so a set flag here yields 0x20 and callers must
	/// test for nonzero.
	/// </summary>
	internal unsafe static int WinAppRestoreAutosavedFilesAtRestart(CWinApp* self)
	{
		return *(int*)((nint)self + 172) & 0x20;
	}

	internal unsafe static int WinAppReopenPreviousFilesAtRestart(CWinApp* self)
	{
		return *(int*)((nint)self + 172) & 0x10;
	}

	internal unsafe static int WinAppSupportsAutosaveAtInterval(CWinApp* self)
	{
		return *(int*)((nint)self + 172) & 8;
	}

	internal unsafe static int WinAppSupportsAutosaveAtRestart(CWinApp* self)
	{
		return *(int*)((nint)self + 172) & 4;
	}

	internal unsafe static int WinAppSupportsApplicationRecovery(CWinApp* self)
	{
		return *(int*)((nint)self + 172) & 2;
	}

	internal unsafe static int WinAppSupportsRestartManager(CWinApp* self)
	{
		return *(int*)((nint)self + 172) & 1;
	}

	internal unsafe static ATL.CStringT* DocGetPathName(CDocument* self)
	{
		return (ATL.CStringT*)((nint)self + 36);
	}

	internal unsafe static void MdiChildWndMDIActivate(CMDIChildWnd* self)
	{
		// Message 546 is WM_MDIACTIVATE. It goes to the window that wraps this child's parent,
		// with this child's handle from offset 32 as wParam.
		SendMessageA(*(HWND__**)((nint)WndFromHandle(GetParent(*(HWND__**)((nint)self + 32))) + 32), 546u, (uint)(*(int*)((nint)self + 32)), 0);
	}

	internal unsafe static void MDIFrameWndMDIActivate(CMDIFrameWnd* self, CWnd* pWndActivate)
	{
		// The target handle is read from offset 288 of the frame, and pWndActivate's window handle
		// is passed as wParam.
		SendMessageA(*(HWND__**)((nint)self + 288), 546u, (uint)(*(int*)((nint)pWndActivate + 32)), 0);
	}

	internal unsafe static CWnd* WndGetWindow(CWnd* self, uint nCmd)
	{
		return WndFromHandle(GetWindow(*(HWND__**)((nint)self + 32), nCmd));
	}

	internal unsafe static int DcCreateDC(CDC* self, sbyte* lpszDriverName, sbyte* lpszDeviceName, sbyte* lpszOutput, void* lpInitData)
	{
		return DcAttach(self, CreateDCA(lpszDriverName, lpszDeviceName, lpszOutput, (_devicemodeA*)lpInitData));
	}

	/// <summary>
	/// Like the other menu wrappers, this reads the HMENU stored at offset 4 of the CMenu and
	/// forwards the arguments unchanged to the Win32 call.
	/// </summary>
	internal unsafe static int MenuModifyMenu(CMenu* self, uint nPosition, uint nFlags, uint nIDNewItem, sbyte* lpszNewItem)
	{
		return ModifyMenuA(*(HMENU__**)((nint)self + 4), nPosition, nFlags, nIDNewItem, lpszNewItem);
	}

	internal unsafe static int MenuGetMenuString(CMenu* self, uint nIDItem, sbyte* lpString, int nMaxCount, uint nFlags)
	{
		return GetMenuStringA(*(HMENU__**)((nint)self + 4), nIDItem, lpString, nMaxCount, nFlags);
	}

	internal unsafe static uint MenuGetMenuItemID(CMenu* self, int nPos)
	{
		return GetMenuItemID(*(HMENU__**)((nint)self + 4), nPos);
	}

	internal unsafe static int MenuGetMenuItemCount(CMenu* self)
	{
		return GetMenuItemCount(*(HMENU__**)((nint)self + 4));
	}

	internal unsafe static uint MenuGetMenuState(CMenu* self, uint nID, uint nFlags)
	{
		return GetMenuState(*(HMENU__**)((nint)self + 4), nID, nFlags);
	}

	internal unsafe static int MenuRemoveMenu(CMenu* self, uint nPosition, uint nFlags)
	{
		return RemoveMenu(*(HMENU__**)((nint)self + 4), nPosition, nFlags);
	}

	internal unsafe static int MenuAppendMenu(CMenu* self, uint nFlags, uint nIDNewItem, sbyte* lpszNewItem)
	{
		return AppendMenuA(*(HMENU__**)((nint)self + 4), nFlags, nIDNewItem, lpszNewItem);
	}

	internal unsafe static CMenu* WndGetSystemMenu(CWnd* self, int bRevert)
	{
		return MenuFromHandle(GetSystemMenu(*(HWND__**)((nint)self + 32), bRevert));
	}

	internal unsafe static void WinAppSetHelpMode(CWinApp* self, AFX_HELP_TYPE eHelpType)
	{
		*(int*)((nint)self + 112) = (int)eHelpType;
	}

	/// <summary>
	/// Writes 1 into the same help-mode field at 112 that WinAppSetHelpMode sets.
	/// </summary>
	internal unsafe static void WinAppEnableHtmlHelp(CWinApp* self)
	{
		*(int*)((nint)self + 112) = 1;
	}

	internal unsafe static CWnd* WndGetDescendantWindow(CWnd* self, int nID, int bOnlyPerm)
	{
		return WndGetDescendantWindow(*(HWND__**)((nint)self + 32), nID, bOnlyPerm);
	}

	internal unsafe static CObject* RecalDocCreateObject()
	{
		// Allocates 528 bytes. If RecalDocConstruct throws, constructed stays false and the
		// finally block frees the memory before the exception continues. A null allocation yields
		// a null result without constructing anything.
		CRecalDoc* memory = (CRecalDoc*)@new(528u);
		bool constructed = false;
		CRecalDoc* document;
		try
		{
			if (memory != null)
			{
				document = RecalDocConstruct(memory);
			}
			else
			{
				document = null;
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
		return (CObject*)document;
	}

	internal unsafe static CRuntimeClass* RecalDocGetBaseClass()
	{
		return DocumentGetThisClass();
	}

	internal unsafe static AFX_MSGMAP* RecalDocGetMessageMap(CRecalDoc* self)
	{
		return RecalDocGetThisMessageMap();
	}

	/// <summary>
	/// Runs the destructor, then frees the 2672-byte block only when flag bit 0 is set; self is
	/// returned either way.
	/// </summary>
	internal unsafe static void* NrvDataDeletingDestruct(NRV_DATA* self, uint flags)
	{
		NrvDataDestruct(self);
		if ((flags & 1) != 0)
		{
			delete(self, 2672u);
		}
		return self;
	}

	/// <summary>
	/// Same pattern as NrvDataDeletingDestruct, for a 544-byte block.
	/// </summary>
	internal unsafe static void* MeasDataDeletingDestruct(MEAS_DATA* self, uint flags)
	{
		MeasDataStructDestruct(self);
		if ((flags & 1) != 0)
		{
			delete(self, 544u);
		}
		return self;
	}

	internal unsafe static int smw(CRecalDoc* self, NRV_DATA* pData)
	{
		return *(int*)((nint)pData + 2608);
	}

	/// <summary>
	/// Writes the report number to both 516 and 296. The getter reads only 516, so the two fields
	/// stay equal only while nothing else writes 296.
	/// </summary>
	internal unsafe static void RecalDocSetReportNumber(CRecalDoc* self, int newReport)
	{
		*(int*)((nint)self + 516) = newReport;
		*(int*)((nint)self + 296) = newReport;
	}

	internal unsafe static int RecalDocGetReportNumber(CRecalDoc* self)
	{
		return *(int*)((nint)self + 516);
	}

	internal unsafe static void snd(CRecalDoc* self)
	{
		*(int*)((nint)self + 508) = 0;
	}

	/// <summary>
	/// Returns the element count at offset 8 minus one, so an empty array gives -1.
	/// </summary>
	internal unsafe static int DoubleArrayGetUpperBound(CArray<double, double>* self)
	{
		return *(int*)((nint)self + 8) - 1;
	}

	/// <summary>
	/// Each Register method queues its matching cleanup, whose body is empty, with _atexit_m.
	/// </summary>
	internal unsafe static void RegisterStaticCleanup13()
	{
		_atexit_m((delegate*<void>)(&StaticCleanup13));
	}

	internal unsafe static void RegisterStaticCleanup14()
	{
		_atexit_m((delegate*<void>)(&StaticCleanup14));
	}

	internal static void StaticCleanup14()
	{
	}

	internal static void StaticCleanup13()
	{
	}

	internal unsafe static void RegisterStaticCleanup15()
	{
		_atexit_m((delegate*<void>)(&StaticCleanup15));
	}

	internal static void StaticCleanup15()
	{
	}

	internal unsafe static void RegisterStaticCleanup16()
	{
		_atexit_m((delegate*<void>)(&StaticCleanup16));
	}

	internal static void StaticCleanup16()
	{
	}

	internal unsafe static void soj(CDocument* self)
	{
	}

	internal unsafe static void sok(CDocument* self)
	{
	}

	internal unsafe static void sol(CDocument* self)
	{
	}

	internal unsafe static void som(CDocument* self)
	{
	}

	internal unsafe static void son(CDocument* self)
	{
	}

	internal unsafe static void sov(CDocument* self)
	{
	}

	internal unsafe static void* DocumentAdapterGetContainer(CDocument.CDocumentAdapter* self)
	{
		return *(void**)((nint)self + 8);
	}

	internal unsafe static void WndCloseWindow(CWnd* self)
	{
		CloseWindow(*(HWND__**)((nint)self + 32));
	}

	internal unsafe static int StringArrayGetUpperBound(CStringArray* self)
	{
		return *(int*)((nint)self + 8) - 1;
	}

	internal unsafe static CArchive* ArchiveWriteObjectPointer(CArchive* ar, CObject* pOb)
	{
		ArchiveWriteObject(ar, pOb);
		return ar;
	}

	internal unsafe static int DocumentIsModified(CDocument* self)
	{
		return *(int*)((nint)self + 72);
	}

	internal unsafe static void DocumentSetModifiedFlag(CDocument* self, int bModified)
	{
		*(int*)((nint)self + 72) = bModified;
	}

	/// <summary>
	/// Returns 0 when _SourceSize is 0, before any pointer check, so empty copies accept null
	/// pointers. A null pointer gives errno and a result of 22 (EINVAL), and a too-small
	/// destination gives 34 (ERANGE), each after the invalid-parameter handler runs. memmove allows
	/// the two ranges to overlap.
	/// </summary>
	internal unsafe static int memmove_s(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
	{
		if (_SourceSize == 0)
		{
			return 0;
		}
		if (_Destination == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_Source == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_DestinationSize < _SourceSize)
		{
			*_errno() = 34;
			_invalid_parameter_noinfo();
			return 34;
		}
		memmove(_Destination, _Source, _SourceSize);
		return 0;
	}

	internal unsafe static CArray<double, double>* spq(CMathTools* self)
	{
		return (CArray<double, double>*)((nint)self + 8);
	}

	internal unsafe static CArray<double, double>* spr(CMathTools* self)
	{
		return (CArray<double, double>*)((nint)self + 176);
	}

	/// <summary>
	/// The document pointer is read from offset 128 of the view without checking it.
	/// </summary>
	internal unsafe static CRecalDoc* RecalViewGetDocument(CRecalView* self)
	{
		return *(CRecalDoc**)((nint)self + 128);
	}

	internal unsafe static CObject* RecalViewCreateObject()
	{
		// Same allocate-construct-free-on-throw pattern as RecalDocCreateObject, with a 408-byte
		// block.
		CRecalView* memory = (CRecalView*)@new(408u);
		bool constructed = false;
		CRecalView* view;
		try
		{
			if (memory != null)
			{
				view = RecalViewConstruct(memory);
			}
			else
			{
				view = null;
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
		return (CObject*)view;
	}

	internal unsafe static CRuntimeClass* RecalViewGetBaseClass()
	{
		return ViewGetThisClass();
	}

	internal unsafe static AFX_MSGMAP* RecalViewGetMessageMap(CRecalView* self)
	{
		return RecalViewGetThisMessageMap();
	}

	internal unsafe static void InfoBlockDestruct(INFOBLOCK* self)
	{
		CStringDestruct((ATL.CStringT*)((nint)self + 40));
	}

	/// <summary>
	/// Returns the view's document and, through pDocData, the NRV_DATA pointer stored at offset 236
	/// of that document.
	/// </summary>
	internal unsafe static CRecalDoc* RecalViewGetDocument(CRecalView* self, NRV_DATA** pDocData)
	{
		CRecalDoc* document = RecalViewGetDocument(self);
		*pDocData = *(NRV_DATA**)((nint)document + 236);
		return document;
	}

	internal unsafe static void RecalViewOnBeginPrinting(CRecalView* self, CDC* pDC, CPrintInfo* pInfo)
	{
	}

	internal unsafe static std.basic_string* ArrayIteratorDereference(std._Array_iterator* self)
	{
		return *(std.basic_string**)self;
	}

	/// <summary>
	/// The end iterator points 120 bytes past the start, which is five strings of 24 bytes each.
	/// </summary>
	internal unsafe static std._Array_iterator* ArrayEnd(std.array* self, std._Array_iterator* iterator)
	{
		*(int*)iterator = (int)((nint)self + 120);
		return iterator;
	}

	internal unsafe static std._Array_iterator* ArrayBegin(std.array* self, std._Array_iterator* iterator)
	{
		*(int*)iterator = (int)self;
		return iterator;
	}

	/// <summary>
	/// Compares two strings by content and length through _Traits_compare; a negative result means
	/// self sorts first. A string whose capacity at offset 20 is below 16 keeps its characters
	/// inline at offset 0, and otherwise offset 0 holds a pointer to them. The length is at offset
	/// 16.
	/// </summary>
	internal unsafe static int StringCompare(std.basic_string* self, std.basic_string* _Right)
	{
		sbyte* rightText = (sbyte*)(nint)_Right;
		int rightOnHeap;
		if (16u > (uint)(*(int*)((nint)_Right + 20)))
		{
			rightOnHeap = 0;
		}
		else
		{
			rightOnHeap = 1;
		}
		if ((byte)rightOnHeap != 0)
		{
			rightText = *(sbyte**)(nint)_Right;
		}
		sbyte* leftText = (sbyte*)(nint)self;
		int leftOnHeap;
		if (16u > (uint)(*(int*)((nint)self + 20)))
		{
			leftOnHeap = 0;
		}
		else
		{
			leftOnHeap = 1;
		}
		if ((byte)leftOnHeap != 0)
		{
			leftText = *(sbyte**)(nint)self;
		}
		return _Traits_compare(leftText, (uint)(*(int*)((nint)self + 16)), rightText, (uint)(*(int*)((nint)_Right + 16)));
	}

	internal unsafe static std.basic_string* ArrayConstIteratorDereference(std._Array_const_iterator* self)
	{
		return *(std.basic_string**)self;
	}

	internal unsafe static std._Array_iterator* ArrayIteratorConstruct(std._Array_iterator* self, std.basic_string* _Parg, uint _Off)
	{
		*(int*)self = (int)((int)_Off * 24 + (nint)_Parg);
		return self;
	}

	internal unsafe static std._Array_const_iterator* ArrayConstIteratorConstruct(std._Array_const_iterator* self, std.basic_string* _Parg, uint _Off)
	{
		*(int*)self = (int)((int)_Off * 24 + (nint)_Parg);
		return self;
	}

	internal unsafe static std._Array_iterator* max_element(std._Array_iterator* self, std._Array_iterator _First, std._Array_iterator _Last)
	{
		std.less _Pred = default(std.less);
		max_element(self, _First, _Last, _Pred);
		return self;
	}

	/// <summary>
	/// On a tie the left pointer is returned.
	/// </summary>
	internal unsafe static int* MaxOfInts(int* _Left, int* _Right)
	{
		int* result;
		if (*_Left >= *_Right)
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal unsafe static std.basic_string* _Get_unwrapped(std._Array_iterator* _It)
	{
		return *(std.basic_string**)_It;
	}

	internal unsafe static std.basic_string* ArrayIteratorUnwrapped(std._Array_iterator* self)
	{
		return *(std.basic_string**)self;
	}

	internal unsafe static std.basic_string* ArrayConstIteratorUnwrapped(std._Array_const_iterator* self)
	{
		return *(std.basic_string**)self;
	}

	internal unsafe static void _Adl_verify_range(std._Array_iterator* _First, std._Array_iterator* _Last)
	{
	}

	internal static std.less _Pass_fn(std.less _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Returns the first largest string. A later element replaces the current one only when it is
	/// strictly greater, so equal strings keep the earlier position. An empty range returns _First,
	/// which equals _Last.
	/// </summary>
	internal unsafe static std.basic_string* _Max_element_unchecked(std.basic_string* _First, std.basic_string* _Last, std.less _Pred)
	{
		std.basic_string* largest = _First;
		if (_First != _Last)
		{
			_First = (std.basic_string*)((nint)_First + 24);
			if (_First != _Last)
			{
				do
				{
					std.basic_string* result;
					if ((byte)((StringCompare(largest, _First) < 0) ? 1 : 0) == 0)
					{
						result = largest;
					}
					else
					{
						result = _First;
					}
					largest = result;
					_First = (std.basic_string*)((nint)_First + 24);
				}
				while (_First != _Last);
			}
		}
		return largest;
	}

	internal unsafe static void _Seek_wrapped(std._Array_iterator* _It, std.basic_string** _UIt)
	{
		*(int*)_It = (int)(*_UIt);
	}

	internal unsafe static void ArrayConstIteratorSeekTo(std._Array_const_iterator* self, std.basic_string* _It)
	{
		*(int*)self = (int)_It;
	}

	internal unsafe static void _Adl_verify_range1(std._Array_iterator* first, std._Array_iterator* last, std.random_access_iterator_tag tag)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LessInvoke(std.less* self, std.basic_string* _Left, std.basic_string* _Right)
	{
		return ((StringCompare(_Left, _Right) < 0) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringLess(std.basic_string* _Left, std.basic_string* _Right)
	{
		return ((StringCompare(_Left, _Right) < 0) ? 1 : 0) != 0;
	}

	internal unsafe static int DcPlayMetaFile(CDC* self, HENHMETAFILE__* hEnhMetaFile, tagRECT* lpBounds)
	{
		return PlayEnhMetaFile(*(HDC__**)((nint)self + 4), hEnhMetaFile, lpBounds);
	}

	internal unsafe static void WndOnKeyDown(CWnd* self, uint nChar, uint nRepCnt, uint nFlags)
	{
		WndDefault(self);
	}

	internal unsafe static CRect* RectConstruct(CRect* self, tagRECT* srcRect)
	{
		CopyRect((tagRECT*)self, srcRect);
		return self;
	}

	internal unsafe static int WndOpenClipboard(CWnd* self)
	{
		return OpenClipboard(*(HWND__**)((nint)self + 32));
	}

	/// <summary>
	/// Detaches the HDC from this object before closing it, so the object no longer holds the
	/// handle once the metafile handle is returned.
	/// </summary>
	internal unsafe static HENHMETAFILE__* MetaFileDcCloseEnhanced(CMetaFileDC* self)
	{
		return CloseEnhMetaFile(DcDetach((CDC*)self));
	}

	internal unsafe static int DcCreateIC(CDC* self, sbyte* lpszDriverName, sbyte* lpszDeviceName, sbyte* lpszOutput, void* lpInitData)
	{
		return DcAttach(self, CreateICA(lpszDriverName, lpszDeviceName, lpszOutput, (_devicemodeA*)lpInitData));
	}

	/// <summary>
	/// A null pDCRef passes a null reference DC to CreateEnhMetaFileA; otherwise the HDC at offset
	/// 4 of pDCRef is used. The resulting handle is attached to this object, and the result of the
	/// attach is returned.
	/// </summary>
	internal unsafe static int MetaFileDcCreateEnhanced(CMetaFileDC* self, CDC* pDCRef, sbyte* lpszFileName, tagRECT* lpBounds, sbyte* lpszDescription)
	{
		HDC__* referenceDC;
		if (pDCRef == null)
		{
			referenceDC = null;
		}
		else
		{
			referenceDC = *(HDC__**)((nint)pDCRef + 4);
		}
		return DcAttach((CDC*)self, CreateEnhMetaFileA(referenceDC, lpszFileName, lpBounds, lpszDescription));
	}

	internal static double MathCos(double _Left)
	{
		return Math.Cos(_Left);
	}

	internal static double MathSin(double _Left)
	{
		return Math.Sin(_Left);
	}

	/// <summary>
	/// Writes rho·cos(theta) as the real part at offset 0 and rho·sin(theta) as the imaginary part
	/// at offset 8. For example, rho 2 and theta 0 give (2, 0).
	/// </summary>
	internal unsafe static std.complex* polar(std.complex* self, double* _Rho, double* _Theta)
	{
		double theta = *_Theta;
		double rho = *_Rho;
		*(double*)self = Math.Cos(theta) * rho;
		*(double*)((nint)self + 8) = Math.Sin(theta) * rho;
		return self;
	}

	/// <summary>
	/// Same checks and results as memmove_s.
	/// </summary>
	internal unsafe static int SafeMemmove2(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
	{
		if (_SourceSize == 0)
		{
			return 0;
		}
		if (_Destination == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_Source == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_DestinationSize < _SourceSize)
		{
			*_errno() = 34;
			_invalid_parameter_noinfo();
			return 34;
		}
		memmove(_Destination, _Source, _SourceSize);
		return 0;
	}

	/// <summary>
	/// Allocates a 16-byte CDC into offset 0 and a 32-byte CDib into offset 16, then clears the
	/// metafile flag at 20. Each block is freed if its constructor throws, and a null allocation
	/// leaves its field null.
	/// </summary>
	internal unsafe static CRSFrame* RSFrameConstruct(CRSFrame* self)
	{
		CDC* dcMemory = (CDC*)@new(16u);
		bool dcConstructed = false;
		CDC* dc;
		try
		{
			if (dcMemory != null)
			{
				dc = DcConstruct(dcMemory);
			}
			else
			{
				dc = null;
			}
			dcConstructed = true;
		}
		finally
		{
			if (!dcConstructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), dcMemory);
			}
		}
		*(CDC**)self = dc;
		CDib* dibMemory = (CDib*)@new(32u);
		bool dibConstructed = false;
		CDib* dib;
		try
		{
			if (dibMemory != null)
			{
				dib = DibConstruct(dibMemory);
			}
			else
			{
				dib = null;
			}
			dibConstructed = true;
		}
		finally
		{
			if (!dibConstructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), dibMemory);
			}
		}
		*(CDib**)((nint)self + 16) = dib;
		*(sbyte*)((nint)self + 20) = 0;
		return self;
	}

	internal unsafe static void RSFrameSetForMetafile(CRSFrame* self, [MarshalAs(UnmanagedType.U1)] bool set4Metafile)
	{
		*(sbyte*)((nint)self + 20) = (sbyte)(set4Metafile ? 1 : 0);
	}

	/// <summary>
	/// A null pSrcDC passes a null source HDC; otherwise the HDC at offset 4 of the source is used.
	/// </summary>
	internal unsafe static int DcStretchBlt(CDC* self, int x, int y, int nWidth, int nHeight, CDC* pSrcDC, int xSrc, int ySrc, int nSrcWidth, int nSrcHeight, uint dwRop)
	{
		HDC__* sourceDC;
		if (pSrcDC == null)
		{
			sourceDC = null;
		}
		else
		{
			sourceDC = *(HDC__**)((nint)pSrcDC + 4);
		}
		return StretchBlt(*(HDC__**)((nint)self + 4), x, y, nWidth, nHeight, sourceDC, xSrc, ySrc, nSrcWidth, nSrcHeight, dwRop);
	}

	internal unsafe static CBitmap* BitmapFromHandle(HBITMAP__* hBitmap)
	{
		return (CBitmap*)GdiObjectFromHandle(hBitmap);
	}

	/// <summary>
	/// Stores the maximum in both offset 664 and offset 180.
	/// </summary>
	internal unsafe static void SensorFreqDataSetFreqMax(CSensorFreqData* self, int freqMax)
	{
		*(int*)((nint)self + 664) = freqMax;
		*(int*)((nint)self + 180) = freqMax;
	}

	internal unsafe static void suz(CSensorFreqData* self, sbyte* dest)
	{
		SensorFreqDataClear(self);
	}

	internal unsafe static uint sva(CSensorFreqData* self)
	{
		return 0u;
	}

	internal unsafe static double svb(CSensorFreqData* self)
	{
		return 0.0;
	}

	internal unsafe static void svc(CSensorFreqData* self)
	{
		sfu((CReadBase*)self, (sbyte*)((nint)self + 96));
	}

	internal unsafe static CRuntimeClass* SheetAinternGetBaseClass()
	{
		return PropertySheetGetThisClass();
	}

	internal unsafe static AFX_MSGMAP* SheetAinternGetMessageMap(CSheetAintern* self)
	{
		return SheetAinternGetThisMessageMap();
	}

	/// <summary>
	/// Returns 0, leaving cs unchanged, when the base PreCreateWindow fails. Otherwise it sets bit
	/// 0x20000 in the style field at offset 32 of cs and returns 1.
	/// </summary>
	internal unsafe static int SheetAinternPreCreateWindow(CSheetAintern* self, tagCREATESTRUCTA* cs)
	{
		if (WndPreCreateWindow((CWnd*)self, cs) == 0)
		{
			return 0;
		}
		*(int*)((nint)cs + 32) = *(int*)((nint)cs + 32) | 0x20000;
		return 1;
	}

	internal unsafe static int svs(CPropertySheet* self)
	{
		return 1;
	}

	internal unsafe static int svt(CPropertySheet* self, HWND__* hwnd)
	{
		return 0;
	}

	internal unsafe static CRuntimeClass* SheetCinternGetBaseClass()
	{
		return PropertySheetGetThisClass();
	}

	internal unsafe static AFX_MSGMAP* SheetCinternGetMessageMap(CSheetCintern* self)
	{
		return SheetCinternGetThisMessageMap();
	}

	/// <summary>
	/// Passes dlg to rcs only when dlg is not null. The string at 80 is emptied, and the fields at
	/// 84, 88 and 92 are reset to 0, -1 and 0, whether or not dlg is null.
	/// </summary>
	internal unsafe static void SheetCToolReset(CSheetCTool* self, CPropertyPage* dlg)
	{
		if (dlg != null)
		{
			rcs((CNrvdState*)((nint)self + 4), (CWnd*)dlg);
		}
		CStringEmpty((ATL.CSimpleStringT*)((nint)self + 80));
		*(int*)((nint)self + 84) = 0;
		*(int*)((nint)self + 88) = -1;
		*(int*)((nint)self + 92) = 0;
	}
}
