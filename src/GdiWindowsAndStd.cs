/*
 * Thin helpers over a class-library and GDI layer: rectangle, brush, bitmap and device-context
 * wrappers reach Win32 calls through their raw handle fields, and the dialog helpers track state
 * in the m_bCreated and m_bDoModal flags. Double arrays are resized, copied and serialized through
 * DoubleArraySetSize, CopyDoubles and SerializeDoubles, and CCoeffData clears and assigns its five
 * arrays with these routines. The string helpers read a small-buffer layout: a capacity of 16 or
 * more means the characters sit behind _Bx._Ptr, and otherwise they sit inline at the start of the
 * object. The temporary-buffer and allocation helpers choose inline storage, plain allocation or
 * an aligned path by byte size.
 */
using System;

internal partial class Module1
{
    internal static unsafe void BargraphSetValue(CBargraph* self, uint ActValue)
    {
        BargraphSetValue(self, ActValue, 0);
    }

    internal static unsafe void BargraphSetMaxValue(CBargraph* self, uint MaxValue)
    {
        // Clamps the maximum to at least 1 so it is never zero. For example, 0 becomes 1 and 250
        // stays 250.
        uint value = Math.Max(MaxValue, 1u);
        self->m_iMaxValue = (int) value;
        // Allows one slice step per hundredth of the maximum, using integer division. A maximum of
        // 250 gives 2, and any maximum below 100 gives 0.
        self->m_iSliceChangeSteps = (int) (value / 100);
        self->m_iFillChange = 0;
        self->m_iFillNextBanner = 1;
    }

    internal static unsafe int RectIntersect(CRect* self, tagRECT* lpRect1, tagRECT* lpRect2)
    {
        // Reinterprets the CRect as a tagRECT, so CRect must share its left, top, right, bottom
        // layout. The result of IntersectRect is stored in self, and its return value is nonzero
        // when the two rectangles overlap.
        return IntersectRect((tagRECT*) self, lpRect1, lpRect2);
    }

    internal static unsafe int RectSubtract(CRect* self, tagRECT* lpRectSrc1, tagRECT* lpRectSrc2)
    {
        // The difference of the two source rectangles is written into self through the same layout
        // cast.
        return SubtractRect((tagRECT*) self, lpRectSrc1, lpRectSrc2);
    }

    internal static unsafe int RectHeight(CRect* self)
    {
        // This is a plain difference with no normalizing, so an inverted rectangle gives a
        // negative height. RectWidth works the same way.
        return self->bottom - self->top;
    }

    internal static unsafe int RectWidth(CRect* self)
    {
        return self->right - self->left;
    }

    internal static unsafe CPoint* RectTopLeft(CRect* self)
    {
        // The top-left point is the first two ints of the rectangle, so the returned pointer
        // aliases self and writes through it move the rectangle's corner.
        return (CPoint*) self;
    }

    internal static unsafe CPoint* RectBottomRight(CRect* self)
    {
        // Skips left and top, two ints, so the point overlays right and bottom; writes through it
        // change the rectangle itself.
        return (CPoint*) (&self->left + 2);
    }

    internal static unsafe void RectSet(CRect* self, int x1, int y1, int x2, int y2)
    {
        SetRect((tagRECT*) self, x1, y1, x2, y2);
    }

    internal static unsafe int BrushCreateSolid(CBrush* self, uint crColor)
    {
        // The new brush handle is handed to GdiObjectAttach, and its return value is passed back.
        return GdiObjectAttach((CGdiObject*) self, CreateSolidBrush(crColor));
    }

    internal static unsafe tagRECT* RectAsRect(CRect* self)
    {
        return (tagRECT*) self;
    }

    internal static unsafe void* GdiObjectGetSafeHandle(CGdiObject* self)
    {
        // Accepts a null wrapper and returns a null handle for it instead of dereferencing.
        return self != null ? self->m_hObject : (void*) 0;
    }

    internal static unsafe void DcFillRect(CDC* self, tagRECT* lpRect, CBrush* pBrush)
    {
        // A null brush wrapper is passed on to FillRect as a null brush handle.
        FillRect(self->m_hDC, lpRect, pBrush != null ? (HBRUSH__*) pBrush->m_hObject : (HBRUSH__*) 0);
    }

    internal static unsafe CObject* ObjectConstruct(CObject* self)
    {
        return self;
    }

    internal static unsafe void ObjectDestruct(CObject* self)
    {
    }

    /// <summary>
    /// Serves as the cleanup callback that MeasDataCreateObject uses when construction does not
    /// finish.
    /// </summary>
    internal static unsafe void ObjectDelete(void* p)
    {
        delete(p);
    }

