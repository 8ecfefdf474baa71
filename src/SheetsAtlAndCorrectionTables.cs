/*
 * Supplies three groups of routines: the window hooks of several MFC property sheets, small ATL
 * helpers for checked arithmetic, COM strings and variants, handles, heaps and arrays, and the
 * size, copy and reset logic of the temperature (CTemp) and frequency (CVar) correction tables,
 * each holding level, axis and factor arrays. The table routines read their two dimension counts
 * from offsets 156 and 160 and walk the factor grid with nested loops. Levels are copied only
 * during the first pass of the outer loop. The remaining helpers are standalone: a sleep and a
 * busy wait, a pen-restoring guard, a checksum holder, a hex text parser, and construct, assign
 * and clear routines for small structs that each hold a CString.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Enables control 0x43f only when the page is of the runtime class from CalcLevelFreqGetThisClass() and at least one
    /// of buttons 0x42b..0x42d reports a checked state via BM_GETCHECK (0xF0). It then repaints the
    /// page and that control.
    /// </summary>
    internal static void SheetCToolUpdateButton(CSheetCTool* self, CPropertyPage* dlg)
    {
        int checkStates;
        int enable;

        // For a page of any other class the three buttons are not queried and control 0x43f is
        // disabled.
        if (ObjectIsKindOf((CObject*)dlg, CalcLevelFreqGetThisClass()) != 0)
        {
            // 0xF0 is BM_GETCHECK, which returns 0 for an unchecked button and a nonzero state
            // otherwise. OR-ing the three results gives nonzero if any one button is set. Each
            // window handle is read at offset 32 of the CWnd that WndGetDlgItem returns.
            checkStates = SendMessageA(*(HWND__**)((byte*)WndGetDlgItem((CWnd*)dlg, 0x42b) + 32), 0xf0u, 0u, 0);
            checkStates |= SendMessageA(*(HWND__**)((byte*)WndGetDlgItem((CWnd*)dlg, 0x42c) + 32), 0xf0u, 0u, 0);
            checkStates |= SendMessageA(*(HWND__**)((byte*)WndGetDlgItem((CWnd*)dlg, 0x42d) + 32), 0xf0u, 0u, 0);
            enable = checkStates != 0 ? 1 : 0;
        }
        else
        {
            enable = 0;
        }

        WndEnableWindow(WndGetDlgItem((CWnd*)dlg, 0x43f), enable);
        // Focus is set on the page first and then on control 0x43f, so 0x43f is the last window
        // given focus.
        WndSetFocus((CWnd*)dlg);
        WndSetFocus(WndGetDlgItem((CWnd*)dlg, 0x43f));
    }

    /// <summary>
    /// Returns the property-sheet runtime class as the base. CSheetDintern, CSheetMintern and
    /// CSheetSintern all resolve to the same parent in MFC's runtime class chain.
    /// </summary>
    internal static CRuntimeClass* SheetDinternGetBaseClass()
    {
        return PropertySheetGetThisClass();
    }

    internal static AFX_MSGMAP* SheetDinternGetMessageMap(CSheetDintern* self)
    {
        return SheetDinternGetThisMessageMap();
    }

    internal static int SheetDinternPreCreateWindow(CSheetDintern* self, tagCREATESTRUCTA* cs)
    {
        // The base PreCreateWindow runs first. If it fails, 0 is returned and the style is left
        // unchanged. On success, bit 0x20000 is ORed into the style member, which sits at offset
        // 32 of the 32-bit CREATESTRUCTA, and 1 lets creation go on.
        if (WndPreCreateWindow((CWnd*)self, cs) == 0)
        {
            return 0;
        }
        *(int*)((byte*)cs + 32) |= 0x20000;
        return 1;
    }

    internal static CRuntimeClass* SheetMinternGetBaseClass()
    {
        return PropertySheetGetThisClass();
    }

    internal static AFX_MSGMAP* SheetMinternGetMessageMap(CSheetMintern* self)
    {
        return SheetMinternGetThisMessageMap();
    }

    internal static int SheetMinternPreTranslateMessage(CSheetMintern* self, tagMSG* pMsg)
    {
        CPropertyPage* activePage;
        bool isMeasureFreq;
        bool isMeasureLevel;

        // Only the active page is inspected. With no active page the message goes straight to the
        // base sheet.
        activePage = SheetGetActivePage((CPropertySheet*)self);
        if (activePage != null)
        {
            isMeasureFreq = ObjectIsKindOf((CObject*)activePage, MeasureFreqGetThisClass()) != 0;
            // 0x100 is WM_KEYDOWN and 0x1B is VK_ESCAPE, read from the message and wParam fields
            // of MSG. Escape is caught only while the int at offset 248 of the page is nonzero.
            // The measurement is then stopped and 0 is returned without calling the base sheet's
            // PreTranslateMessage.
            if (isMeasureFreq && 0 != *(int*)((byte*)activePage + 248) && 0x100 == *(int*)((byte*)pMsg + 4) && *(int*)((byte*)pMsg + 8) == 0x1b)
            {
                MeasureFreqStop((CDlgMeasureFreq*)activePage);
                return 0;
            }

            // Same test for the level page. A page that matched both classes would be stopped by
            // the frequency branch, which returns first.
            isMeasureLevel = ObjectIsKindOf((CObject*)activePage, MeasureLevelGetThisClass()) != 0;
            if (isMeasureLevel && 0 != *(int*)((byte*)activePage + 248) && 0x100 == *(int*)((byte*)pMsg + 4) && *(int*)((byte*)pMsg + 8) == 0x1b)
            {
                MeasureLevelStop((CDlgMeasureLevel*)activePage);
                return 0;
            }
        }

        return SheetPreTranslateMessage((CPropertySheet*)self, pMsg);
    }

    internal static AFX_MSGMAP* SheetRDinternGetMessageMap(CSheetRDintern* self)
    {
        return SheetRDinternGetThisMessageMap();
    }

    internal static CRuntimeClass* SheetSinternGetBaseClass()
    {
        return PropertySheetGetThisClass();
    }

    internal static AFX_MSGMAP* SheetSinternGetMessageMap(CSheetSintern* self)
    {
        return SheetSinternGetThisMessageMap();
    }

    /// <summary>
    /// Same style change as SheetDinternPreCreateWindow.
    /// </summary>
    internal static int SheetSinternPreCreateWindow(CSheetSintern* self, tagCREATESTRUCTA* cs)
    {
        if (WndPreCreateWindow((CWnd*)self, cs) == 0)
        {
            return 0;
        }
        *(int*)((byte*)cs + 32) |= 0x20000;
        return 1;
    }

    internal static AFX_MSGMAP* SheetTinternGetMessageMap(CSheetTintern* self)
    {
        return SheetTinternGetThisMessageMap();
    }

    /// <summary>
    /// Same style change as SheetDinternPreCreateWindow.
    /// </summary>
    internal static int SheetTinternPreCreateWindow(CSheetTintern* self, tagCREATESTRUCTA* cs)
    {
        if (WndPreCreateWindow((CWnd*)self, cs) == 0)
        {
            return 0;
        }
        *(int*)((byte*)cs + 32) |= 0x20000;
        return 1;
    }

    internal static int AtlMultiply(uint* piResult, uint iLeft, uint iRight)
    {
        ulong mul64;
        // The product is formed in 64 bits, so it cannot wrap. For example, 0x10000 × 0x10000 =
        // 0x100000000 exceeds uint.MaxValue. The function then returns HRESULT 0x80070216
        // (arithmetic overflow) and leaves *piResult unchanged.
        mul64 = unchecked(iLeft * (ulong)iRight);
        if (mul64 > uint.MaxValue)
        {
            return -2147024362;
        }
        *piResult = (uint)mul64;
        return 0;
    }

    internal static void _AtlRaiseException(uint dwExceptionCode, uint dwExceptionFlags)
    {
        // The exception is raised with no arguments.
        RaiseException(dwExceptionCode, dwExceptionFlags, 0, 0);
    }

    /// <summary>
    /// Does nothing. The critical section is deleted only by ComCriticalSectionTerm.
    /// </summary>
    internal static void ComCriticalSectionDestruct(ATL.CComCriticalSection* self)
    {
    }

    internal static int ComCriticalSectionInit(ATL.CComCriticalSection* self)
    {
        bool initialized;
        uint errCode;
        int result;
        uint hr;

        result = 0;
        initialized = _AtlInitializeCriticalSectionEx((_RTL_CRITICAL_SECTION*)self, 0, 0) != 0;
        if (!initialized)
        {
            // Turns the Win32 error into an HRESULT. A positive code keeps its low 16 bits under
            // the 0x8007 prefix, so error 8 becomes 0x80070008. A code of zero, or one already
            // negative as an int, is returned unchanged.
            errCode = GetLastError();
            if ((int)errCode > 0)
            {
                hr = (errCode & 0xffff) | 0x80070000u;
            }
            else
            {
                hr = errCode;
            }

            result = (int)hr;
        }

        return result;
    }

    internal static int ComCriticalSectionTerm(ATL.CComCriticalSection* self)
    {
        // Init must have succeeded before this call. The method always reports success.
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
        return 0;
    }

    internal static HINSTANCE__* AtlBaseModuleGetModuleInstance(ATL.CAtlBaseModule* self)
    {
        // The module instance handle is the pointer-sized field at offset 4.
        return *(HINSTANCE__**)((byte*)self + 4);
    }

    internal static void* Win32HeapAllocate(ATL.CWin32Heap* self, uint nBytes)
    {
        // Allocates from the heap whose handle is stored at offset 4, with no flags. HeapFree and
        // HeapSize below use the same handle.
        return HeapAlloc(*(void**)((byte*)self + 4), 0, nBytes);
    }

    internal static void Win32HeapFree(ATL.CWin32Heap* self, void* p)
    {
        // A null pointer is ignored, so freeing null is allowed.
        if (p != null)
        {
            HeapFree(*(void**)((byte*)self + 4), 0, p);
        }
    }

    internal static uint Win32HeapGetSize(ATL.CWin32Heap* self, void* p)
    {
        return HeapSize(*(void**)((byte*)self + 4), 0, p);
    }

    [SpecialName]
    internal static ATL.CComBSTR* ComBSTRCopyConstruct(ATL.CComBSTR* self, ATL.CComBSTR* src)
    {
        char* copy;

        // The copy is stored before the check, so self always holds a valid value. A null source
        // yields null without error. E_OUTOFMEMORY (0x8007000E) is thrown only when a non-null
        // source failed to copy.
        copy = ComBSTRCopy(src);
        *(int*)self = (int)copy;
        if (*(int*)src != 0 && copy == null)
        {
            ThrowHResult(-2147024882);
        }
        return self;
    }

    internal static char* ComBSTRCopy(ATL.CComBSTR* self)
    {
        char* str;

        str = *(char**)self;
        if (str == null)
        {
            return null;
        }

        // Copying by byte length keeps the exact length, embedded nulls included, instead of
        // stopping at the first null character.
        return SysAllocStringByteLen((sbyte*)str, SysStringByteLen(str));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ComBSTRLogicalNot(ATL.CComBSTR* self)
    {
        // True only when the held BSTR pointer is null. An allocated empty string counts as
        // non-null.
        return *(int*)self == 0;
    }

    [SpecialName]
    internal static ATL.CComVariant* ComVariantCopyConstruct(ATL.CComVariant* self, ATL.CComVariant* varSrc)
    {
        int hr;

        *(short*)self = 0;
        // vt is set to VT_EMPTY (0) first because VariantCopy clears its destination before
        // copying, and raw memory must not be cleared as if it held a value. On failure the
        // variant becomes VT_ERROR (10) with the HRESULT in scode at offset 8, and then the
        // HRESULT is thrown.
        hr = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
        if (hr < 0)
        {
            *(short*)self = 10;
            *(int*)((byte*)self + 8) = hr;
            ThrowHResult(hr);
        }

        return self;
    }

    internal static int ComVariantCopy(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        // Unlike the copy constructor, this does not reset vt and does not throw. The destination
        // must already hold a valid variant, and the HRESULT goes back to the caller.
        return VariantCopy((tagVARIANT*)self, pSrc);
    }

    internal static void ComVariantInternalCopy(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        int hr;

        // Same failure path as the copy constructor: VT_ERROR and the HRESULT are stored and then
        // thrown. The destination must already be a valid variant, because vt is not reset first.
        hr = VariantCopy((tagVARIANT*)self, pSrc);
        if (hr < 0)
        {
            *(short*)self = 10;
            *(int*)((byte*)self + 8) = hr;
            ThrowHResult(hr);
        }
    }

    /// <summary>
    /// Zeroes the manager pointer, both length fields and the two 16-bit values at offsets 16 and
    /// 18, and sets the int at offset 12 to 2.
    /// </summary>
    internal static ATL.CNilStringData* NilStringDataConstruct(ATL.CNilStringData* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 12) = 2;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        *(short*)((byte*)self + 16) = 0;
        *(short*)((byte*)self + 18) = 0;
        return self;
    }

    /// <summary>
    /// Only the manager pointer in the first field is replaced.
    /// </summary>
    internal static void NilStringDataSetManager(ATL.CNilStringData* self, ATL.IAtlStringMgr* pMgr)
    {
        *(int*)self = (int)pMgr;
    }

    /// <summary>
    /// Copies the single 64-bit span value.
    /// </summary>
    [SpecialName]
    internal static ATL.CFileTimeSpan* FileTimeSpanCopyConstruct(ATL.CFileTimeSpan* self, ATL.CFileTimeSpan* span)
    {
        *(long*)self = *(long*)span;
        return self;
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    [SpecialName]
    internal static CArchive* ArchiveCopyConstruct(CArchive* self, CArchive* arSrc)
    {
        // Only the string member at offset 20 is constructed. No field is copied from arSrc.
        CStringConstruct((ATL.CStringT*)((byte*)self + 20));
        return self;
    }

    /// <summary>
    /// Returns self without reading dcSrc.
    /// </summary>
    [SpecialName]
    internal static CDumpContext* DumpContextCopyConstruct(CDumpContext* self, CDumpContext* dcSrc)
    {
        return self;
    }

    [SpecialName]
    internal static ATL.CHandle* HandleCopyConstruct(ATL.CHandle* self, ATL.CHandle* h)
    {
        void* m_pObject;

        // Transfers ownership. The source is zeroed, so exactly one CHandle holds the handle
        // afterwards.
        m_pObject = *(void**)h;
        *(int*)h = 0;
        *(int*)self = (int)m_pObject;
        return self;
    }

    /// <summary>
    /// Replaces the held handle. The previous value is neither returned nor closed here.
    /// </summary>
    internal static void HandleAttach(ATL.CHandle* self, void* h)
    {
        *(int*)self = (int)h;
    }

    internal static void* HandleDetach(ATL.CHandle* self)
    {
        int result;

        // Gives the handle to the caller and zeroes the field, so this object no longer refers to
        // it.
        result = *(int*)self;
        *(int*)self = 0;
        return (void*)result;
    }

    internal static ATL.CAtlReleaseManagedClassFactories* AtlReleaseManagedClassFactoriesConstruct(ATL.CAtlReleaseManagedClassFactories* self)
    {
        return self;
    }

    internal static void RegisterAtlReleaseManagedClassFactoriesCleanup()
    {
        // _atexit_m schedules the destructor to run at process exit, not at registration.
        _atexit_m(&AtlReleaseManagedClassFactoriesDestruct);
    }

    [SpecialName]
    internal static ATL.CRegKey* RegKeyCopyConstruct(ATL.CRegKey* self, ATL.CRegKey* key)
    {
        HKEY__* m_hKey;
        uint m_hkeyPredefined;
        ATL.CAtlTransactionManager* m_spTransactionManager;

        // Moves all three fields (key handle, predefined key value, transaction manager pointer)
        // into self and zeroes them in the source, so ownership passes to self.
        m_hkeyPredefined = *(uint*)((byte*)key + 4);
        m_spTransactionManager = (ATL.CAtlTransactionManager*)*(uint*)((byte*)key + 8);
        m_hKey = (HKEY__*)*(uint*)key;
        *(int*)key = 0;
        *(int*)((byte*)key + 4) = 0;
        *(int*)((byte*)key + 8) = 0;
        *(int*)self = (int)m_hKey;
        *(uint*)((byte*)self + 4) = m_hkeyPredefined;
        *(int*)((byte*)self + 8) = (int)m_spTransactionManager;
        return self;
    }

    internal static HKEY__* RegKeyDetach(ATL.CRegKey* self)
    {
        HKEY__* m_hKey;

        // The predefined-key and transaction-manager fields are cleared along with the handle.
        m_hKey = (HKEY__*)*(uint*)self;
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return m_hKey;
    }

    /// <summary>
    /// The previous handle is overwritten without being closed. Fields 4 and 8 are reset so no old
    /// predefined key or transaction manager stays paired with the new handle.
    /// </summary>
    internal static void RegKeyAttach(ATL.CRegKey* self, HKEY__* hKey)
    {
        *(HKEY__**)self = hKey;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
    }

    internal static int AtlWinModuleInit(ATL._ATL_WIN_MODULE70* pWinModule)
    {
        // E_INVALIDARG (0x80070057) is returned for a null module or for a size field (first int)
        // other than 44, before any field is written.
        if (pWinModule == null)
        {
            return -2147024809;
        }
        if (*(int*)pWinModule != 44)
        {
            return -2147024809;
        }
        *(int*)((byte*)pWinModule + 28) = 0;
        // Clears the int at offset 28 and then initializes the critical section embedded at offset
        // 4. The result of that call is returned directly.
        return ComCriticalSectionInit((ATL.CComCriticalSection*)((byte*)pWinModule + 4));
    }

    internal static ATL.IAtlStringMgr* AtlStringMgrClone(ATL.CAtlStringMgr* self)
    {
        // Returns the same object without adding a copy, so every caller shares one manager.
        return (ATL.IAtlStringMgr*)self;
    }

    internal static void tcl()
    {
    }

    internal static void AtlStringMgrDestruct(ATL.CAtlStringMgr* self)
    {
    }

    internal static ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* AtlStringMgrStaticInitializerConstruct(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* self)
    {
        // GetInstance is called only for its side effect. The return value is discarded.
        AtlStringMgrGetInstance();
        return self;
    }

    internal static void InitAtlStringMgr()
    {
        AtlStringMgrGetInstance();
    }

    internal static ushort* SimpleArrayItem(ATL.CSimpleArray<ushort>* self, int nIndex)
    {
        // The data pointer is at offset 0 and the element count at offset 4. An index outside
        // 0..count-1 raises 0xC000008C (EXCEPTION_ARRAY_BOUNDS_EXCEEDED) with flag 1
        // (non-continuable) instead of returning a pointer.
        if (nIndex >= 0 && nIndex < *(int*)((byte*)self + 4))
        {
            return (ushort*)*(int*)self + nIndex;
        }
        _AtlRaiseException(0xc000008cu, 1u);
        return null;
    }

    internal static void SimpleArrayRemoveAll(ATL.CSimpleArray<ushort>* self)
    {
        void* data;

        // The buffer is released with free and the pointer zeroed. The count at offset 4 and the
        // capacity at offset 8 are zeroed even when there was no buffer.
        data = (void*)*(int*)self;
        if (data != null)
        {
            free(data);
            *(int*)self = 0;
        }
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
    }

    internal static int SimpleArrayGetSize(ATL.CSimpleArray<ushort>* self)
    {
        return *(int*)((byte*)self + 4);
    }

    internal static ATL.CSimpleArray<ushort>* SimpleArrayConstruct(ATL.CSimpleArray<ushort>* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static int AtlAdd(uint* ptResult, uint tLeft, uint tRight)
    {
        // Testing max − tLeft avoids computing a sum that could wrap. For example, 0xFFFFFFF0 +
        // 0x20: 0xF < 0x20, so 0x80070216 is returned and *ptResult is not written.
        if (0xffffffffu - tLeft < tRight)
        {
            return -2147024362;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    /// <summary>
    /// The category name is ignored by this and all the TraceCategoryExConstruct overloads that
    /// follow. Each returns self.
    /// </summary>
    internal static ATL.ahu* TraceCategoryExConstruct(ATL.ahu* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.ahw* TraceCategoryExConstruct(ATL.ahw* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.ahy* TraceCategoryExConstruct(ATL.ahy* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aia* TraceCategoryExConstruct(ATL.aia* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aic* TraceCategoryExConstruct(ATL.aic* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aie* TraceCategoryExConstruct(ATL.aie* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aig* TraceCategoryExConstruct(ATL.aig* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aii* TraceCategoryExConstruct(ATL.aii* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aik* TraceCategoryExConstruct(ATL.aik* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aim* TraceCategoryExConstruct(ATL.aim* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aio* TraceCategoryExConstruct(ATL.aio* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aiq* TraceCategoryExConstruct(ATL.aiq* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.ais* TraceCategoryExConstruct(ATL.ais* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aiu* TraceCategoryExConstruct(ATL.aiu* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aiw* TraceCategoryExConstruct(ATL.aiw* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aiy* TraceCategoryExConstruct(ATL.aiy* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aja* TraceCategoryExConstruct(ATL.aja* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.ajc* TraceCategoryExConstruct(ATL.ajc* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aje* TraceCategoryExConstruct(ATL.aje* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.ajg* TraceCategoryExConstruct(ATL.ajg* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.aji* TraceCategoryExConstruct(ATL.aji* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.ajk* TraceCategoryExConstruct(ATL.ajk* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static ATL.ajm* TraceCategoryExConstruct(ATL.ajm* self, sbyte* pszCategoryName)
    {
        return self;
    }

    /// <summary>
    /// Same check and result as the uint AtlAdd.
    /// </summary>
    internal static int AtlAdd2(uint* ptResult, uint tLeft, uint tRight)
    {
        if (0xffffffffu - tLeft < tRight)
        {
            return -2147024362;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    internal static int AtlAdd(int* ptResult, int tLeft, int tRight)
    {
        // Tests the sum against int.MaxValue. For example, 2147483000 + 1000: 2147483647 −
        // 2147483000 = 647 < 1000, so overflow is reported.
        if (int.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    internal static void SimpleArrayDestruct(ATL.CSimpleArray<ushort>* self)
    {
        SimpleArrayRemoveAll(self);
    }

    internal static int AtlAlignUp(int n, uint nAlign)
    {
        // nAlign must be a power of two for the mask to work. For example, n = 13 and nAlign = 8:
        // (8 + 13 − 1) = 20, and 20 & ~7 = 16.
        return (int)(nAlign + n - 1) & ~((int)nAlign - 1);
    }

    /// <summary>
    /// Stores only the temperature count (offset 156) and the level count (offset 160). No array is
    /// resized here.
    /// </summary>
    internal static void TempSetSize(CTemp* self, int TempMax, int LevMax)
    {
        *(int*)((byte*)self + 156) = TempMax;
        *(int*)((byte*)self + 160) = LevMax;
    }

    internal static void TempGetSize(CTemp* self, int* TempMax, int* LevMax)
    {
        *TempMax = *(int*)((byte*)self + 156);
        *LevMax = *(int*)((byte*)self + 160);
    }

    internal static void TempCopy(CTemp* dest, CTemp* src)
    {
        int nLevMax;
        int nTempMax;
        int i;

        // The destination takes the source's dimensions before any element is written.
        nTempMax = *(int*)((byte*)src + 156);
        nLevMax = *(int*)((byte*)src + 160);
        *(int*)((byte*)dest + 156) = nTempMax;
        *(int*)((byte*)dest + 160) = nLevMax;
        i = 0;
        // With zero temperatures the loops are skipped, so no levels are copied even if the level
        // count is positive.
        if (0 < nTempMax)
        {
            do
            {
                *TempTemperatureAt(dest, i) = TempGetTemperature(src, i);
                int i2;
                i2 = 0;
                if (0 < nLevMax)
                {
                    do
                    {
                        // Levels are shared by all temperatures, so they are copied only during
                        // the first temperature. Factors are copied for every (temperature, level)
                        // pair.
                        if (i == 0)
                        {
                            *TempLevelAt(dest, i2) = TempGetLevel(src, i2);
                        }
                        *TempFactorAt(dest, i, i2) = TempGetFactor(src, i, i2);
                        i2++;
                    }
                    while (i2 < nLevMax);
                }

                i++;
            }
            while (i < nTempMax);
        }
    }

    internal static void TempResetFactors(CTemp* self)
    {
        int nLevMax;
        int nTempMax;
        int i;
        int i2;
        double value;

        // Sets each factor in the temperature × level grid to 1.0. Temperatures and levels stay as
        // they are.
        nTempMax = *(int*)((byte*)self + 156);
        nLevMax = *(int*)((byte*)self + 160);
        i = 0;
        if (0 >= nTempMax)
        {
            return;
        }
        do
        {
            i2 = 0;
            if (0 < nLevMax)
            {
                do
                {
                    value = 1.0;
                    *TempFactorAt(self, i, i2) = value;
                    i2++;
                }
                while (i2 < nLevMax);
            }

            i++;
        }
        while (i < nTempMax);
    }

    internal static void TempClear(CTemp* self)
    {
        // Empties the three double arrays at offsets 92, 112 and 132. The counts at 156 and 160
        // are left unchanged.
        DoubleArraySetSize((CArray<double, double>*)((byte*)self + 92), 0, -1);
        DoubleArraySetSize((CArray<double, double>*)((byte*)self + 112), 0, -1);
        DoubleArraySetSize((CArray<double, double>*)((byte*)self + 132), 0, -1);
    }

    internal static void teu(CTemp* self, sbyte* dest)
    {
        // dest is ignored; only the arrays are cleared.
        TempClear(self);
    }

    internal static uint tev(CTemp* self)
    {
        // Always returns 0.
        return 0;
    }

    internal static double tew(CTemp* self)
    {
        // Always returns 0.0.
        return 0.0;
    }

    internal static void tex(CTemp* self)
    {
        // Passes the array at offset 92 to sfu as a byte pointer.
        sfu((CReadBase*)self, (sbyte*)((byte*)self + 92));
    }

    internal static void VarClear(CVar* self)
    {
        // Same as TempClear: the three arrays are emptied and the counts are kept.
        DoubleArraySetSize((CArray<double, double>*)((byte*)self + 112), 0, -1);
        DoubleArraySetSize((CArray<double, double>*)((byte*)self + 92), 0, -1);
        DoubleArraySetSize((CArray<double, double>*)((byte*)self + 132), 0, -1);
    }

    internal static void tff(CVar* self, sbyte* dest)
    {
        // dest is ignored.
        VarClear(self);
    }

    internal static uint tfg(CVar* self)
    {
        // Always returns 0.
        return 0;
    }

    internal static double tfh(CVar* self)
    {
        // Always returns 0.0.
        return 0.0;
    }

    internal static void tfi(CVar* self)
    {
        // Passes the level array at offset 92 to sfu.
        sfu((CReadBase*)self, (sbyte*)((byte*)self + 92));
    }

    /// <summary>
    /// The parameters are swapped relative to storage: the frequency count goes to offset 156 and
    /// the level count to offset 160. VarGetSize uses the same mapping.
    /// </summary>
    internal static void VarSetSize(CVar* self, int LevMax, int FreqMax)
    {
        *(int*)((byte*)self + 156) = FreqMax;
        *(int*)((byte*)self + 160) = LevMax;
    }

    internal static void VarGetSize(CVar* self, int* LevMax, int* FreqMax)
    {
        *FreqMax = *(int*)((byte*)self + 156);
        *LevMax = *(int*)((byte*)self + 160);
    }

    internal static void VarCopy(CVar* dest, CVar* src)
    {
        int nLevMax;
        int nFreqMax;
        int i;
        int i2;

        // Copies the dimensions first and then each frequency. Levels are copied only while i is
        // 0, so with zero frequencies no levels are copied.
        nFreqMax = *(int*)((byte*)src + 156);
        nLevMax = *(int*)((byte*)src + 160);
        *(int*)((byte*)dest + 156) = nFreqMax;
        *(int*)((byte*)dest + 160) = nLevMax;
        i = 0;
        if (nFreqMax > 0)
        {
            do
            {
                *VarFrequencyAt(dest, i) = VarGetFrequency(src, i);
                i2 = 0;
                if (nLevMax > 0)
                {
                    do
                    {
                        // The factor index order is (level, frequency), the reverse of CTemp's
                        // (temperature, level).
                        if (i == 0)
                        {
                            *VarLevelAt(dest, i2) = VarGetLevel(src, i2);
                        }
                        *VarFactorAt(dest, i2, i) = VarGetFactor(src, i2, i);
                        i2++;
                    }
                    while (i2 < nLevMax);
                }

                i++;
            }
            while (i < nFreqMax);
        }
    }

    internal static void VarRemoveFrequency(CVar* self, int nIndex)
    {
        int nLevMax;
        int nOfs;
        int nj;

        // Only an upper bound is checked. When nIndex is at or above the frequency count, nothing
        // is removed.
        if (nIndex < *(int*)((byte*)self + 156))
        {
            DoubleArrayRemoveAt((CArray<double, double>*)((byte*)self + 112), nIndex, 1);
            nLevMax = *(int*)((byte*)self + 160);
            // Factors are removed at offset nLevMax × nIndex, repeated nLevMax times. With three
            // levels and nIndex 2, each removal at 6 shifts the next element down, so entries 6, 7
            // and 8 go. This matches a layout of nLevMax factors per frequency. The frequency
            // count is then decreased by one.
            nOfs = nLevMax * nIndex;
            nj = 0;
            if (nLevMax > 0)
            {
                do
                {
                    DoubleArrayRemoveAt((CArray<double, double>*)((byte*)self + 132), nOfs, 1);
                    nj++;
                }
                while (nj < *(int*)((byte*)self + 160));
            }

            *(int*)((byte*)self + 156) = *(int*)((byte*)self + 156) - 1;
        }
    }

    internal static void VarInitCorrectionTable(CVar* self, CArray<double, double>* Freq, CArray<double, double>* Lev)
    {
        int nj;
        int ni;
        double* pd;
        double* pd2;

        *(int*)((byte*)self + 156) = *(int*)((byte*)Freq + 8);
        *(int*)((byte*)self + 160) = *(int*)((byte*)Lev + 8);
        // The dimensions come from the m_nSize field (offset 8) of the Freq and Lev arrays, and
        // their data pointers are at offset 4.
        ni = 0;
        if (0 < *(int*)((byte*)self + 156))
        {
            do
            {
                // An index outside the source array throws through AfxThrowInvalidArgException.
                if (ni < 0 || ni >= *(int*)((byte*)Freq + 8))
                {
                    AfxThrowInvalidArgException();
                }
                else
                {
                    pd2 = (double*)*(int*)((byte*)Freq + 4) + ni;
                    *VarFrequencyAt(self, ni) = *pd2;
                    nj = 0;
                    if (0 < *(int*)((byte*)self + 160))
                    {
                        do
                        {
                            // Levels are copied from Lev only while the first frequency is
                            // processed. Every factor in the grid is set to 1.0, so a new table
                            // starts with no correction.
                            if (ni == 0)
                            {
                                if (nj < 0 || nj >= *(int*)((byte*)Lev + 8))
                                {
                                    AfxThrowInvalidArgException();
                                    break;
                                }
                                pd = (double*)*(int*)((byte*)Lev + 4) + nj;
                                *VarLevelAt(self, nj) = *pd;
                            }

                            *VarFactorAt(self, nj, ni) = 1.0;
                            nj++;
                        }
                        while (nj < *(int*)((byte*)self + 160));
                    }

                    ni++;
                }
            }
            while (ni < *(int*)((byte*)self + 156));
        }
    }

    internal static CArray<double, double>* VarGetLevelArray(CVar* self)
    {
        // The level, frequency and factor arrays sit at offsets 92, 112 and 132. These getters
        // return pointers into the object, not copies.
        return (CArray<double, double>*)((byte*)self + 92);
    }

    internal static CArray<double, double>* VarGetFrequencyArray(CVar* self)
    {
        return (CArray<double, double>*)((byte*)self + 112);
    }

    internal static CArray<double, double>* VarGetFactorArray(CVar* self)
    {
        return (CArray<double, double>*)((byte*)self + 132);
    }

    internal static int SafeMemmove3(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
    {
        // A zero-length move succeeds even with null pointers. Each failure sets errno, calls the
        // invalid-parameter handler and returns the code.
        if (_SourceSize == 0)
        {
            return 0;
        }
        // A null pointer gives EINVAL (22).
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
        // A source larger than the destination gives ERANGE (34), and no bytes are moved.
        if (_DestinationSize < _SourceSize)
        {
            *_errno() = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        // memmove is used so that overlapping regions are copied correctly.
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    internal static void SleepSeconds(uint sec)
    {
        // sec × 1000 wraps in 32 bits above 4294967 seconds.
        Sleep(sec * 1000);
    }

    internal static void BusyWaitMilliseconds(uint msec)
    {
        uint nOldTicks;
        uint nNewTicks;
        uint nDelta;

        // Spins on GetTickCount and uses the CPU the whole time. msec 0 returns at once. The
        // target nDelta may wrap past 2^32.
        nOldTicks = GetTickCount();
        nDelta = nOldTicks + msec;
        if (msec > 0)
        {
            do
            {
                nNewTicks = GetTickCount();
                // Without wrap (target above start), the loop ends once the tick passes the target
                // or the counter wraps below the start. With wrap, it ends when the tick lies
                // between target and start. For example, start 0xFFFFFF00 and msec 0x200 give
                // target 0x100, so the loop exits for ticks 0x101..0xFFFFFEFF.
                if (nDelta > nOldTicks)
                {
                    if (nNewTicks > nDelta || nNewTicks < nOldTicks)
                    {
                        break;
                    }
                }
                else if (nNewTicks > nDelta && nNewTicks < nOldTicks)
                {
                    break;
                }
            }
            while (true);
        }
    }

    internal static CPenSet* PenSetConstruct(CPenSet* self, CDC* pDC, CPen* newpen)
    {
        void* m_hObject;
        CPen* oldPen;

        // Selects the new pen and saves the DC and the previous pen's GDI handle (offset 4 of the
        // returned pen). If no pen came back, null is saved.
        oldPen = DcSelectPen(pDC, newpen);
        if (oldPen == null)
        {
            m_hObject = null;
        }
        else
        {
            m_hObject = (void*)*(uint*)((byte*)oldPen + 4);
        }

        *(int*)((byte*)self + 4) = (int)m_hObject;
        *(int*)self = (int)pDC;
        return self;
    }

    /// <summary>
    /// Reselects the remembered pen. The pen returned by that selection, the one set in the
    /// constructor, is then deleted through GdiObjectDeleteObject.
    /// </summary>
    internal static void PenSetDestruct(CPenSet* self)
    {
        CPen* pen;

        // The saved handle is mapped back to a pen object before it is reselected.
        pen = (CPen*)GdiObjectFromHandle(*(void**)((byte*)self + 4));
        if (pen != null)
        {
            // Reselecting returns the pen put in by the constructor, and that pen is the one
            // deleted.
            pen = DcSelectPen(*(CDC**)self, pen);
            if (pen != null)
            {
                GdiObjectDeleteObject((CGdiObject*)pen);
            }
        }
    }

    internal static HFONT__* FontSetGetFontHandle(CFontSet* self)
    {
        // The font handle is the field at offset 76.
        return *(HFONT__**)((byte*)self + 76);
    }

    /// <summary>
    /// The accumulator at offset 0 and the field at offset 4 start at 0. The validity flag at
    /// offset 8 starts at 1 (valid).
    /// </summary>
    internal static CChecksumCalc* ChecksumCalcConstruct(CChecksumCalc* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 1;
        return self;
    }

    internal static void ChecksumCalcDestruct(CChecksumCalc* self)
    {
    }

    internal static void ChecksumCalcSetInvalid(CChecksumCalc* self)
    {
        *(int*)((byte*)self + 8) = 0;
    }

    internal static int ChecksumCalcIsValid(CChecksumCalc* self)
    {
        return *(int*)((byte*)self + 8);
    }

    internal static uint ChecksumCalcGetChecksum(CChecksumCalc* self)
    {
        // Multiplies in 32 bits, so large values wrap. For 0x60000000 this gives 0x20000000, while
        // the double version gives 4831838208.
        return *(uint*)self * 3;
    }

    internal static double ChecksumCalcGetChecksumAsDouble(CChecksumCalc* self)
    {
        return (uint)(*(int*)self) * 3.0;
    }

    internal static double ChecksumCalcGetChecksumIfValid(CChecksumCalc* self)
    {
        double result;

        // Returns −1.0 once ChecksumCalcSetInvalid has cleared the flag. Otherwise it returns the
        // value × 3 computed in double.
        if (*(int*)((byte*)self + 8) != 0)
        {
            result = (uint)(*(int*)self) * 3.0;
        }
        else
        {
            result = -1.0;
        }

        return result;
    }

    internal static void asciihex2byte(sbyte* dest, sbyte* src, int cnt)
    {
        byte ch;
        sbyte* pDest;
        byte b;
        int i;

        // Reads cnt × 3 characters, two hex digits plus one separator per byte. b = 16 marks the
        // next digit as the high nibble of a new byte. Whitespace resets it.
        b = 16;
        cnt *= 3;
        i = 0;
        if (0 < cnt)
        {
            pDest = dest - 1;
            do
            {
                // The character is read as unsigned so that the ctype calls get a value in range.
                ch = (byte)(*(sbyte*)(i + (nint)src));
                if (isspace(ch) != 0)
                {
                    b = 16;
                }
                else
                {
                    // A letter is upper-cased and 55 subtracted, so 'A' becomes 10 and 'f' → 'F'
                    // becomes 15. A digit has 48 subtracted.
                    if (isalpha(ch) != 0)
                    {
                        if (islower(ch) != 0)
                        {
                            ch -= 32;
                        }
                        ch -= 55;
                    }
                    else
                    {
                        ch -= 48;
                    }
                    // On a high nibble, pDest moves to the next byte and is zeroed. For "1f ", '1'
                    // gives 1 × 16 = 16, then 'f' adds 15 × 1 for 0x1F.
                    if (b == 16)
                    {
                        pDest++;
                        *pDest = 0;
                    }
                    *pDest = (sbyte)(ch * b + *pDest);
                    b = 1;
                }
                i++;
            }
            while (i < cnt);
        }
    }

    internal static CFont* FontFromHandle(HFONT__* hFont)
    {
        return (CFont*)GdiObjectFromHandle(hFont);
    }

    internal static CPen* PenFromHandle(HPEN__* hPen)
    {
        return (CPen*)GdiObjectFromHandle(hPen);
    }

    internal static void GammaCorrUncDeltaDestruct(GAMMA_CORR_UNC_DELTA* self)
    {
        // Each of these destructors ends only the CString member. The other fields are plain
        // values.
        CStringDestruct((ATL.CStringT*)((byte*)self + 20));
    }

    internal static void SwrValueDestruct(SWR_VALUE* self)
    {
        CStringDestruct((ATL.CStringT*)((byte*)self + 12));
    }

    internal static void UncertaintyValueDestruct(UNCERTAINTY_VALUE* self)
    {
        CStringDestruct((ATL.CStringT*)((byte*)self + 12));
    }

    internal static void UncertaintyTemperatureValueDestruct(UNCERTAINTY_TEMPERATURE_VALUE* self)
    {
        CStringDestruct((ATL.CStringT*)((byte*)self + 20));
    }

    internal static CRuntimeClass* thc()
    {
        return ObjectGetThisClass();
    }

    internal static SWR_VALUE* SwrValueConstruct(SWR_VALUE* self)
    {
        // Each of these constructors builds only the CString member. The numeric fields are left
        // unset.
        CStringConstruct((ATL.CStringT*)((byte*)self + 12));
        return self;
    }

    internal static UNCERTAINTY_VALUE* UncertaintyValueConstruct(UNCERTAINTY_VALUE* self)
    {
        CStringConstruct((ATL.CStringT*)((byte*)self + 12));
        return self;
    }

    internal static UNCERTAINTY_TEMPERATURE_VALUE* UncertaintyTemperatureValueConstruct(UNCERTAINTY_TEMPERATURE_VALUE* self)
    {
        CStringConstruct((ATL.CStringT*)((byte*)self + 20));
        return self;
    }

    internal static GAMMA_CORR_UNC_DELTA* GammaCorrUncDeltaConstruct(GAMMA_CORR_UNC_DELTA* self)
    {
        CStringConstruct((ATL.CStringT*)((byte*)self + 20));
        return self;
    }

    internal static SWR_VALUE* SwrValueAssign(SWR_VALUE* self, SWR_VALUE* A_0)
    {
        *(double*)self = *(double*)A_0;
        *((byte*)self + 8) = *((byte*)A_0 + 8);
        CStringAssign((ATL.CStringT*)((byte*)self + 12), (ATL.CStringT*)((byte*)A_0 + 12));
        return self;
    }

    internal static UNCERTAINTY_VALUE* UncertaintyValueAssign(UNCERTAINTY_VALUE* self, UNCERTAINTY_VALUE* A_0)
    {
        *(double*)self = *(double*)A_0;
        *((byte*)self + 8) = *((byte*)A_0 + 8);
        CStringAssign((ATL.CStringT*)((byte*)self + 12), (ATL.CStringT*)((byte*)A_0 + 12));
        return self;
    }

    internal static UNCERTAINTY_TEMPERATURE_VALUE* UncertaintyTemperatureValueAssign(UNCERTAINTY_TEMPERATURE_VALUE* self, UNCERTAINTY_TEMPERATURE_VALUE* A_0)
    {
        *(double*)self = *(double*)A_0;
        *(double*)((byte*)self + 8) = *(double*)((byte*)A_0 + 8);
        *((byte*)self + 16) = *((byte*)A_0 + 16);
        CStringAssign((ATL.CStringT*)((byte*)self + 20), (ATL.CStringT*)((byte*)A_0 + 20));
        return self;
    }

    internal static GAMMA_CORR_UNC_DELTA* GammaCorrUncDeltaAssign(GAMMA_CORR_UNC_DELTA* self, GAMMA_CORR_UNC_DELTA* A_0)
    {
        *(double*)self = *(double*)A_0;
        *(double*)((byte*)self + 8) = *(double*)((byte*)A_0 + 8);
        *((byte*)self + 16) = *((byte*)A_0 + 16);
        CStringAssign((ATL.CStringT*)((byte*)self + 20), (ATL.CStringT*)((byte*)A_0 + 20));
        return self;
    }

    internal static GAMMA_CORR_UNC_DELTA* GammaCorrUncDeltaAssign2(GAMMA_CORR_UNC_DELTA* self, GAMMA_CORR_UNC_DELTA* A_0)
    {
        *(double*)self = *(double*)A_0;
        *(double*)((byte*)self + 8) = *(double*)((byte*)A_0 + 8);
        *((byte*)self + 16) = *((byte*)A_0 + 16);
        CStringAssign((ATL.CStringT*)((byte*)self + 20), (ATL.CStringT*)((byte*)A_0 + 20));
        return self;
    }

    internal static GAMMA_CORR_UNC_DELTA* GammaCorrUncDeltaConstruct(GAMMA_CORR_UNC_DELTA* self, GAMMA_CORR_UNC_DELTA* A_0)
    {
        *(double*)self = *(double*)A_0;
        *(double*)((byte*)self + 8) = *(double*)((byte*)A_0 + 8);
        *((byte*)self + 16) = *((byte*)A_0 + 16);
        CStringConstruct((ATL.CStringT*)((byte*)self + 20), (ATL.CStringT*)((byte*)A_0 + 20));
        return self;
    }

    [SpecialName]
    internal static UNCERTAINTY_VALUE* UncertaintyValueConstruct(UNCERTAINTY_VALUE* self, UNCERTAINTY_VALUE* A_0)
    {
        *(double*)self = *(double*)A_0;
        *((byte*)self + 8) = *((byte*)A_0 + 8);
        CStringConstruct((ATL.CStringT*)((byte*)self + 12), (ATL.CStringT*)((byte*)A_0 + 12));
        return self;
    }

    internal static CRuntimeClass* tik()
    {
        return ObjectGetThisClass();
    }

    internal static iUSED_DEVICE* UsedDeviceConstruct(iUSED_DEVICE* self)
    {
        // The string member is at offset 8.
        CStringConstruct((ATL.CStringT*)((byte*)self + 8));
        return self;
    }

    internal static void UsedDeviceDestruct(iUSED_DEVICE* self)
    {
        CStringDestruct((ATL.CStringT*)((byte*)self + 8));
    }

    internal static void XpDateClear(CXpDate* self)
    {
        // Empties the eight strings at offsets 92..120 and then zeroes six int fields from 124 to
        // 144.
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 92));
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 96));
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 100));
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 104));
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 108));
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 112));
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 116));
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 120));
        *(int*)((byte*)self + 124) = 0;
        *(int*)((byte*)self + 128) = 0;
        *(int*)((byte*)self + 132) = 0;
        *(int*)((byte*)self + 140) = 0;
        *(int*)((byte*)self + 136) = 0;
        *(int*)((byte*)self + 144) = 0;
    }

    internal static void tiz(CXpDate* self, sbyte* dest)
    {
        // dest is ignored; the object is only cleared.
        XpDateClear(self);
    }

    internal static uint tja(CXpDate* self)
    {
        // Always returns 0.
        return 0;
    }

    internal static double tjb(CXpDate* self)
    {
        // Always returns 0.0.
        return 0.0;
    }
}
