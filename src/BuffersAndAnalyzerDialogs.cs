/*
 * Provides raw-pointer helpers over MFC and ATL objects: bounds-checked element access on
 * CArray-style containers, which keep a data pointer at offset 4 and an element count at offset 8,
 * and CTempBuffer allocation, which keeps the active buffer pointer at offset 0 and an inline
 * buffer from offset 4. Checked multiply, memmove and HRESULT helpers feed size checks and turn
 * failures into MFC exceptions through ThrowHResult, AfxThrowMemoryException or
 * AfxThrowInvalidArgException. The rest serves dialogs: DoDataExchange routines bind fields at
 * fixed offsets to control IDs, and handlers work on the window handle each CWnd holds at offset
 * 32. A CTempBuffer must be freed with the matching Free*Buffer, which frees only heap storage and
 * never the inline buffer.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{

    /// <summary>
    /// Returns the address of element nIndex, not a copy; elements are 8 bytes, so index 3 lies 24
    /// bytes past the data pointer. Any index outside 0..count-1 raises
    /// AfxThrowInvalidArgException.
    /// </summary>
    internal static unsafe double* DoubleArrayGetAt(CArray<double, double>* self, int nIndex)
    {
        if (nIndex < 0 || nIndex >= *(int*)((byte*)(self) + 8))
        {
            AfxThrowInvalidArgException();
            return null;
        }
        return ((double*)((byte*)((*(int*)((byte*)(self) + 4))) + (nIndex * 8)));
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe std.allocator* ForwardNode(std.allocator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe sbyte** ForwardStringPointer(sbyte** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns a 32-byte-aligned block and hides the raw pointer in the 4 bytes just below it. The
    /// 35 spare bytes cover both needs: for raw 0x1000, (0x1000 + 35) &amp; ~31 = 0x1020, so the
    /// raw pointer goes at 0x101C. The aligned start is never more than raw + 35, so the caller's
    /// _Bytes still fit inside the block.
    /// </summary>
    internal static unsafe void* AllocateAligned(uint _Bytes)
    {
        uint paddedBytes = _Bytes + 35;
        uint requestedBytes;
        // The sum wraps only when _Bytes is within 35 of the uint maximum; the request is then
        // raised to the maximum so the allocation fails instead of coming back too small.
        if (paddedBytes > _Bytes)
            requestedBytes = paddedBytes;
        else
            requestedBytes = 4294967295;
        paddedBytes = requestedBytes;
        uint rawMemory = (uint)@new(paddedBytes);
        if (rawMemory != 0)
        {
            void* alignedMemory = (void*)((rawMemory + 35) & 0xFFFFFFE0);
            *(int*)((byte*)(alignedMemory) - 4) = (int)rawMemory;
            return alignedMemory;
        }
        // A null result from @new ends here rather than returning an unaligned or null pointer.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    internal static unsafe std.allocator* MoveNode(std.allocator* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Puts a malloc'd block in the buffer slot at offset 0, so Free*Buffer later sees it is not
    /// the inline buffer and frees it. On a null result it calls ThrowHResult with the code that
    /// ThrowHResult maps to a memory exception.
    /// </summary>
    internal static unsafe void AllocateAnsiHeap(ATL.CTempBuffer<sbyte>* self, uint nBytes)
    {
        sbyte* buffer = (sbyte*)malloc(nBytes);
        if (buffer == null)
            ThrowHResult(-2147024882);
        *(int*)((byte*)(self)) = (int)buffer;
    }

    /// <summary>
    /// Requests up to 128 bytes use the inline storage starting at offset 4; larger ones go to the
    /// heap. Either way the result is read back from the slot at offset 0.
    /// </summary>
    internal static unsafe sbyte* AllocateAnsiBytes(ATL.CTempBuffer<sbyte>* self, uint nBytes)
    {
        if (nBytes > 128)
            AllocateAnsiHeap(self, nBytes);
        else
            *(int*)((byte*)(self)) = ((int)((byte*)(self) + 4));
        return (sbyte*)*(int*)(self);
    }

    /// <summary>
    /// Same as AllocateAnsiBytes, but the element count first passes the overflow-checked multiply
    /// by the 1-byte element size.
    /// </summary>
    internal static unsafe sbyte* AllocateAnsi(ATL.CTempBuffer<sbyte>* self, uint nElements)
    {
        uint byteCount = MultiplyOrThrow(nElements, 1);
        if (byteCount > 128)
            AllocateAnsiHeap(self, byteCount);
        else
            *(int*)((byte*)(self)) = ((int)((byte*)(self) + 4));
        return (sbyte*)*(int*)(self);
    }

    internal static unsafe void* AllocateMemory(uint nBytes)
    {
        return malloc(nBytes);
    }

    /// <summary>
    /// Wide counterpart of AllocateAnsiHeap, with the same slot at offset 0 and the same throw on a
    /// null malloc result.
    /// </summary>
    internal static unsafe void AllocateWideHeap(ATL.CTempBuffer<char>* self, uint nBytes)
    {
        char* buffer = (char*)malloc(nBytes);
        if (buffer == null)
            ThrowHResult(-2147024882);
        *(int*)((byte*)(self)) = (int)buffer;
    }

    /// <summary>
    /// Takes a size in bytes, not characters; 128 bytes is the largest request kept inline.
    /// </summary>
    internal static unsafe char* AllocateWideBytes(ATL.CTempBuffer<char>* self, uint nBytes)
    {
        if (nBytes > 128)
            AllocateWideHeap(self, nBytes);
        else
            *(int*)((byte*)(self)) = ((int)((byte*)(self) + 4));
        return (char*)*(int*)(self);
    }

    /// <summary>
    /// Non-positive inputs, read as int, pass through unchanged, so zero stays zero. A positive
    /// code keeps its low 16 bits and gets the 0x80070000 prefix: 5 becomes 0x80070005.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x)
    {
        return (int)x <= 0 ? (int)x : (int)((x & 0x0000FFFF) | 0x80070000);
    }

    /// <summary>
    /// Multiplies in 64 bits so that an overflow is seen rather than wrapped: 0x10000 * 0x10000 =
    /// 2^32 exceeds the uint range and returns an error code without writing *piResult. On success
    /// it stores the product and returns 0.
    /// </summary>
    internal static unsafe int MultiplyChecked(uint* piResult, uint iLeft, uint iRight)
    {
        ulong ullResult = (ulong)iLeft * iRight;
        if (ullResult > 4294967295UL)
        {
            return HRESULT_FROM_WIN32(534);
        }
        else
        {
            *piResult = (uint)ullResult;
            return 0;
        }
    }

    /// <summary>
    /// Throwing counterpart of MultiplyChecked, used by the allocators so that an overflowing
    /// element count raises an exception instead of yielding a short buffer.
    /// </summary>
    internal static uint MultiplyOrThrow(uint tLeft, uint tRight)
    {
        uint result = 0;
        if ((ulong)tLeft * tRight <= 4294967295UL)
            result = (uint)((ulong)tLeft * tRight);
        else
            ThrowHResult(HRESULT_FROM_WIN32(534));
        return result;
    }

    /// <summary>
    /// Converts characters to bytes at 2 per char: 64 chars is 128 bytes and stays inline, while 65
    /// chars is 130 bytes and goes to the heap.
    /// </summary>
    internal static unsafe char* AllocateWide(ATL.CTempBuffer<char>* self, uint nElements)
    {
        uint byteCount = MultiplyOrThrow(nElements, 2);
        if (byteCount > 128)
            AllocateWideHeap(self, byteCount);
        else
            *(int*)((byte*)(self)) = ((int)((byte*)(self) + 4));
        return (char*)*(int*)(self);
    }

    internal static unsafe char* GetWideBuffer(ATL.CTempBuffer<char>* self)
    {
        return (char*)*(int*)(self);
    }

    internal static unsafe void FreeWideHeap(ATL.CTempBuffer<char>* self)
    {
        free((void*)(*(int*)(self)));
    }

    /// <summary>
    /// The buffer slot holds the inline address for small requests; only a different address was
    /// malloc'd, so only then is it freed.
    /// </summary>
    internal static unsafe void FreeWideBuffer(ATL.CTempBuffer<char>* self)
    {
        if (*(int*)(self) != (int)((byte*)(self) + 4))
            FreeWideHeap(self);
    }

    internal static unsafe sbyte* GetAnsiBuffer(ATL.CTempBuffer<sbyte>* self)
    {
        return (sbyte*)*(int*)(self);
    }

    internal static unsafe void FreeMemory(void* p)
    {
        free(p);
    }

    internal static unsafe void FreeAnsiHeap(ATL.CTempBuffer<sbyte>* self)
    {
        free((void*)(*(int*)(self)));
    }

    /// <summary>
    /// Same inline-versus-heap test as FreeWideBuffer, for the ANSI buffer.
    /// </summary>
    internal static unsafe void FreeAnsiBuffer(ATL.CTempBuffer<sbyte>* self)
    {
        if (*(int*)(self) != (int)((byte*)(self) + 4))
            FreeAnsiHeap(self);
    }

    /// <summary>
    /// The current count is the next free index, so SetAtGrow at that index appends one element;
    /// the index returned is where the new string now sits.
    /// </summary>
    internal static unsafe int StringArrayAdd(CStringArray* self, sbyte* newElement)
    {
        int index = *(int*)((byte*)(self) + 8);
        StringArraySetAtGrow(self, index, newElement);
        return index;
    }

    /// <summary>
    /// Reads the application pointer stored at offset 4 of the module state.
    /// </summary>
    internal static unsafe CWinApp* AfxGetApp()
    {
        return (CWinApp*)(*(int*)((byte*)(AfxGetModuleState()) + 4));
    }

    /// <summary>
    /// The bounds check and addressing match DoubleArrayGetAt with a 4-byte element stride, and the
    /// result is the slot's address inside the array. StringArrayGetAt, StringArrayItem and
    /// StringArrayItemConst below repeat this exactly.
    /// </summary>
    internal static unsafe ATL.CStringT* StringArrayElementAt(CStringArray* self, int nIndex)
    {
        if (nIndex < 0 || nIndex >= *(int*)((byte*)(self) + 8))
        {
            AfxThrowInvalidArgException();
            return null;
        }
        return (ATL.CStringT*)((byte*)((*(int*)((byte*)(self) + 4))) + (nIndex * 4));
    }

    internal static unsafe ATL.CStringT* StringArrayGetAt(CStringArray* self, int nIndex)
    {
        if (nIndex < 0 || nIndex >= *(int*)((byte*)(self) + 8))
        {
            AfxThrowInvalidArgException();
            return null;
        }
        return (ATL.CStringT*)((byte*)((*(int*)((byte*)(self) + 4))) + (nIndex * 4));
    }

    internal static unsafe int StringArrayGetSize(CStringArray* self)
    {
        return *(int*)((byte*)(self) + 8);
    }

    internal static unsafe ATL.CStringT* StringArrayItem(CStringArray* self, int nIndex)
    {
        if (nIndex < 0 || nIndex >= *(int*)((byte*)(self) + 8))
        {
            AfxThrowInvalidArgException();
            return null;
        }
        return (ATL.CStringT*)((byte*)((*(int*)((byte*)(self) + 4))) + (nIndex * 4));
    }

    internal static unsafe ATL.CStringT* StringArrayItemConst(CStringArray* self, int nIndex)
    {
        if (nIndex < 0 || nIndex >= *(int*)((byte*)(self) + 8))
        {
            AfxThrowInvalidArgException();
            return null;
        }
        return (ATL.CStringT*)((byte*)((*(int*)((byte*)(self) + 4))) + (nIndex * 4));
    }

    internal static unsafe void ExceptionLinkCleanup(AFX_EXCEPTION_LINK* self)
    {
        AfxTryCleanup();
    }

    internal static unsafe sbyte* strstr(sbyte* _String, sbyte* _SubString)
    {
        return CrtStrstr(_String, _SubString);
    }

    /// <summary>
    /// Ints are read through the same routine as longs, so the archive stores them in one shared
    /// form; ArchiveWriteInt mirrors this on the write side.
    /// </summary>
    internal static unsafe CArchive* ArchiveReadInt(CArchive* self, int* i)
    {
        return ArchiveReadLong(self, i);
    }

    /// <summary>
    /// Clears the array by setting its size to 0; the -1 is the grow-by argument of
    /// StringArraySetSize.
    /// </summary>
    internal static unsafe void StringArrayRemoveAll(CStringArray* self)
    {
        StringArraySetSize(self, 0, -1);
    }

    internal static unsafe CArchive* ArchiveWriteInt(CArchive* self, int i)
    {
        return ArchiveWriteLong(self, i);
    }

    /// <summary>
    /// The memory-exception code goes to AfxThrowMemoryException; every other HRESULT goes to
    /// AfxThrowOleException.
    /// </summary>
    internal static void ThrowHResult(int hr)
    {
        if (hr == -2147024882)
            AfxThrowMemoryException();
        AfxThrowOleException(hr);
    }

    /// <summary>
    /// Builds a correction table with one row per entry in t_ and one column per entry in l_. For
    /// example, 10 temperatures and 5 levels give a 10x5 table.
    /// </summary>
    internal static unsafe void InitCorrectionTable(CConfigRead* self, CTemp* TKF, CArray<double, double>* t_, CArray<double, double>* l_)
    {
        int rowCount = *(int*)((byte*)(t_) + 8);
        int columnCount = *(int*)((byte*)(l_) + 8);
        // A table of 2000 cells or more is rejected silently, and TKF is left as it was; 10x5 = 50
        // passes.
        if (columnCount * rowCount >= 2000)
            return;
        TempSetSize(TKF, rowCount, columnCount);
        for (int row = 0; row < rowCount; row++)
        {
            double* rowValue = DoubleArrayGetAt(t_, row);
            *TempTemperatureAt(TKF, row) = *rowValue;
            // Column levels are copied only during the first row pass so that they are set once.
            // Every cell, including those in row 0, starts at a factor of 1.
            for (int column = 0; column < columnCount; column++)
            {
                if (row == 0)
                {
                    double* columnValue = DoubleArrayGetAt(l_, column);
                    *TempLevelAt(TKF, column) = *columnValue;
                }
                *TempFactorAt(TKF, row, column) = 1;
            }
        }
    }

    /// <summary>
    /// True when the strings differ; CStringCompare returns 0 only for equal contents.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringNotEqual(ATL.CStringT* str1, ATL.CStringT* str2)
    {
        return CStringCompare(str1, CStringGetString((ATL.CSimpleStringT*)str2)) != 0;
    }

    /// <summary>
    /// Deletes nCount elements starting at nIndex by sliding the tail down. With size 10, nIndex 2
    /// and nCount 3, upperBound is 5, so 5 elements (40 bytes) move from index 5 to index 2 and the
    /// size becomes 7.
    /// </summary>
    internal static unsafe void DoubleArrayRemoveAt(CArray<double, double>* self, int nIndex, int nCount)
    {
        int upperBound = nIndex + nCount;
        if (nIndex >= 0 && nCount >= 0)
        {
            int size = *(int*)((byte*)(self) + 8);
            // Besides the size bound, the two comparisons against nIndex and nCount catch an
            // nIndex + nCount that wrapped past the int range.
            if (upperBound <= size && upperBound >= nIndex && upperBound >= nCount)
            {
                int moveCount = size - upperBound;
                // Removing the last elements leaves no tail to move, so only the count changes.
                if (moveCount != 0)
                {
                    byte* data = (byte*)(*(int*)((byte*)(self) + 4));
                    uint moveBytes = (uint)(moveCount * 8);
                    CheckedMemmove(data + (nIndex * 8), moveBytes, data + (upperBound * 8), moveBytes);
                }
                *(int*)((byte*)(self) + 8) = *(int*)((byte*)(self) + 8) - nCount;
                return;
            }
        }
        AfxThrowInvalidArgException();
    }

    /// <summary>
    /// Return code 0 or 80 counts as success, 12 raises a memory exception, and any other code ends
    /// in AfxThrowInvalidArgException.
    /// </summary>
    internal static unsafe void CheckedMemmove(void* _S1, uint _S1max, void* _S2, uint _N)
    {
        switch (SafeMemmove(_S1, _S1max, _S2, _N))
        {
            case 0:
            case 80:
                return;
            case 12:
                AfxThrowMemoryException();
                break;
        }
        AfxThrowInvalidArgException();
    }

    internal static unsafe int ByteArrayGetSize(CByteArray* self)
    {
        return *(int*)((byte*)(self) + 8);
    }

    /// <summary>
    /// Returns 1 for an empty array and 0 otherwise, as an int rather than a bool.
    /// </summary>
    internal static unsafe int UIntArrayIsEmpty(CUIntArray* self)
    {
        return *(int*)((byte*)(self) + 8) == 0 ? 1 : 0;
    }

    /// <summary>
    /// The same 4-byte-stride bounds check and addressing as the string array accessors;
    /// UIntArrayGetAt is identical.
    /// </summary>
    internal static unsafe uint* UIntArrayElementAt(CUIntArray* self, int nIndex)
    {
        if (nIndex < 0 || nIndex >= *(int*)((byte*)(self) + 8))
        {
            AfxThrowInvalidArgException();
            return null;
        }
        return (uint*)((byte*)((*(int*)((byte*)(self) + 4))) + (nIndex * 4));
    }

    internal static unsafe uint* UIntArrayGetAt(CUIntArray* self, int nIndex)
    {
        if (nIndex < 0 || nIndex >= *(int*)((byte*)(self) + 8))
        {
            AfxThrowInvalidArgException();
            return null;
        }
        return (uint*)((byte*)((*(int*)((byte*)(self) + 4))) + (nIndex * 4));
    }

    internal static unsafe int UIntArrayGetSize(CUIntArray* self)
    {
        return *(int*)((byte*)(self) + 8);
    }

    /// <summary>
    /// A zero-length move succeeds before any pointer is checked, so null pointers are accepted
    /// when nothing is copied. A destination smaller than the source fails without copying, and
    /// memmove allows the two ranges to overlap.
    /// </summary>
    internal static unsafe int SafeMemmove(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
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
    /// Stores the 64-bit time value at offset 0 and returns self so calls can be chained.
    /// </summary>
    internal static unsafe ATL.CTime* InitTime(ATL.CTime* self, long time)
    {
        *(long*)((byte*)(self)) = time;
        return self;
    }

    /// <summary>
    /// _time64(null) only returns the current time without writing through a pointer.
    /// </summary>
    internal static unsafe ATL.CTime* InitCurrentTime(ATL.CTime* self)
    {
        *(long*)((byte*)(self)) = _time64(null);
        return self;
    }

    /// <summary>
    /// Exchanges four doubles with edit controls, validating each right after its transfer. The
    /// ranges come in sign pairs: [0, 0.25] and [-0.25, 0], then [0, 0.025] and [-0.025, 0].
    /// </summary>
    internal static unsafe void DCCorrectionDoDataExchange(CDCCorrection* self, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1133, (double*)((byte*)(self) + 168));
        DDV_MinMaxDouble(pDX, (double*)((byte*)(self) + 168), 0, 0.25);
        DDX_Text(pDX, 1134, (double*)((byte*)(self) + 176));
        DDV_MinMaxDouble(pDX, (double*)((byte*)(self) + 176), -0.25, 0);
        DDX_Text(pDX, 1135, (double*)((byte*)(self) + 184));
        DDV_MinMaxDouble(pDX, (double*)((byte*)(self) + 184), 0, 0.025);
        DDX_Text(pDX, 1136, (double*)((byte*)(self) + 192));
        DDV_MinMaxDouble(pDX, (double*)((byte*)(self) + 192), -0.025, 0);
    }

    internal static unsafe AFX_MSGMAP* DCCorrectionGetMessageMap(CDCCorrection* self)
    {
        return DCCorrectionGetThisMessageMap();
    }

    /// <summary>
    /// These three handlers differ only in the mode number, 0, 1 or 2, passed to
    /// DCCorrectionSetMode.
    /// </summary>
    internal static unsafe void OnDCCorrectionMode0(CDCCorrection* self)
    {
        DCCorrectionSetMode(self, 0);
    }

    internal static unsafe void OnDCCorrectionMode1(CDCCorrection* self)
    {
        DCCorrectionSetMode(self, 1);
    }

    internal static unsafe void OnDCCorrectionMode2(CDCCorrection* self)
    {
        DCCorrectionSetMode(self, 2);
    }

    internal static unsafe void DCCorrectionNotifyFirst(CDCCorrection* self)
    {
        // The user message 1025 (WM_USER + 1) is sent to the dialog only for controls that pass
        // the check on the window WndGetDlgItem returns for each ID.
        if (WndIsWindowEnabled(WndGetDlgItem((CWnd*)self, 1319)) != 0)
            SendMessageA(*(HWND__**)((byte*)(self) + 32), 1025, 1319, 0);
        if (WndIsWindowEnabled(WndGetDlgItem((CWnd*)self, 1316)) != 0)
            SendMessageA(*(HWND__**)((byte*)(self) + 32), 1025, 1316, 0);
    }

    /// <summary>
    /// Same pattern as DCCorrectionNotifyFirst, for controls 1320 and 1317.
    /// </summary>
    internal static unsafe void DCCorrectionNotifySecond(CDCCorrection* self)
    {
        if (WndIsWindowEnabled(WndGetDlgItem((CWnd*)self, 1320)) != 0)
            SendMessageA(*(HWND__**)((byte*)(self) + 32), 1025, 1320, 0);
        if (WndIsWindowEnabled(WndGetDlgItem((CWnd*)self, 1317)) != 0)
            SendMessageA(*(HWND__**)((byte*)(self) + 32), 1025, 1317, 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringNotEqual(ATL.CStringT* str1, sbyte* psz2)
    {
        return CStringCompare(str1, psz2) != 0;
    }

    /// <summary>
    /// A null self gives a null handle instead of reading offset 4 through a null pointer.
    /// </summary>
    internal static unsafe HBRUSH__* GetSafeBrushHandle(CBrush* self)
    {
        return (self == null) ? null : (*(HBRUSH__**)((byte*)(self) + 4));
    }

    /// <summary>
    /// Sends user message 1025 with the ID as wParam and 0 as lParam, the same message the notify
    /// handlers send.
    /// </summary>
    internal static unsafe void SendUserCommand(CDialog* self, uint nID)
    {
        SendMessageA(*(HWND__**)((byte*)(self) + 32), 1025, nID, 0);
    }

    /// <summary>
    /// Passes the target control's own window handle as wParam, with lParam 1, to the dialog
    /// window.
    /// </summary>
    internal static unsafe void GotoDlgCtrl(CDialog* self, CWnd* pWndCtrl)
    {
        SendMessageA(*(HWND__**)((byte*)(self) + 32), 40, (uint)((*(HWND__**)((byte*)(pWndCtrl) + 32))), 1);
    }

    /// <summary>
    /// Passing a null rectangle to InvalidateRect marks the whole client area for repaint.
    /// </summary>
    internal static unsafe void Invalidate(CWnd* self, int bErase)
    {
        InvalidateRect(*(HWND__**)((byte*)(self) + 32), null, bErase);
    }

    internal static unsafe int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        return SendMessageA(hWnd, Msg, wParam, lParam);
    }

    /// <summary>
    /// Returns whatever SendMessageA returns for the selection request.
    /// </summary>
    internal static unsafe int ComboBoxSetCurSel(CComboBox* self, int nSelect)
    {
        return SendMessageA(*(HWND__**)((byte*)(self) + 32), 334, (uint)nSelect, 0);
    }

    /// <summary>
    /// Binds 28 CString fields, at offsets 168 to 276 in steps of 4, to edit controls, each with a
    /// length cap checked right after its transfer. Every third field, starting with the one at
    /// 176, is capped at 31 characters and the rest at 30. Offsets 180 and 184 are bound out of ID
    /// order.
    /// </summary>
    internal static unsafe void DlgAddDoDataExchange(CDlgAdd* self, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1232, (ATL.CStringT*)((byte*)(self) + 168));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 168), 30);
        DDX_Text(pDX, 1129, (ATL.CStringT*)((byte*)(self) + 172));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 172), 30);
        DDX_Text(pDX, 1300, (ATL.CStringT*)((byte*)(self) + 176));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 176), 31);
        DDX_Text(pDX, 1236, (ATL.CStringT*)((byte*)(self) + 184));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 184), 30);
        DDX_Text(pDX, 1420, (ATL.CStringT*)((byte*)(self) + 180));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 180), 30);
        DDX_Text(pDX, 1131, (ATL.CStringT*)((byte*)(self) + 188));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 188), 31);
        DDX_Text(pDX, 1137, (ATL.CStringT*)((byte*)(self) + 192));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 192), 30);
        DDX_Text(pDX, 1234, (ATL.CStringT*)((byte*)(self) + 196));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 196), 30);
        DDX_Text(pDX, 1132, (ATL.CStringT*)((byte*)(self) + 200));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 200), 31);
        DDX_Text(pDX, 1141, (ATL.CStringT*)((byte*)(self) + 204));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 204), 30);
        DDX_Text(pDX, 1244, (ATL.CStringT*)((byte*)(self) + 208));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 208), 30);
        DDX_Text(pDX, 1140, (ATL.CStringT*)((byte*)(self) + 212));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 212), 31);
        DDX_Text(pDX, 1136, (ATL.CStringT*)((byte*)(self) + 216));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 216), 30);
        DDX_Text(pDX, 1243, (ATL.CStringT*)((byte*)(self) + 220));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 220), 30);
        DDX_Text(pDX, 1135, (ATL.CStringT*)((byte*)(self) + 224));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 224), 31);
        DDX_Text(pDX, 1138, (ATL.CStringT*)((byte*)(self) + 228));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 228), 30);
        DDX_Text(pDX, 1240, (ATL.CStringT*)((byte*)(self) + 232));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 232), 30);
        DDX_Text(pDX, 1133, (ATL.CStringT*)((byte*)(self) + 236));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 236), 31);
        DDX_Text(pDX, 1139, (ATL.CStringT*)((byte*)(self) + 240));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 240), 30);
        DDX_Text(pDX, 1242, (ATL.CStringT*)((byte*)(self) + 244));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 244), 30);
        DDX_Text(pDX, 1134, (ATL.CStringT*)((byte*)(self) + 248));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 248), 31);
        DDX_Text(pDX, 1143, (ATL.CStringT*)((byte*)(self) + 252));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 252), 30);
        DDX_Text(pDX, 1245, (ATL.CStringT*)((byte*)(self) + 256));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 256), 30);
        DDX_Text(pDX, 1142, (ATL.CStringT*)((byte*)(self) + 260));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 260), 31);
        DDX_Text(pDX, 1145, (ATL.CStringT*)((byte*)(self) + 264));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 264), 30);
        DDX_Text(pDX, 1246, (ATL.CStringT*)((byte*)(self) + 268));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 268), 30);
        DDX_Text(pDX, 1144, (ATL.CStringT*)((byte*)(self) + 272));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 272), 31);
        DDX_Text(pDX, 1241, (ATL.CStringT*)((byte*)(self) + 276));
        DDV_MaxChars(pDX, (ATL.CStringT*)((byte*)(self) + 276), 30);
    }

    internal static unsafe AFX_MSGMAP* DlgAddGetMessageMap(CDlgAdd* self)
    {
        return DlgAddGetThisMessageMap();
    }

    /// <summary>
    /// Copies three saved strings (offsets 280, 284, 288) back into the bound fields before
    /// UpdateData(0) pushes fields to controls. Reversing that order would show the old values.
    /// Control 1303 is disabled afterwards.
    /// </summary>
    internal static unsafe void DlgAddRestoreFirst(CDlgAdd* self)
    {
        CStringAssign((ATL.CStringT*)((byte*)(self) + 184), (ATL.CStringT*)((byte*)(self) + 280));
        CStringAssign((ATL.CStringT*)((byte*)(self) + 188), (ATL.CStringT*)((byte*)(self) + 284));
        CStringAssign((ATL.CStringT*)((byte*)(self) + 180), (ATL.CStringT*)((byte*)(self) + 288));
        WndUpdateData((CWnd*)self, 0);
        WndEnableWindow(WndGetDlgItem((CWnd*)self, 1303), 0);
    }

    /// <summary>
    /// Same restore sequence for the next group: offsets 328, 332 and 336 go into 196, 200 and 192,
    /// and control 1304 is disabled.
    /// </summary>
    internal static unsafe void DlgAddRestoreSecond(CDlgAdd* self)
    {
        CStringAssign((ATL.CStringT*)((byte*)(self) + 196), (ATL.CStringT*)((byte*)(self) + 328));
        CStringAssign((ATL.CStringT*)((byte*)(self) + 200), (ATL.CStringT*)((byte*)(self) + 332));
        CStringAssign((ATL.CStringT*)((byte*)(self) + 192), (ATL.CStringT*)((byte*)(self) + 336));
        WndUpdateData((CWnd*)self, 0);
        WndEnableWindow(WndGetDlgItem((CWnd*)self, 1304), 0);
    }

    /// <summary>
    /// Dropped files get only default window processing.
    /// </summary>
    internal static unsafe void OnDropFiles(CWnd* self, HDROP__* hDropInfo)
    {
        WndDefault(self);
    }

    /// <summary>
    /// Converts a RECT (left, top, right, bottom at offsets 0, 4, 8, 12) into position and size:
    /// (10, 20, 110, 70) moves the window to (10, 20) with width 100 and height 50.
    /// </summary>
    internal static unsafe void MoveWindow(CWnd* self, tagRECT* lpRect, int bRepaint)
    {
        int top = *(int*)((byte*)(lpRect) + 4);
        int left = *(int*)((byte*)(lpRect));
        WndMoveWindow(self, left, top, (*(int*)((byte*)(lpRect) + 8)) - left, (*(int*)((byte*)(lpRect) + 12)) - top, bRepaint);
    }

    internal static unsafe void OffsetRectangle(CRect* self, int x, int y)
    {
        OffsetRect((tagRECT*)self, x, y);
    }

    internal static unsafe void GetWindowRectangle(CWnd* self, tagRECT* lpRect)
    {
        GetWindowRect(*(HWND__**)((byte*)(self) + 32), lpRect);
    }

    internal static unsafe std.ml* AssignMl(std.ml* self, std.ml* _Right)
    {
        return self;
    }

    internal static unsafe void DestroyMm(mm* self)
    {
    }

    /// <summary>
    /// Allocates 7144 bytes and constructs the analyzer dialog in place; a null allocation returns
    /// null without constructing. If the constructor throws, constructed is still false, so the
    /// finally block frees the memory through ObjectDelete before the exception propagates.
    /// </summary>
    internal static unsafe CObject* CreateDlgAnalyzer()
    {
        CDlgAnalyzer* memory = (CDlgAnalyzer*)@new(7144);
        bool constructed = false;
        CDlgAnalyzer* dialog;
        try
        {
            if (memory != null)
                dialog = DlgAnalyzerConstruct(memory);
            else
                dialog = null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), memory);
            }
        }
        return (CObject*)dialog;
    }

    internal static unsafe CRuntimeClass* GetDlgAnalyzerRuntimeClass()
    {
        return PropertyPageGetThisClass();
    }

    /// <summary>
    /// The integer at offset 1696 is range-checked to 1..30, the same limits
    /// DlgAnalyzerUpdateScrollArrows applies. DDV_MinMaxInt receives the value just read, not a
    /// pointer.
    /// </summary>
    internal static unsafe void DlgAnalyzerDoDataExchange(CDlgAnalyzer* self, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1022, (CWnd*)((byte*)(self) + 1440));
        DDX_Control(pDX, 1375, (CWnd*)((byte*)(self) + 1568));
        DDX_Text(pDX, 1018, (int*)((byte*)(self) + 1696));
        DDV_MinMaxInt(pDX, (*(int*)((byte*)(self) + 1696)), 1, 30);
        DDX_Radio(pDX, 1057, (int*)((byte*)(self) + 376));
    }

    internal static unsafe AFX_MSGMAP* DlgAnalyzerGetMessageMap(CDlgAnalyzer* self)
    {
        return DlgAnalyzerGetThisMessageMap();
    }

    internal static unsafe void DlgAnalyzerGetDataBounds(CDlgAnalyzer* self, int* i_max, int* k_max, int nDataSet)
    {
    }

    internal static unsafe void DlgAnalyzerFormatDataSet(CDlgAnalyzer* self, ATL.CStringT* @string, int nDataSet, int i_)
    {
    }

    internal static unsafe void DlgAnalyzerFormatRow(CDlgAnalyzer* self, ATL.CStringT* @string, int i_)
    {
    }

    /// <summary>
    /// Each call first resets the arrows with flag 0, then applies another flag only at the range
    /// ends: nX at or below 1 gets the lower-end call, nX at or above 30 gets the upper-end call,
    /// and values in between keep the reset state.
    /// </summary>
    internal static unsafe void DlgAnalyzerUpdateScrollArrows(CDlgAnalyzer* self, int nX, CScrollBar* pScrollBar)
    {
        EnableScrollBar(*(HWND__**)((byte*)(pScrollBar) + 32), 2, 0);
        if (nX <= 1)
        {
            EnableScrollBar(*(HWND__**)((byte*)(pScrollBar) + 32), 2, 1);
        }
        if (nX >= 30)
        {
            EnableScrollBar(*(HWND__**)((byte*)(pScrollBar) + 32), 2, 2);
        }
    }

    /// <summary>
    /// UpdateData(1) must run first, because it pulls the edit text into the field at 1696 and
    /// validates it. Only then do the scroll position and arrows reflect what the user typed.
    /// </summary>
    internal static unsafe void DlgAnalyzerSyncScroll(CDlgAnalyzer* self)
    {
        WndUpdateData((CWnd*)self, 1);
        CScrollBar* scrollBar = (CScrollBar*)WndGetDlgItem((CWnd*)self, 1022);
        SetScrollPos((*(HWND__**)((byte*)(scrollBar) + 32)), 2, (*(int*)((byte*)(self) + 1696)), 1);
        DlgAnalyzerUpdateScrollArrows(self, (*(int*)((byte*)(self) + 1696)), scrollBar);
    }

    /// <summary>
    /// Zeroes the three 64-bit fields at offsets 0, 8 and 16 and returns self.
    /// </summary>
    internal static unsafe CFileStatus* InitFileStatus(CFileStatus* self)
    {
        *(long*)((byte*)(self)) = 0;
        *(long*)((byte*)(self) + 8) = 0;
        *(long*)((byte*)(self) + 16) = 0;
        return self;
    }

    internal static unsafe void DlgAnalyzerSetChannelMode(CDlgAnalyzer* self, powermeter_channel_t chnMode)
    {
    }
}