    internal static unsafe void ObjectSerialize(CObject* self, CArchive* ar)
    {
    }

    internal static unsafe void ObjectAssertValid(CObject* self)
    {
    }

    internal static unsafe void ObjectDump(CObject* self, CDumpContext* dc)
    {
    }

    internal static unsafe CRect* RectConstruct(CRect* self)
    {
        // Sets all four edges to zero, which gives an empty rectangle at the origin.
        self->left = 0;
        self->top = 0;
        self->right = 0;
        self->bottom = 0;
        return self;
    }

    internal static unsafe void BasicDialogDestruct(CBasicDialog* self)
    {
        DialogDestruct((CDialog*) self);
    }

    internal static unsafe int BasicDialogCreate(CBasicDialog* self, CWnd* pParent)
    {
        // Once m_bCreated is set, by either this call or BasicDialogDoModal, a second create is
        // refused with 0.
        if (self->m_bCreated != 0)
            return 0;
        // m_bDoModal is set to 1 before creation and reset to 0 if DialogCreateByTemplateName
        // fails, so it stays 1 only after a successful create.
        self->m_bDoModal = 1;
        // The m_IDD template id is truncated to 16 bits for the by-name creation call.
        int result = DialogCreateByTemplateName((CDialog*) self, (ushort) self->m_IDD, pParent);
        if (result != 0)
            self->m_bCreated = 1;
        else
            self->m_bDoModal = 0;
        return result;
    }

    internal static unsafe int BasicDialogDoModal(CBasicDialog* self)
    {
        // Uses the same guard as BasicDialogCreate, so an already created dialog is not shown
        // again.
        if (self->m_bCreated != 0)
            return 0;
        self->m_bDoModal = 0;
        // m_bCreated is set before DialogDoModal runs, and this method does not clear it
        // afterward; only BasicDialogDestroy resets both flags.
        self->m_bCreated = 1;
        return DialogDoModal((CDialog*) self);
    }

    internal static unsafe int BasicDialogIsCreated(CBasicDialog* self)
    {
        return self->m_bCreated;
    }

    internal static unsafe int BasicDialogGetDoModal(CBasicDialog* self)
    {
        return self->m_bDoModal;
    }

    internal static unsafe void BasicDialogDestroy(CBasicDialog* self)
    {
        // Destroys the window first and then clears both flags, so BasicDialogCreate or
        // BasicDialogDoModal can run again.
        WndDestroyWindow((CWnd*) self);
        self->m_bCreated = 0;
        self->m_bDoModal = 0;
    }

    internal static unsafe void WndEnable(CWnd* self)
    {
        EnableWindow(self->m_hWnd, 1);
    }

    internal static unsafe void WndDisable(CWnd* self)
    {
        EnableWindow(self->m_hWnd, 0);
    }

    internal static unsafe void WndDoDataExchange(CWnd* self, CDataExchange* pDX)
    {
    }

    internal static unsafe void WndDestruct(CWnd* self)
    {
        WndDefault(self);
    }

    internal static unsafe int DialogCreate(CDialog* self, uint nIDTemplate, CWnd* pParentWnd)
    {
        return DialogCreateByTemplateName(self, (ushort) nIDTemplate, pParentWnd);
    }

    internal static unsafe int DibGetCompression(CDib* self)
    {
        return self->m_nCompression;
    }

    internal static unsafe uint DibGetBitCount(CDib* self)
    {
        return (uint) self->m_nBitCnt;
    }

    internal static unsafe void DibSetMonoColors(CDib* self, uint dwForeground, uint dwBackground)
    {
        // Acts only when m_nCompression is 1; in every other case the call changes nothing.
        if (self->m_nCompression != 1)
            return;
        // The two colours are the first two 32-bit entries 40 bytes past the start of m_pbmi.
        // Entry 0 takes the foreground and entry 1 the background, and DibGetMonoColors reads them
        // back in the same order.
        uint* colors = (uint*) ((byte*) self->m_pbmi + 40);
        *colors = dwForeground;
        colors[1] = dwBackground;
    }

    internal static unsafe int DibGetMonoColors(CDib* self, uint* dwForeground, uint* dwBackground)
    {
        // Returns 0 and leaves both outputs untouched unless m_nCompression is 1. A return of 1
        // means both outputs were filled.
        if (self->m_nCompression != 1)
            return 0;
        uint* colors = (uint*) ((byte*) self->m_pbmi + 40);
        *dwForeground = *colors;
        *dwBackground = colors[1];
        return 1;
    }

