using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Enables control 0x43f only when the page is of the runtime class from phe() and at least one
    /// of buttons 0x42b..0x42d reports a checked state via BM_GETCHECK (0xF0). It then repaints the
    /// page and that control.
    /// </summary>
    internal static void swm(CSheetCTool* b, CPropertyPage* dlg)
    {
        int num;
        int enable;

        if (tsl((CObject*)dlg, phe()) != 0)
        {
            num = SendMessageA(*(HWND__**)((byte*)trh((CWnd*)dlg, 0x42b) + 32), 0xf0u, 0u, 0);
            num |= SendMessageA(*(HWND__**)((byte*)trh((CWnd*)dlg, 0x42c) + 32), 0xf0u, 0u, 0);
            num |= SendMessageA(*(HWND__**)((byte*)trh((CWnd*)dlg, 0x42d) + 32), 0xf0u, 0u, 0);
            // Any non-zero check state, including indeterminate, counts as enabled.
            enable = num != 0 ? 1 : 0;
        }
        else
        {
            enable = 0;
        }

        trc(trh((CWnd*)dlg, 0x43f), enable);
        ttc((CWnd*)dlg);
        ttc(trh((CWnd*)dlg, 0x43f));
    }

    internal static CRuntimeClass* swo()
    {
        return tzl();
    }

    internal static AFX_MSGMAP* swr(CSheetDintern* b)
    {
        return sws();
    }

    /// <summary>
    /// After the base PreCreateWindow succeeds, it adds 0x20000 to the style at offset 32 of
    /// CREATESTRUCT. A base failure returns 0 and leaves the style unchanged.
    /// </summary>
    internal static int sww(CSheetDintern* b, tagCREATESTRUCTA* cs)
    {
        bool flag;
        flag = tzi((CWnd*)b, cs) != 0;
        if (!flag)
        {
            return 0;
        }
        *(int*)((byte*)cs + 32) |= 0x20000;
        return 1;
    }

    internal static CRuntimeClass* sxc()
    {
        return tzl();
    }

    internal static AFX_MSGMAP* sxf(CSheetMintern* b)
    {
        return sxg();
    }

    /// <summary>
    /// On the measure-frequency or measure-level page, when the page flag at offset 248 is set, an
    /// Escape key-down (WM_KEYDOWN 0x100, VK_ESCAPE 0x1B) goes to the page's own handler. It is
    /// swallowed instead of reaching the sheet, which would otherwise close it.
    /// </summary>
    internal static int sxo(CSheetMintern* b, tagMSG* pMsg)
    {
        CPropertyPage* ptr;
        bool flag;
        bool flag2;

        ptr = tzp((CPropertySheet*)b);
        if (ptr != null)
        {
            flag = tsl((CObject*)ptr, ppm()) != 0;
            if (flag && 0 != *(int*)((byte*)ptr + 248) && 0x100 == *(int*)((byte*)pMsg + 4) && *(int*)((byte*)pMsg + 8) == 0x1b)
            {
                prq((CDlgMeasureFreq*)ptr);
                return 0;
            }

            flag2 = tsl((CObject*)ptr, pvf()) != 0;
            if (flag2 && 0 != *(int*)((byte*)ptr + 248) && 0x100 == *(int*)((byte*)pMsg + 4) && *(int*)((byte*)pMsg + 8) == 0x1b)
            {
                pwz((CDlgMeasureLevel*)ptr);
                return 0;
            }
        }

        // All other messages take the default property-sheet translation.
        return tzn((CPropertySheet*)b, pMsg);
    }

    internal static AFX_MSGMAP* sxt(CSheetRDintern* b)
    {
        return sxu();
    }

    internal static CRuntimeClass* syd()
    {
        return tzl();
    }

    internal static AFX_MSGMAP* syg(CSheetSintern* b)
    {
        return syh();
    }

    internal static int syl(CSheetSintern* b, tagCREATESTRUCTA* cs)
    {
        bool flag;
        flag = tzi((CWnd*)b, cs) != 0;
        if (!flag)
        {
            return 0;
        }
        *(int*)((byte*)cs + 32) |= 0x20000;
        return 1;
    }

    internal static AFX_MSGMAP* syq(CSheetTintern* b)
    {
        return syr();
    }

    internal static int syv(CSheetTintern* b, tagCREATESTRUCTA* cs)
    {
        bool flag;
        flag = tzi((CWnd*)b, cs) != 0;
        if (!flag)
        {
            return 0;
        }
        *(int*)((byte*)cs + 32) |= 0x20000;
        return 1;
    }

    /// <summary>
    /// Multiplies two 32-bit values in 64 bits so overflow can be detected. Returns 0 and stores
    /// the product, or returns the arithmetic-overflow HRESULT and leaves *piResult untouched.
    /// Example: 70000 * 70000 = 4900000000 exceeds uint.MaxValue, so it fails.
    /// </summary>
    internal static int sza(uint* piResult, uint iLeft, uint iRight)
    {
        ulong mul64;
        mul64 = unchecked(iLeft * (ulong)iRight);
        if (mul64 > uint.MaxValue)
        {
            return -2147024362;
        }
        *piResult = (uint)mul64;
        return 0;
    }

    internal static void szb(uint dwExceptionCode, uint dwExceptionFlags)
    {
        RaiseException(dwExceptionCode, dwExceptionFlags, 0, 0);
    }

    internal static void szd(ATL.CComCriticalSection* b)
    {
    }

    /// <summary>
    /// Initializes the critical section. On failure it converts the Win32 error to an HRESULT the
    /// usual way: positive codes become 0x8007xxxx, and zero or already-negative values pass
    /// through.
    /// </summary>
    internal static int sze(ATL.CComCriticalSection* b)
    {
        bool flag;
        uint errCode;
        int result;
        uint flag2;

        result = 0;
        flag = tzq((_RTL_CRITICAL_SECTION*)b, 0, 0) != 0;
        if (!flag)
        {
            errCode = GetLastError();
            if ((int)errCode > 0)
            {
                flag2 = (errCode & 0xffff) | 0x80070000u;
            }
            else
            {
                flag2 = errCode;
            }

            result = (int)flag2;
        }

        return result;
    }

    internal static int szf(ATL.CComCriticalSection* b)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)b);
        return 0;
    }

    internal static HINSTANCE__* szg(ATL.CAtlBaseModule* b)
    {
        return *(HINSTANCE__**)((byte*)b + 4);
    }

    internal static void* szj(ATL.CWin32Heap* b, uint nBytes)
    {
        return HeapAlloc(*(void**)((byte*)b + 4), 0, nBytes);
    }

    internal static void szk(ATL.CWin32Heap* b, void* p)
    {
        if (p != null)
        {
            HeapFree(*(void**)((byte*)b + 4), 0, p);
        }
    }

    internal static uint szm(ATL.CWin32Heap* b, void* p)
    {
        return HeapSize(*(void**)((byte*)b + 4), 0, p);
    }

    /// <summary>
    /// Copies the source BSTR by byte length, so embedded nulls and odd byte counts survive. A
    /// failed allocation of a non-null source raises out-of-memory. A null source yields a null
    /// copy.
    /// </summary>
    [SpecialName]
    internal static ATL.CComBSTR* szr(ATL.CComBSTR* b, ATL.CComBSTR* src)
    {
        char* ptr;

        ptr = szs(src);
        *(int*)b = (int)ptr;
        if (*(int*)src != 0 && ptr == null)
        {
            ThrowHResult(-2147024882);
        }
        return b;
    }

    internal static char* szs(ATL.CComBSTR* b)
    {
        char* str;

        str = *(char**)b;
        if (str == null)
        {
            return null;
        }

        return SysAllocStringByteLen((sbyte*)str, SysStringByteLen(str));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool szt(ATL.CComBSTR* b)
    {
        return *(int*)b == 0;
    }

    /// <summary>
    /// Clears the target to VT_EMPTY first, so VariantCopy does not free garbage. On failure it
    /// stores VT_ERROR (10) with the HRESULT before raising it.
    /// </summary>
    [SpecialName]
    internal static ATL.CComVariant* tba(ATL.CComVariant* b, ATL.CComVariant* varSrc)
    {
        int num;

        *(short*)b = 0;
        num = VariantCopy((tagVARIANT*)b, (tagVARIANT*)varSrc);
        if (num < 0)
        {
            *(short*)b = 10;
            *(int*)((byte*)b + 8) = num;
            ThrowHResult(num);
        }

        return b;
    }

    internal static int tbb(ATL.CComVariant* b, tagVARIANT* pSrc)
    {
        return VariantCopy((tagVARIANT*)b, pSrc);
    }

    internal static void tbc(ATL.CComVariant* b, tagVARIANT* pSrc)
    {
        int hr;

        hr = VariantCopy((tagVARIANT*)b, pSrc);
        if (hr < 0)
        {
            *(short*)b = 10;
            *(int*)((byte*)b + 8) = hr;
            ThrowHResult(hr);
        }
    }

    internal static ATL.CNilStringData* tbe(ATL.CNilStringData* b)
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 12) = 2;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        *(short*)((byte*)b + 16) = 0;
        *(short*)((byte*)b + 18) = 0;
        return b;
    }

    internal static void tbf(ATL.CNilStringData* b, ATL.IAtlStringMgr* pMgr)
    {
        *(int*)b = (int)pMgr;
    }

    [SpecialName]
    internal static ATL.CFileTimeSpan* tbg(ATL.CFileTimeSpan* b, ATL.CFileTimeSpan* span)
    {
        *(long*)b = *(long*)span;
        return b;
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    [SpecialName]
    internal static CArchive* tbh(CArchive* b, CArchive* arSrc)
    {
        tno((ATL.ce*)((byte*)b + 20));
        return b;
    }

    [SpecialName]
    internal static CDumpContext* tbi(CDumpContext* b, CDumpContext* dcSrc)
    {
        return b;
    }

    /// <summary>
    /// Moves ownership of the handle: the source is zeroed so that only the target closes it.
    /// </summary>
    [SpecialName]
    internal static ATL.CHandle* tbj(ATL.CHandle* b, ATL.CHandle* h)
    {
        void* m_pObject;

        m_pObject = *(void**)h;
        *(int*)h = 0;
        *(int*)b = (int)m_pObject;
        return b;
    }

    internal static void tbk(ATL.CHandle* b, void* h)
    {
        *(int*)b = (int)h;
    }

    /// <summary>
    /// Detaches the handle and returns it. The caller then owns it and this object will not close
    /// it.
    /// </summary>
    internal static void* tbl(ATL.CHandle* b)
    {
        int result;

        result = *(int*)b;
        *(int*)b = 0;
        return (void*)result;
    }

    internal static ATL.CAtlReleaseManagedClassFactories* tbv(ATL.CAtlReleaseManagedClassFactories* b)
    {
        return b;
    }

    internal static void tbx()
    {
        _atexit_m(&tby);
    }

    /// <summary>
    /// Moves all three registry-key fields and zeroes the source, so the key is closed once.
    /// </summary>
    [SpecialName]
    internal static ATL.CRegKey* tbz(ATL.CRegKey* b, ATL.CRegKey* key)
    {
        HKEY__* m_hKey;
        uint m_hkeyPredefined;
        ATL.CAtlTransactionManager* m_spTransactionManager;

        m_hkeyPredefined = *(uint*)((byte*)key + 4);
        m_spTransactionManager = (ATL.CAtlTransactionManager*)*(uint*)((byte*)key + 8);
        m_hKey = (HKEY__*)*(uint*)key;
        *(int*)key = 0;
        *(int*)((byte*)key + 4) = 0;
        *(int*)((byte*)key + 8) = 0;
        *(int*)b = (int)m_hKey;
        *(uint*)((byte*)b + 4) = m_hkeyPredefined;
        *(int*)((byte*)b + 8) = (int)m_spTransactionManager;
        return b;
    }

    internal static HKEY__* tca(ATL.CRegKey* b)
    {
        HKEY__* m_hKey;

        m_hKey = (HKEY__*)*(uint*)b;
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        return m_hKey;
    }

    internal static void tcb(ATL.CRegKey* b, HKEY__* hKey)
    {
        *(HKEY__**)b = hKey;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
    }

    /// <summary>
    /// Rejects a null module or one whose size field is not 44 with E_INVALIDARG before touching
    /// the lock.
    /// </summary>
    internal static int tcd(ATL._ATL_WIN_MODULE70* pWinModule)
    {
        if (pWinModule == null)
        {
            return -2147024809;
        }
        if (*(int*)pWinModule != 44)
        {
            return -2147024809;
        }
        *(int*)((byte*)pWinModule + 28) = 0;
        return sze((ATL.CComCriticalSection*)((byte*)pWinModule + 4));
    }

    internal static ATL.IAtlStringMgr* tck(ATL.CAtlStringMgr* b)
    {
        return (ATL.IAtlStringMgr*)b;
    }

    internal static void tcl()
    {
    }

    internal static void tco(ATL.CAtlStringMgr* b)
    {
    }

    internal static ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* tcp(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* b)
    {
        tcf();
        return b;
    }

    internal static void tcq()
    {
        tcf();
    }

    /// <summary>
    /// Bounds-checked element access. An index outside 0..count-1 raises
    /// EXCEPTION_ARRAY_BOUNDS_EXCEEDED (0xC000008C).
    /// </summary>
    internal static ushort* tcu(ATL.ahj* b, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)b + 4))
        {
            return (ushort*)*(int*)b + nIndex;
        }
        szb(0xc000008cu, 1u);
        return null;
    }

    /// <summary>
    /// Frees the buffer and resets the count and capacity to zero. It can be called repeatedly.
    /// </summary>
    internal static void tcv(ATL.ahj* b)
    {
        void* data;

        data = (void*)*(int*)b;
        if (data != null)
        {
            free(data);
            *(int*)b = 0;
        }
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
    }

    internal static int tcw(ATL.ahj* b)
    {
        return *(int*)((byte*)b + 4);
    }

    internal static ATL.ahj* tcx(ATL.ahj* b)
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        return b;
    }

    /// <summary>
    /// Adds two unsigned values and returns the overflow HRESULT without writing *ptResult when the
    /// sum would pass 0xFFFFFFFF. Example: 0xFFFFFFF0 + 0x20 fails because 0xFFFFFFFF - 0xFFFFFFF0
    /// = 15 &lt; 32.
    /// </summary>
    internal static int tdf(uint* ptResult, uint tLeft, uint tRight)
    {
        if (0xffffffffu - tLeft < tRight)
        {
            return -2147024362;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    internal static ATL.ahu* tdg(ATL.ahu* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.ahw* tdh(ATL.ahw* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.ahy* tdi(ATL.ahy* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aia* tdj(ATL.aia* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aic* tdk(ATL.aic* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aie* tdl(ATL.aie* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aig* tdm(ATL.aig* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aii* tdn(ATL.aii* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aik* tdo(ATL.aik* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aim* tdp(ATL.aim* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aio* tdq(ATL.aio* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aiq* tdr(ATL.aiq* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.ais* tds(ATL.ais* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aiu* tdt(ATL.aiu* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aiw* tdu(ATL.aiw* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aiy* tdv(ATL.aiy* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aja* tdw(ATL.aja* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.ajc* tdx(ATL.ajc* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aje* tdy(ATL.aje* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.ajg* tdz(ATL.ajg* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.aji* tea(ATL.aji* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.ajk* teb(ATL.ajk* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static ATL.ajm* tec(ATL.ajm* b, sbyte* pszCategoryName)
    {
        return b;
    }

    internal static int ted(uint* ptResult, uint tLeft, uint tRight)
    {
        if (0xffffffffu - tLeft < tRight)
        {
            return -2147024362;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    /// <summary>
    /// The check is only correct for non-negative tRight. A negative tRight always passes it, and
    /// the sum can then go below int.MinValue.
    /// </summary>
    internal static int tee(int* ptResult, int tLeft, int tRight)
    {
        if (int.MaxValue - tLeft < tRight)
        {
            return -2147024362;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    internal static void tef(ATL.ahj* b)
    {
        tcv(b);
    }

    /// <summary>
    /// Rounds n up to the next multiple of nAlign. This only works when nAlign is a power of two.
    /// Example: n = 13, nAlign = 8 gives (8 + 13 - 1) &amp; ~7 = 16.
    /// </summary>
    internal static int teg(int n, uint nAlign)
    {
        return (int)(nAlign + n - 1) & ~((int)nAlign - 1);
    }

    internal static void tem(CTemp* b, int TempMax, int LevMax)
    {
        *(int*)((byte*)b + 156) = TempMax;
        *(int*)((byte*)b + 160) = LevMax;
    }

    internal static void ten(CTemp* b, int* TempMax, int* LevMax)
    {
        *TempMax = *(int*)((byte*)b + 156);
        *LevMax = *(int*)((byte*)b + 160);
    }

    /// <summary>
    /// Copies the dimensions, then the temperature axis and the correction grid. The level axis is
    /// copied only on the first outer pass. With zero temperatures, nothing but the sizes is
    /// copied.
    /// </summary>
    internal static void ter(CTemp* dest, CTemp* src)
    {
        int nLevMax;
        int nTempMax;
        int i;

        nTempMax = *(int*)((byte*)src + 156);
        nLevMax = *(int*)((byte*)src + 160);
        *(int*)((byte*)dest + 156) = nTempMax;
        *(int*)((byte*)dest + 160) = nLevMax;
        i = 0;
        if (0 < nTempMax)
        {
            do
            {
                *teo(dest, i) = ubr(src, i);
                int i2;
                i2 = 0;
                if (0 < nLevMax)
                {
                    do
                    {
                        if (i == 0)
                        {
                            *tep(dest, i2) = ubs(src, i2);
                        }
                        *teq(dest, i, i2) = ubt(src, i, i2);
                        i2++;
                    }
                    while (i2 < nLevMax);
                }

                i++;
            }
            while (i < nTempMax);
        }
    }

    /// <summary>
    /// Resets every temperature/level correction factor to the neutral value 1.0. The axes are left
    /// unchanged.
    /// </summary>
    internal static void tes(CTemp* b)
    {
        int nLevMax;
        int nTempMax;
        int i;
        int i2;
        double value;

        nTempMax = *(int*)((byte*)b + 156);
        nLevMax = *(int*)((byte*)b + 160);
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
                    *teq(b, i, i2) = value;
                    i2++;
                }
                while (i2 < nLevMax);
            }

            i++;
        }
        while (i < nTempMax);
    }

    internal static void tet(CTemp* b)
    {
        ors((dk*)((byte*)b + 92), 0, -1);
        ors((dk*)((byte*)b + 112), 0, -1);
        ors((dk*)((byte*)b + 132), 0, -1);
    }

    internal static void teu(CTemp* b, sbyte* dest)
    {
        tet(b);
    }

    internal static uint tev(CTemp* b)
    {
        return 0;
    }

    internal static double tew(CTemp* b)
    {
        return 0.0;
    }

    internal static void tex(CTemp* b)
    {
        sfu((CReadBase*)b, (sbyte*)((byte*)b + 92));
    }

    internal static void tfe(CVar* b)
    {
        ors((dk*)((byte*)b + 112), 0, -1);
        ors((dk*)((byte*)b + 92), 0, -1);
        ors((dk*)((byte*)b + 132), 0, -1);
    }

    internal static void tff(CVar* b, sbyte* dest)
    {
        tfe(b);
    }

    internal static uint tfg(CVar* b)
    {
        return 0;
    }

    internal static double tfh(CVar* b)
    {
        return 0.0;
    }

    internal static void tfi(CVar* b)
    {
        sfu((CReadBase*)b, (sbyte*)((byte*)b + 92));
    }

    internal static void tfl(CVar* b, int LevMax, int FreqMax)
    {
        *(int*)((byte*)b + 156) = FreqMax;
        *(int*)((byte*)b + 160) = LevMax;
    }

    internal static void tfm(CVar* b, int* LevMax, int* FreqMax)
    {
        *FreqMax = *(int*)((byte*)b + 156);
        *LevMax = *(int*)((byte*)b + 160);
    }

    /// <summary>
    /// Same layout as the temperature copy, but the grid is indexed (level, frequency).
    /// </summary>
    internal static void tfr(CVar* dest, CVar* src)
    {
        int nLevMax;
        int nFreqMax;
        int i;
        int i2;

        nFreqMax = *(int*)((byte*)src + 156);
        nLevMax = *(int*)((byte*)src + 160);
        *(int*)((byte*)dest + 156) = nFreqMax;
        *(int*)((byte*)dest + 160) = nLevMax;
        i = 0;
        if (nFreqMax > 0)
        {
            do
            {
                *tfn(dest, i) = ubu(src, i);
                i2 = 0;
                if (nLevMax > 0)
                {
                    do
                    {
                        if (i == 0)
                        {
                            *tfo(dest, i2) = ubv(src, i2);
                        }
                        *tfp(dest, i2, i) = ubw(src, i2, i);
                        i2++;
                    }
                    while (i2 < nLevMax);
                }

                i++;
            }
            while (i < nFreqMax);
        }
    }

    /// <summary>
    /// Removes one frequency row. It deletes one frequency entry and nLevMax grid entries at the
    /// same offset, since later entries shift down each time. An out-of-range index is ignored and
    /// a negative index is not checked.
    /// </summary>
    internal static void tfs(CVar* b, int nIndex)
    {
        int nLevMax;
        int nOfs;
        int nj;

        if (nIndex < *(int*)((byte*)b + 156))
        {
            DoubleArrayRemoveAt((dk*)((byte*)b + 112), nIndex, 1);
            nLevMax = *(int*)((byte*)b + 160);
            nOfs = nLevMax * nIndex;
            nj = 0;
            if (nLevMax > 0)
            {
                do
                {
                    DoubleArrayRemoveAt((dk*)((byte*)b + 132), nOfs, 1);
                    nj++;
                }
                while (nj < *(int*)((byte*)b + 160));
            }

            *(int*)((byte*)b + 156) = *(int*)((byte*)b + 156) - 1;
        }
    }

    /// <summary>
    /// Sizes the table from the two axis arrays and copies them. Every grid cell starts at the
    /// neutral factor 1.0. Levels are copied only while filling the first frequency row.
    /// </summary>
    internal static void tft(CVar* b, dk* Freq, dk* Lev)
    {
        int nj;
        int ni;
        double* pd;
        double* pd2;

        *(int*)((byte*)b + 156) = *(int*)((byte*)Freq + 8);
        *(int*)((byte*)b + 160) = *(int*)((byte*)Lev + 8);
        ni = 0;
        if (0 < *(int*)((byte*)b + 156))
        {
            do
            {
                if (ni < 0 || ni >= *(int*)((byte*)Freq + 8))
                {
                    AfxThrowInvalidArgException();
                }
                else
                {
                    pd2 = (double*)*(int*)((byte*)Freq + 4) + ni;
                    *tfn(b, ni) = *pd2;
                    nj = 0;
                    if (0 < *(int*)((byte*)b + 160))
                    {
                        do
                        {
                            if (ni == 0)
                            {
                                if (nj < 0 || nj >= *(int*)((byte*)Lev + 8))
                                {
                                    AfxThrowInvalidArgException();
                                    break;
                                }
                                pd = (double*)*(int*)((byte*)Lev + 4) + nj;
                                *tfo(b, nj) = *pd;
                            }

                            *tfp(b, nj, ni) = 1.0;
                            nj++;
                        }
                        while (nj < *(int*)((byte*)b + 160));
                    }

                    ni++;
                }
            }
            while (ni < *(int*)((byte*)b + 156));
        }
    }

    internal static dk* tfu(CVar* b)
    {
        return (dk*)((byte*)b + 92);
    }

    internal static dk* tfv(CVar* b)
    {
        return (dk*)((byte*)b + 112);
    }

    internal static dk* tfw(CVar* b)
    {
        return (dk*)((byte*)b + 132);
    }

    /// <summary>
    /// memmove_s-style copy. A zero source size succeeds even with null pointers. A null pointer
    /// returns EINVAL (22) and a too-small destination returns ERANGE (34), each after the
    /// invalid-parameter handler runs.
    /// </summary>
    internal static int tfx(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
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
        memmove(_Destination, _Source, (uint)_SourceSize);
        return 0;
    }

    /// <summary>
    /// The argument is in seconds and is scaled to milliseconds for Sleep. Values above about
    /// 4294967 seconds overflow the product.
    /// </summary>
    internal static void tfz(uint sec)
    {
        Sleep(sec * 1000);
    }

    /// <summary>
    /// Busy-waits for msec milliseconds on GetTickCount. It holds the calling thread at full CPU
    /// and pumps no messages. A zero msec returns at once.
    /// </summary>
    internal static void tga(uint msec)
    {
        uint nOldTicks;
        uint nNewTicks;
        uint nDelta;

        nOldTicks = GetTickCount();
        // The end tick can wrap past 0xFFFFFFFF. In that case nDelta <= nOldTicks and the else
        // branch handles the wrapped window.
        nDelta = nOldTicks + msec;
        if (msec > 0)
        {
            do
            {
                nNewTicks = GetTickCount();
                if (nDelta > nOldTicks)
                {
                    // This is the non-wrapped case. It stops once the counter passes the end tick,
                    // or if the counter itself wraps below the start.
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

    /// <summary>
    /// Selects the new pen and remembers the previous one's handle so the destructor can restore
    /// it.
    /// </summary>
    internal static CPenSet* tgb(CPenSet* b, CDC* pDC, CPen* newpen)
    {
        void* m_hObject;
        CPen* ptr;

        ptr = oqf(pDC, newpen);
        if (ptr == null)
        {
            m_hObject = null;
        }
        else
        {
            m_hObject = (void*)*(uint*)((byte*)ptr + 4);
        }

        *(int*)((byte*)b + 4) = (int)m_hObject;
        *(int*)b = (int)pDC;
        return b;
    }

    /// <summary>
    /// Reselects the remembered pen. The pen returned by that selection, the one set in the
    /// constructor, is then deleted through tnn.
    /// </summary>
    internal static void tgc(CPenSet* b)
    {
        CPen* ptr;

        ptr = (CPen*)tzf(*(void**)((byte*)b + 4));
        if (ptr != null)
        {
            ptr = oqf(*(CDC**)b, ptr);
            if (ptr != null)
            {
                tnn((CGdiObject*)ptr);
            }
        }
    }

    internal static HFONT__* tge(CFontSet* b)
    {
        return *(HFONT__**)((byte*)b + 76);
    }

    /// <summary>
    /// Starts with zero sums and the valid flag set to 1.
    /// </summary>
    internal static CChecksumCalc* tgg(CChecksumCalc* b)
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 1;
        return b;
    }

    internal static void tgh(CChecksumCalc* b)
    {
    }

    internal static void tgj(CChecksumCalc* b)
    {
        *(int*)((byte*)b + 8) = 0;
    }

    internal static int tgk(CChecksumCalc* b)
    {
        return *(int*)((byte*)b + 8);
    }

    /// <summary>
    /// The reported checksum is three times the stored sum and wraps in 32 bits. Example:
    /// 0x60000000 * 3 wraps to 0x20000000.
    /// </summary>
    internal static uint tgl(CChecksumCalc* b)
    {
        return *(uint*)b * 3;
    }

    internal static double tgm(CChecksumCalc* b)
    {
        return (uint)(*(int*)b) * 3.0;
    }

    /// <summary>
    /// Returns -1.0 once the calculator has been marked invalid, otherwise the tripled sum as a
    /// double, without wrapping.
    /// </summary>
    internal static double tgn(CChecksumCalc* b)
    {
        double result;

        if (*(int*)((byte*)b + 8) != 0)
        {
            result = (uint)(*(int*)b) * 3.0;
        }
        else
        {
            result = -1.0;
        }

        return result;
    }

    /// <summary>
    /// Decodes cnt bytes from text laid out as "HH " triplets, so 3*cnt source characters are read.
    /// A whitespace character starts a new byte. The first digit is weighted 16 and the second 1.
    /// Example: "1A " gives 1*16 + 10 = 26.
    /// </summary>
    internal static void asciihex2byte(sbyte* dest, sbyte* src, int cnt)
    {
        byte ch;
        sbyte* pDest;
        byte b;
        int i;

        b = 16;
        cnt *= 3;
        i = 0;
        if (0 < cnt)
        {
            // Starts one before dest because the first digit of each byte pre-increments pDest and
            // clears the target.
            pDest = dest - 1;
            do
            {
                ch = (byte)(*(sbyte*)(i + (nint)src));
                if (isspace(ch) != 0)
                {
                    b = 16;
                }
                else
                {
                    if (isalpha(ch) != 0)
                    {
                        if (islower(ch) != 0)
                        {
                            ch -= 32;
                        }
                        // After upper-casing, subtracting 55 maps 'A'..'F' to 10..15. Digits use
                        // 48 to map '0'..'9' to 0..9.
                        ch -= 55;
                    }
                    else
                    {
                        ch -= 48;
                    }
                    if (b == 16)
                    {
                        pDest++;
                        *pDest = 0;
                    }
                    *pDest = (sbyte)(ch * b + *pDest);
                    // Once a digit has been consumed, any following non-space digit adds at weight
                    // 1. A third digit without a separating space therefore adds into the same
                    // byte.
                    b = 1;
                }
                i++;
            }
            while (i < cnt);
        }
    }

    internal static CFont* tgo(HFONT__* hFont)
    {
        return (CFont*)tzf(hFont);
    }

    internal static CPen* tgp(HPEN__* hPen)
    {
        return (CPen*)tzf(hPen);
    }

    internal static void tgs(GAMMA_CORR_UNC_DELTA* b)
    {
        tnp((ATL.ce*)((byte*)b + 20));
    }

    internal static void tgv(SWR_VALUE* b)
    {
        tnp((ATL.ce*)((byte*)b + 12));
    }

    internal static void tgy(UNCERTAINTY_VALUE* b)
    {
        tnp((ATL.ce*)((byte*)b + 12));
    }

    internal static void thb(UNCERTAINTY_TEMPERATURE_VALUE* b)
    {
        tnp((ATL.ce*)((byte*)b + 20));
    }

    internal static CRuntimeClass* thc()
    {
        return tok();
    }

    internal static SWR_VALUE* thh(SWR_VALUE* b)
    {
        tno((ATL.ce*)((byte*)b + 12));
        return b;
    }

    internal static UNCERTAINTY_VALUE* thi(UNCERTAINTY_VALUE* b)
    {
        tno((ATL.ce*)((byte*)b + 12));
        return b;
    }

    internal static UNCERTAINTY_TEMPERATURE_VALUE* thj(UNCERTAINTY_TEMPERATURE_VALUE* b)
    {
        tno((ATL.ce*)((byte*)b + 20));
        return b;
    }

    internal static GAMMA_CORR_UNC_DELTA* thk(GAMMA_CORR_UNC_DELTA* b)
    {
        tno((ATL.ce*)((byte*)b + 20));
        return b;
    }

    /// <summary>
    /// Copies the value and flag, then the string member through its own assignment so buffer
    /// ownership is handled by the string type.
    /// </summary>
    internal static SWR_VALUE* thn(SWR_VALUE* b, SWR_VALUE* A_0)
    {
        *(double*)b = *(double*)A_0;
        *((byte*)b + 8) = *((byte*)A_0 + 8);
        tqa((ATL.ce*)((byte*)b + 12), (ATL.ce*)((byte*)A_0 + 12));
        return b;
    }

    internal static UNCERTAINTY_VALUE* tho(UNCERTAINTY_VALUE* b, UNCERTAINTY_VALUE* A_0)
    {
        *(double*)b = *(double*)A_0;
        *((byte*)b + 8) = *((byte*)A_0 + 8);
        tqa((ATL.ce*)((byte*)b + 12), (ATL.ce*)((byte*)A_0 + 12));
        return b;
    }

    internal static UNCERTAINTY_TEMPERATURE_VALUE* thp(UNCERTAINTY_TEMPERATURE_VALUE* b, UNCERTAINTY_TEMPERATURE_VALUE* A_0)
    {
        *(double*)b = *(double*)A_0;
        *(double*)((byte*)b + 8) = *(double*)((byte*)A_0 + 8);
        *((byte*)b + 16) = *((byte*)A_0 + 16);
        tqa((ATL.ce*)((byte*)b + 20), (ATL.ce*)((byte*)A_0 + 20));
        return b;
    }

    internal static GAMMA_CORR_UNC_DELTA* tht(GAMMA_CORR_UNC_DELTA* b, GAMMA_CORR_UNC_DELTA* A_0)
    {
        *(double*)b = *(double*)A_0;
        *(double*)((byte*)b + 8) = *(double*)((byte*)A_0 + 8);
        *((byte*)b + 16) = *((byte*)A_0 + 16);
        tqa((ATL.ce*)((byte*)b + 20), (ATL.ce*)((byte*)A_0 + 20));
        return b;
    }

    internal static GAMMA_CORR_UNC_DELTA* ubx(GAMMA_CORR_UNC_DELTA* b, GAMMA_CORR_UNC_DELTA* A_0)
    {
        *(double*)b = *(double*)A_0;
        *(double*)((byte*)b + 8) = *(double*)((byte*)A_0 + 8);
        *((byte*)b + 16) = *((byte*)A_0 + 16);
        tqa((ATL.ce*)((byte*)b + 20), (ATL.ce*)((byte*)A_0 + 20));
        return b;
    }

    internal static GAMMA_CORR_UNC_DELTA* thk(GAMMA_CORR_UNC_DELTA* b, GAMMA_CORR_UNC_DELTA* A_0)
    {
        *(double*)b = *(double*)A_0;
        *(double*)((byte*)b + 8) = *(double*)((byte*)A_0 + 8);
        *((byte*)b + 16) = *((byte*)A_0 + 16);
        tno((ATL.ce*)((byte*)b + 20), (ATL.ce*)((byte*)A_0 + 20));
        return b;
    }

    [SpecialName]
    internal static UNCERTAINTY_VALUE* thi(UNCERTAINTY_VALUE* b, UNCERTAINTY_VALUE* A_0)
    {
        *(double*)b = *(double*)A_0;
        *((byte*)b + 8) = *((byte*)A_0 + 8);
        tno((ATL.ce*)((byte*)b + 12), (ATL.ce*)((byte*)A_0 + 12));
        return b;
    }

    internal static CRuntimeClass* tik()
    {
        return tok();
    }

    internal static iUSED_DEVICE* tip(iUSED_DEVICE* b)
    {
        tno((ATL.ce*)((byte*)b + 8));
        return b;
    }

    internal static void tiq(iUSED_DEVICE* b)
    {
        tnp((ATL.ce*)((byte*)b + 8));
    }

    /// <summary>
    /// Releases the eight string members and zeroes the six numeric fields at offsets 124..144.
    /// </summary>
    internal static void tiy(CXpDate* b)
    {
        tqd((ATL.cd*)((byte*)b + 92));
        tqd((ATL.cd*)((byte*)b + 96));
        tqd((ATL.cd*)((byte*)b + 100));
        tqd((ATL.cd*)((byte*)b + 104));
        tqd((ATL.cd*)((byte*)b + 108));
        tqd((ATL.cd*)((byte*)b + 112));
        tqd((ATL.cd*)((byte*)b + 116));
        tqd((ATL.cd*)((byte*)b + 120));
        *(int*)((byte*)b + 124) = 0;
        *(int*)((byte*)b + 128) = 0;
        *(int*)((byte*)b + 132) = 0;
        *(int*)((byte*)b + 140) = 0;
        *(int*)((byte*)b + 136) = 0;
        *(int*)((byte*)b + 144) = 0;
    }

    internal static void tiz(CXpDate* b, sbyte* dest)
    {
        tiy(b);
    }

    internal static uint tja(CXpDate* b)
    {
        return 0;
    }

    internal static double tjb(CXpDate* b)
    {
        return 0.0;
    }
}