    internal static unsafe CSize* SizeConstruct(CSize* self, int initCX, int initCY)
    {
        self->cx = initCX;
        self->cy = initCY;
        return self;
    }

    internal static unsafe int BitmapCreateBitmap(CBitmap* self, int nWidth, int nHeight, uint nPlanes, uint nBitcount, void* lpBits)
    {
        return GdiObjectAttach((CGdiObject*) self, CreateBitmap(nWidth, nHeight, nPlanes, nBitcount, lpBits));
    }

    internal static unsafe int DcGetDeviceCaps(CDC* self, int nIndex)
    {
        // Queries m_hAttribDC rather than m_hDC, so when the two handles differ the attribute
        // context's capabilities are reported.
        return GetDeviceCaps(self->m_hAttribDC, nIndex);
    }

    internal static unsafe HDC__* DcGetSafeHdc(CDC* self)
    {
        return self != null ? self->m_hDC : (HDC__*) 0;
    }

    internal static unsafe int GetObject(void* h, int c, void* pv)
    {
        return GetObjectA(h, c, pv);
    }

    internal static unsafe int GdiObjectGetObject(CGdiObject* self, int nCount, void* lpObject)
    {
        return GetObjectA(self->m_hObject, nCount, lpObject);
    }

    internal static unsafe int GdiObjectGetObjectConst(CGdiObject* self, int nCount, void* lpObject)
    {
        // Identical to GdiObjectGetObject: both read through GetObjectA on the held handle.
        return GetObjectA(self->m_hObject, nCount, lpObject);
    }

    internal static unsafe CBitmap* DcSelectBitmap(CDC* self, CBitmap* pBitmap)
    {
        void* pObject = pBitmap != null ? pBitmap->m_hObject : (void*) 0;
        // A null bitmap wrapper selects a null handle. The value DcSelectGdiObject returns is
        // reinterpreted as a CBitmap pointer.
        return (CBitmap*) DcSelectGdiObject(self->m_hDC, pObject);
    }

    internal static unsafe int BitmapCreateCompatibleBitmap(CBitmap* self, CDC* pDC, int nWidth, int nHeight)
    {
        // pDC is dereferenced without a check, so callers must pass a non-null device context.
        return GdiObjectAttach((CGdiObject*) self, CreateCompatibleBitmap(pDC->m_hDC, nWidth, nHeight));
    }

    internal static unsafe void* AllocateObject(uint nSize)
    {
        return @new(nSize);
    }

    internal static unsafe CRuntimeClass* ChildFrameGetBaseClass()
    {
        return MDIChildWndGetThisClass();
    }

    internal static unsafe void MdiChildWndDestruct(CMDIChildWnd* self)
    {
        FrameWndDestruct((CFrameWnd*) self);
    }

    internal static unsafe int ChildFramePreCreateWindow(CChildFrame* self, tagCREATESTRUCTA* cs)
    {
        // Turns any nonzero result from the base call into exactly 1.
        return MDIChildWndPreCreateWindow((CMDIChildWnd*) self, cs) != 0 ? 1 : 0;
    }

    internal static unsafe int MdiChildWndFalse(CMDIChildWnd* self)
    {
        return 0;
    }

    internal static unsafe CRuntimeClass* CoeffDataGetBaseClass()
    {
        return ObjectGetThisClass();
    }

    internal static unsafe void CoeffDataClear(CCoeffData* self)
    {
        // All five arrays are shrunk to zero elements, and -1 is passed through unchanged as
        // DoubleArraySetSize's last argument.
        DoubleArraySetSize(&self->time_offset, 0, -1);
        DoubleArraySetSize(&self->current_density, 0, -1);
        DoubleArraySetSize(&self->temperature, 0, -1);
        DoubleArraySetSize(&self->pressure, 0, -1);
        DoubleArraySetSize(&self->impedance, 0, -1);
        // After a clear, last_dc_offset is negative infinity and last_waveform_repeat_count is -1.
        // Neither value matches a finite offset or a nonnegative count.
        self->last_dc_offset = double.NegativeInfinity;
        self->last_waveform_repeat_count = -1;
    }

    internal static unsafe CCoeffData* CoeffDataAssign(CCoeffData* self, CCoeffData* coeff)
    {
        DoubleArrayCopy(&self->time_offset, &coeff->time_offset);
        DoubleArrayCopy(&self->current_density, &coeff->current_density);
        DoubleArrayCopy(&self->temperature, &coeff->temperature);
        DoubleArrayCopy(&self->pressure, &coeff->pressure);
        // Impedance is copied only when the source's last_waveform_repeat_count is 2. For any
        // other count, including -1 after CoeffDataClear, the target's impedance is emptied
        // instead.
        if (coeff->last_waveform_repeat_count == 2)
            DoubleArrayCopy(&self->impedance, &coeff->impedance);
        else
            DoubleArraySetSize(&self->impedance, 0, -1);
        // The two scalars are copied after the arrays, so the target ends with the source's repeat
        // count whichever impedance branch ran.
        self->last_dc_offset = coeff->last_dc_offset;
        self->last_waveform_repeat_count = coeff->last_waveform_repeat_count;
        return self;
    }

    internal static unsafe int DoubleArrayGetSize(CArray<double, double>* self)
    {
        return self->count;
    }

    internal static unsafe void DoubleArrayRemoveAll(CArray<double, double>* self)
    {
        DoubleArraySetSize(self, 0, -1);
    }

    internal static unsafe void DoubleArrayCopy(CArray<double, double>* self, CArray<double, double>* src)
    {
        // Copying an array onto itself returns at once and changes nothing.
        if (self == src)
            return;
        // The data pointers are read only after the resize, because DoubleArraySetSize may change
        // self->data.
        DoubleArraySetSize(self, src->count, -1);
        double* source = src->data;
        double* data = self->data;
        // An empty source returns here, so null data pointers are accepted when the count is zero.
        if (src->count == 0)
            return;
        if (data == null || source == null)
            AfxThrowInvalidArgException();
        CopyDoubles(data, source, src->count);
    }

    internal static unsafe void DoubleArraySerialize(CArray<double, double>* self, CArchive* archive)
    {
        // Bit 0 of m_nMode means loading, as ArchiveIsLoading shows. When storing, the count is
        // written. When loading, the array is first resized to the count read, so SerializeDoubles
        // then transfers exactly that many elements.
        if ((archive->m_nMode & 1) == 0)
            ArchiveWriteCount(archive, (uint) self->count);
        else
            DoubleArraySetSize(self, (int) ArchiveReadCount(archive), -1);
        SerializeDoubles(archive, self->data, self->count);
    }

    internal static unsafe void CopyDoubles(double* pDest, double* pSrc, int nCount)
    {
        if (nCount == 0)
            return;
        if (pDest == null || pSrc == null)
            AfxThrowInvalidArgException();
        // Copies forward one element at a time, using the byte distance between the two buffers to
        // address the destination. The do-while body runs nCount times, which is why a count of 0
        // returns early above.
        long distance = (byte*) pDest - (byte*) pSrc;
        do
            *(double*) (distance + (byte*) pSrc) = *pSrc++;
        while (--nCount != 0);
    }

    internal static unsafe void SerializeDoubles(CArchive* ar, double* pElements, int nCount)
    {
        // A null buffer is rejected only when there are elements to move.
        if (nCount != 0 && pElements == null)
            AfxThrowInvalidArgException();
        if ((ar->m_nMode & 1) == 0)
        {
            // Writes in chunks of at most 268435455 elements, so chunk * 8 fits in the uint byte
            // count. For example, 300000000 elements are written as 268435455 and then 31564545.
            uint remaining = (uint) nCount;
            double* cursor = pElements;
            if (remaining > 0U)
            {
                do
                {
                    uint chunk = remaining >= 268435455U ? 268435455U : remaining;
                    ArchiveWrite(ar, cursor, chunk * 8U);
                    remaining -= chunk;
                    cursor += chunk;
                }
                while (remaining > 0U);
            }
        }
        else
        {
            // Reads use the same chunk limit as writes, so a stored array is read back in matching
            // byte counts.
            uint remaining = (uint) nCount;
            double* cursor = pElements;
            if (remaining > 0U)
            {
                do
                {
                    uint chunk = remaining >= 268435455U ? 268435455U : remaining;
                    uint byteCount = chunk * 8U;
                    // A short read of any chunk throws an archive exception with code 3 instead of
                    // leaving the rest of the array unfilled.
                    if (ArchiveRead(ar, cursor, byteCount) != byteCount)
                        AfxThrowArchiveException(3, 0);
                    remaining -= chunk;
                    cursor += chunk;
                }
                while (remaining > 0U);
            }
        }
    }

    internal static unsafe void ArchiveEnsureRead(CArchive* self, void* lpBuf, uint nCount)
    {
        // Applies the same short-read rule to a raw buffer: a read that returns fewer than nCount
        // bytes throws.
        if (ArchiveRead(self, lpBuf, nCount) != nCount)
            AfxThrowArchiveException(3, 0);
    }

    internal static int AfxCrtErrorCheck(int error)
    {
        // Codes 0 and 80 are returned unchanged. Code 12 raises a memory exception, and 22, 34 and
        // every other code raise an invalid-argument exception.
        switch (error)
        {
            case 0:
            case 80:
                return error;
            case 12:
                AfxThrowMemoryException();
                AfxThrowInvalidArgException();
                return error;
            case 22:
            case 34:
                AfxThrowInvalidArgException();
                return error;
            default:
                AfxThrowInvalidArgException();
                break;
        }

        return 0;
    }

    internal static unsafe void CopyMemoryChecked(void* _S1, uint _S1max, void* _S2, uint _N)
    {
        // Maps the memcpy_s result with the same code table as AfxCrtErrorCheck.
        switch (memcpy_s(_S1, _S1max, _S2, _N))
        {
            case 0:
            case 80:
                break;
            case 12:
                AfxThrowMemoryException();
                AfxThrowInvalidArgException();
                break;
            case 22:
            case 34:
            default:
                AfxThrowInvalidArgException();
                break;
        }
    }

    internal static unsafe void* @new(uint _Size, void* _Where)
    {
        // This is the placement form: no memory is allocated, and _Where is returned as the
        // object's address.
        return _Where;
    }

    internal static unsafe int ArchiveIsLoading(CArchive* self)
    {
        return self->m_nMode & 1;
    }

    internal static unsafe int ArchiveIsStoring(CArchive* self)
    {
        // Inverts the mode and keeps bit 0, so for any mode exactly one of ArchiveIsLoading and
        // ArchiveIsStoring returns 1.
        return ~self->m_nMode & 1;
    }

    internal static unsafe AFX_CLASSINIT* ClassInitConstruct(AFX_CLASSINIT* self, CRuntimeClass* pNewClass)
    {
        AfxClassInit(pNewClass);
        return self;
    }

    internal static unsafe void ExceptionPtrDestruct(std.exception_ptr* self)
    {
        __ExceptionPtrDestroy(self);
    }

    internal static unsafe std.exception_ptr* ExceptionPtrAssign(std.exception_ptr* self, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(self, _Rhs);
        return self;
    }

    internal static int CharTraitsMaxSize()
    {
        // Returns a fixed cap of int.MaxValue, the same value StringMaxSize returns.
        return int.MaxValue;
    }

    internal static unsafe uint CharTraitsLength(sbyte* _First)
    {
        // Scans to the terminating zero byte, so the length excludes it. For a two-character
        // string the scan stops at offset 2, and an empty string skips the loop and gives 0.
        sbyte* end = _First;
        if (*_First != 0)
        {
            do
                ;
            while (*++end != 0);
        }

        return (uint) (end - _First);
    }

    internal static unsafe sbyte* CharTraitsMove(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        // Uses memmove, so the source and destination ranges may overlap.
        return (sbyte*) memmove(_First1, _First2, _Count);
    }

    internal static unsafe void CharTraitsAssign(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    internal static unsafe bool CharTraitsEq(sbyte* _Left, sbyte* _Right)
    {
        return *_Left == *_Right;
    }

    internal static unsafe sbyte CharTraitsToCharType(int* _Meta)
    {
        return (sbyte) *_Meta;
    }

    internal static unsafe int CharTraitsToIntType(sbyte* _Ch)
    {
        // Converts through byte, so characters above 127 map to 128 through 255 rather than to
        // negative values and stay distinct from the -1 end-of-file value.
        return (byte) *_Ch;
    }

    internal static unsafe bool CharTraitsEqIntType(int* _Left, int* _Right)
    {
        return *_Left == *_Right;
    }

    internal static unsafe int CharTraitsNotEof(int* _Meta)
    {
        int value = *_Meta;
        int result;
        // Maps the end-of-file value -1 to 0 and passes every other value through, so the result
        // is never -1.
        if (value != -1)
            result = value;
        else
            result = 0;
        return result;
    }

    internal static int CharTraitsEof()
    {
        return -1;
    }

    internal static unsafe void ContainerBase0Destruct(std._Container_base0* self)
    {
    }

    internal static unsafe std._Container_base12* ContainerBase12Assign(std._Container_base12* self, std._Container_base12* other)
    {
        // The assigned-to container drops its proxy pointer instead of taking the source's; other
        // is never read.
        self->_Myproxy = (std._Container_proxy*) 0;
        return self;
    }

    internal static unsafe void IteratorBase12Adopt(std._Iterator_base12* self, std._Container_base12* _Parent)
    {
        // A null parent leaves the iterator's proxy unchanged.
        if (_Parent == null)
            return;
        self->_Myproxy = _Parent->_Myproxy;
    }

    internal static uint PassCount(uint _Count)
    {
        return _Count;
    }

    internal static unsafe void* AllocateBytes(uint _Bytes)
    {
        return @new(_Bytes);
    }

    internal static uint PassLength(uint _Len)
    {
        return _Len;
    }

    internal static unsafe CObject* MeasDataCreateObject()
    {
        // Allocates 68 bytes for a CMeasData and constructs it in place. If MeasDataConstruct
        // throws, constructed stays false and the finally block frees the raw memory through
        // ObjectDelete. A null allocation returns null without constructing anything.
        CMeasData* pData = (CMeasData*) @new(68U);
        bool constructed = false;
        CMeasData* result;
        try
        {
            if (pData != null)
            {
                result = MeasDataConstruct(pData);
                constructed = true;
            }
            else
            {
                result = (CMeasData*) null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&ObjectDelete), pData);
        }

        return (CObject*) result;
    }

    internal static unsafe CRuntimeClass* MeasDataGetBaseClass()
    {
        return ObjectGetThisClass();
    }

    internal static unsafe void StringStreamDestructBase(std.basic_ostringstream* self)
    {
        // The stream and ios subobjects sit 80 bytes past self. Both destructors run on that
        // address, the stream part first and then the ios base.
        std.basic_ostringstream* virtualBase = (std.basic_ostringstream*) ((byte*) self + 80);
        StringStreamDestruct(virtualBase);
        IosDestruct((std.basic_ios*) virtualBase);
    }

    internal static unsafe sbyte* StringCStr(std.basic_string* self)
    {
        // A capacity below 16 keeps the characters inline at the start of the object, and 16 or
        // more means they sit behind _Bx._Ptr. For example, _Myres 15 reads inline and 31 follows
        // the pointer.
        sbyte* text = (sbyte*) self;
        if (16U <= self->_Myres)
            text = self->_Bx._Ptr;
        return text;
    }

    internal static unsafe void StringStreamSetString(std.basic_ostringstream* self, std.basic_string* _Newstr)
    {
        // The string buffer sits 4 bytes past the start of the stream object.
        StringBufSetString((std.basic_stringbuf*) ((byte*) self + 4), _Newstr);
    }

    internal static unsafe int StringBufPBackFail(std.basic_stringbuf* self, int _Meta)
    {
        // A putback is possible only when the get pointer exists and has at least one character
        // behind it.
        sbyte* next = StreamBufGptr((std.basic_streambuf*) self);
        if (next != null && next > StreamBufEback((std.basic_streambuf*) self))
        {
            // Backs up one character when _Meta is end-of-file, when it equals the previous
            // character, or when flag 2 of _Mystate is clear. StreamBufModeFlags sets flag 2 when
            // the mode lacks 2. Only in the last case can a different character be written into
            // the buffer.
            if (-1 == _Meta || (sbyte) _Meta == next[-1] || (self->_Mystate & 2) == 0)
            {
                StreamBufGbump((std.basic_streambuf*) self, -1);
                if (-1 != _Meta)
                    *StreamBufGptr((std.basic_streambuf*) self) = (sbyte) _Meta;
                int result;
                // Success with -1 is reported as 0, so a successful putback never looks like
                // end-of-file.
                if (_Meta == -1)
                    result = 0;
                else
                    result = _Meta;
                return result;
            }
        }

        // With no room to back up, or with an overwrite that is not allowed, the call fails with
        // -1.
        return -1;
    }

    internal static unsafe void StringValueDestruct(std.gz* self)
    {
    }

    internal static unsafe void StringAllocDestruct(std.hd* self)
    {
    }

    internal static unsafe void StringDataDestruct(std._String_val* self)
    {
    }

    internal static unsafe sbyte* ForwardChars(sbyte* _Val)
    {
        return _Val;
    }

    internal static unsafe bool SentryIsOk(std.gs.sentry* self)
    {
        return self->_Ok;
    }

    internal static unsafe void StringBufferDestruct(std._String_val._Bxty* self)
    {
    }

    internal static unsafe bool StringIsLarge(std._String_val* self)
    {
        // Uses the same capacity threshold of 16 as StringCStr and StringDataPtr.
        return 16U <= self->_Myres;
    }

    internal static unsafe sbyte* StringDataPtr(std._String_val* self)
    {
        sbyte* text = (sbyte*) self;
        if (16U <= self->_Myres)
            text = self->_Bx._Ptr;
        return text;
    }

    internal static unsafe sbyte* StringDataPtrConst(std._String_val* self)
    {
        sbyte* text = (sbyte*) self;
        if (16U <= self->_Myres)
            text = self->_Bx._Ptr;
        return text;
    }

    internal static unsafe std.allocator* AllocatorCopyConstruct(std.allocator* self, std.allocator* _Al)
    {
        return self;
    }

    internal static unsafe std._String_val* StringValueGetData(std.gz* self)
    {
        return (std._String_val*) self;
    }

    internal static unsafe std._String_val* StringValueGetDataConst(std.gz* self)
    {
        return (std._String_val*) self;
    }

    internal static unsafe std.allocator* StringValueGetAllocator(std.gz* self)
    {
        return (std.allocator*) self;
    }

    internal static unsafe std.allocator* StringValueGetAllocatorConst(std.gz* self)
    {
        return (std.allocator*) self;
    }

    internal static unsafe void StringValueFreeProxy(std.gz* self)
    {
    }

    internal static unsafe void StringTidy(std.basic_string* self)
    {
        // Resets the string to an empty inline string: size 0, capacity 15 (just below the
        // threshold of 16) and a zero first byte, so the inline text reads as empty.
        self->_Mysize = 0U;
        self->_Myres = 15U;
        *(sbyte*) self = 0;
    }

    internal static unsafe uint StringMaxSize(std.basic_string* self)
    {
        return int.MaxValue;
    }

    internal static unsafe uint* MaxOfSizes(uint* _Left, uint* _Right)
    {
        uint* result;
        // When the two values are equal, _Left is returned.
        if (*_Left >= *_Right)
            result = _Left;
        else
            result = _Right;
        return result;
    }

    internal static unsafe uint StringSize(std.basic_string* self)
    {
        return self->_Mysize;
    }

    internal static unsafe std.basic_string* StringAssign(std.basic_string* self, sbyte* _Ptr)
    {
        // Finds the length the same way CharTraitsLength does, then hands the pointer and length
        // to the three-argument overload.
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
                ;
            while (*++end != 0);
        }

        int length = (int) (end - _Ptr);
        return StringAssign(self, _Ptr, (uint) length);
    }

    internal static unsafe void StringBufSetString(std.basic_stringbuf* self, std.basic_string* _Newstr)
    {
        // Tidies the buffer first, then finds the new string's text by the capacity rule of 16 and
        // reinitializes with the _Mystate value left after StringBufTidy.
        StringBufTidy(self);
        uint size = _Newstr->_Mysize;
        sbyte* text = (sbyte*) _Newstr;
        if (16U <= _Newstr->_Myres)
            text = _Newstr->_Bx._Ptr;
        StringBufInit(self, text, size, self->_Mystate);
    }

    internal static unsafe sbyte* AllocateChars(std.allocator* self, uint _Count)
    {
        void* pData;
        // Requests of 4096 bytes or more go through AllocateAligned. Zero gives null without allocating.
        if (_Count >= 4096U)
            pData = AllocateAligned(_Count);
        else if (_Count != 0U)
            pData = @new(_Count);
        else
            pData = (void*) 0;
        return (sbyte*) pData;
    }

    internal static unsafe long StreamPositionToLong(std.fpos* self)
    {
        // Adds the 64-bit field at offset 8 to the one at offset 0 to form a single position.
        return *(long*) ((byte*) self + 8) + *(long*) self;
    }

    internal static unsafe std._String_val* StringGetData(std.hd* self)
    {
        return (std._String_val*) self;
    }

    internal static unsafe std._String_val* StringGetDataConst(std.hd* self)
    {
        return (std._String_val*) self;
    }

    internal static unsafe std.allocator* StringGetAllocator(std.hd* self)
    {
        return (std.allocator*) self;
    }

    internal static unsafe std.allocator* StringGetAllocatorConst(std.hd* self)
    {
        return (std.allocator*) self;
    }

    internal static unsafe uint AllocatorMaxSize(std.allocator* allocator)
    {
        return uint.MaxValue;
    }

    internal static int StreamBufModeFlags(int _Mode)
    {
        // Translates mode bits into buffer flags. A clear (_Mode & 1) adds 4, a clear (_Mode & 2)
        // adds 2, 8 is kept as 8, and 4 becomes 16. For example, mode 1 gives 2, mode 2 gives 4
        // and mode 3 gives 0.
        int noFlags = 0;
        int flags;
        if ((_Mode & 1) != 0)
            flags = noFlags;
        else
            flags = 4;
        int result = flags;
        if ((_Mode & 2) == 0)
            result |= 2;
        if ((_Mode & 8) != 0)
            result |= 8;
        if ((_Mode & 4) != 0)
            result |= 16;
        return result;
    }

    internal static unsafe std.allocator* AllocatorSelectOnCopy(std.allocator* self)
    {
        return self;
    }

    internal static unsafe uint* MinOfSizes(uint* _Left, uint* _Right)
    {
        uint* result;
        // Only a strictly smaller right value wins, so ties return _Left.
        if (*_Right >= *_Left)
            result = _Left;
        else
            result = _Right;
        return result;
    }

    internal static unsafe int DoubleArrayIsEmpty(CArray<double, double>* self)
    {
        // Returns 1 for an empty array and 0 otherwise.
        return self->count != 0 ? 0 : 1;
    }

    internal static unsafe double* DoubleArrayElementAt(CArray<double, double>* self, int nIndex)
    {
        // Valid indexes run from 0 to count - 1. Any other index throws before the element pointer
        // is formed.
        if (nIndex >= self->count || nIndex < 0)
            AfxThrowInvalidArgException();
        return self->data + nIndex;
    }

    internal static unsafe double* DoubleArrayElementAtConst(CArray<double, double>* self, int nIndex)
    {
        if (nIndex >= self->count || nIndex < 0)
            AfxThrowInvalidArgException();
        return self->data + nIndex;
    }

    internal static unsafe CArchive* ArchiveWriteString(CArchive* self, ATL.CStringT* str)
    {
        // Writes the length prefix first and then the raw characters, without a terminator.
        AfxWriteStringLength(self, (uint) CStringGetLength((ATL.CSimpleStringT*) str), 0);
        ArchiveWrite(self, CStringGetString((ATL.CSimpleStringT*)str), (uint) CStringGetLength((ATL.CSimpleStringT*) str));
        return self;
    }

    internal static unsafe sbyte* PassCharPointer(sbyte* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe std.allocator* ForwardAllocator(std.allocator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.basic_string* MoveString(std.basic_string* _Arg)
    {
        return _Arg;
    }

    internal static unsafe sbyte** MaxOfCharPointers(sbyte** _Left, sbyte** _Right)
    {
        sbyte** result;
        // Compares the pointer addresses, not the characters they point to, and ties return _Left.
        if (*_Left >= *_Right)
            result = _Left;
        else
            result = _Right;
        return result;
    }

    internal static unsafe sbyte* ForwardCharPointer(sbyte* _Val)
    {
        return _Val;
    }

    internal static unsafe sbyte** ForwardCharPointerRef(sbyte** _Val)
    {
        return _Val;
    }

    internal static unsafe void AllocatorDestroyPointer(std.allocator* allocator, sbyte** _Ptr)
    {
    }

    internal static unsafe void AllocatorConstructPointer(std.allocator* allocator, sbyte** _Ptr, sbyte** value)
    {
        *_Ptr = *value;
    }

    internal static unsafe std._String_val* MoveStringData(std._String_val* _Val)
    {
        return _Val;
    }

    internal static unsafe void* AllocateBytesChecked(uint _Bytes)
    {
        // Splits sizes the same way AllocateChars does: 4096 bytes or more take the aligned path,
        // and zero gives null.
        if (_Bytes >= 4096U)
            return AllocateAligned(_Bytes);
        if (_Bytes != 0U)
            return @new(_Bytes);
        return (void*) 0;
    }

    internal static unsafe ATL.CTempBuffer<char>* TempBufferWideConstruct(ATL.CTempBuffer<char>* self, uint nElements)
    {
        // The data pointer is the object's first field, and it is set to null before sizing.
        void** data = (void**) self;
        *data = null;
        // The byte count is two per element, computed by MultiplyOrThrow. For example, 64 elements
        // make 128 bytes and stay inline, while 65 make 130 and take the heap path.
        uint byteCount = MultiplyOrThrow(nElements, 2U);
        // Up to 128 bytes, the buffer points at inline storage 4 bytes into the object. Larger
        // sizes are allocated through AllocateWideHeap.
        if (byteCount > 128U)
            AllocateWideHeap(self, byteCount);
        else
            *data = (byte*) self + 4;
        return self;
    }

    internal static unsafe ATL.CTempBuffer<sbyte>* TempBufferConstruct(ATL.CTempBuffer<sbyte>* self, uint nElements)
    {
        void** data = (void**) self;
        *data = null;
        // At one byte per element, up to 128 elements fit in the inline storage.
        uint byteCount = MultiplyOrThrow(nElements, 1U);
        // Up to 128 bytes, the inline storage 4 bytes into the object is used. Larger sizes go
        // through AllocateAnsiHeap.
        if (byteCount > 128U)
            AllocateAnsiHeap(self, byteCount);
        else
            *data = (byte*) self + 4;
        return self;
    }

    internal static unsafe std._String_val._Bxty* BufferConstruct(std._String_val._Bxty* self)
    {
        return self;
    }
}
