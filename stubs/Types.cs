// Stand-in declarations of the Win32, MFC, ATL and C++ standard library types the files name.
// Layouts are the 32-bit ones the files reach by offset; a pointer member is an int field with a
// pointer property of the name the files use.

using System.Runtime.InteropServices;

internal struct AFX_CLASSINIT { }
internal struct AFX_EXCEPTION_LINK { }
internal struct AFX_MODULE_STATE { }
[StructLayout(LayoutKind.Explicit, Size = 48)]
internal struct CArchive
{
    // +20 file name CString, +24 mode (bit 0 = loading), +36 the CFile.
    [FieldOffset(24)] internal int m_nMode;
}
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CBitmap
{
    [FieldOffset(4)] internal int hObject;
    internal void* m_hObject => (void*) hObject;
}
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CBrush
{
    [FieldOffset(4)] internal int hObject;
    internal void* m_hObject => (void*) hObject;
}
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CGdiObject
{
    [FieldOffset(4)] internal int hObject;
    internal void* m_hObject => (void*) hObject;
}
internal struct CButton { }
internal struct CByteArray { }
internal struct CComboBox { }
[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct CDC
{
    [FieldOffset(4)] internal int hDC;
    [FieldOffset(8)] internal int hAttribDC;
    [FieldOffset(12)] internal int m_bPrinting;
    internal HDC__* m_hDC => (HDC__*) hDC;
    internal HDC__* m_hAttribDC => (HDC__*) hAttribDC;
}
internal struct CDataExchange { }
internal struct CDialog { }
internal struct CDocument { internal struct CDocumentAdapter { } }
internal struct CDumpContext { }
internal struct CEdit { }
internal struct CEvent { }
internal struct CException { }
internal struct CFile { }
internal struct CFileStatus { }
internal struct CFont { }
internal struct CFrameWnd { }
internal struct CListBox { }
internal struct CMDIChildWnd { }
internal struct CMDIFrameWnd { }
internal struct CMenu { }
internal struct CMetaFileDC { }
internal struct CObject { }
internal struct CPen { }
/// <summary>
/// Only x and y are here; none of the operators and members of MFC's CPoint exist, and CRect and
/// CSize below are bare fields in the same way.
/// </summary>
internal struct CPoint { internal int x, y; }
internal struct CPrintInfo { }
internal struct CPropertyPage { }
internal struct CPropertySheet { }
internal struct CRect { internal int left, top, right, bottom; }
internal struct CScrollBar { }
internal struct CSize { internal int cx, cy; }
internal struct CStringArray { }
internal struct CSyncObject { }
internal struct CTabCtrl { }
internal struct CUIntArray { }
internal struct CWinApp { }
internal struct CWinThread { }
[StructLayout(LayoutKind.Explicit, Size = 64)]
internal unsafe struct CWnd
{
    [FieldOffset(32)] internal int hWnd;
    internal HWND__* m_hWnd => (HWND__*) hWnd;
}
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct CArray<TYPE, ARG_TYPE> where TYPE : unmanaged
{
    private int vfptr;
    internal int pData;
    internal int count;
    internal int max;
    internal int growBy;
    internal TYPE* data => (TYPE*) pData;
}
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct qp { }
internal struct HBITMAP__ { }
internal struct HBRUSH__ { }
internal struct HDC__ { }
internal struct HDROP__ { }
internal struct HENHMETAFILE__ { }
internal struct HFONT__ { }
internal struct HINSTANCE__ { }
internal struct HKEY__ { }
internal struct HMENU__ { }
internal struct HPEN__ { }
internal struct HWND__ { }
internal struct _DOCINFOA { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _devicemodeA { }
internal struct tagCREATESTRUCTA { }
internal struct tagLOGFONTA { }
internal struct tagMSG { }
internal struct tagPOINT { internal int x, y; }
internal struct tagRECT { internal int left, top, right, bottom; }
internal struct tagVARIANT { }
internal struct tagWINDOWPLACEMENT { }
internal struct complex { }
internal struct _Complex_base { }
internal enum AFX_HELP_TYPE { }

namespace ATL
{
    internal struct CStringT { }
    internal struct CSimpleStringT { }
    internal struct CTime { }
    internal struct CTempBuffer<T> where T : unmanaged { }
    internal struct CSimpleArray<T> where T : unmanaged { }
    internal struct ahu { }
    internal struct ahw { }
    internal struct ahy { }
    internal struct aia { }
    internal struct aic { }
    internal struct aie { }
    internal struct aig { }
    internal struct aii { }
    internal struct aik { }
    internal struct aim { }
    internal struct aio { }
    internal struct aiq { }
    internal struct ais { }
    internal struct aiu { }
    internal struct aiw { }
    internal struct aiy { }
    internal struct aja { }
    internal struct ajc { }
    internal struct aje { }
    internal struct ajg { }
    internal struct aji { }
    internal struct ajk { }
    internal struct ajm { }
    internal struct CComBSTR { }
    internal struct CComVariant { }
    internal struct CComCriticalSection { }
    internal struct CWin32Heap { }
    internal struct CAtlBaseModule { }
    internal struct CAtlStringMgr { }
    internal struct CAtlReleaseManagedClassFactories { }
    internal struct CNilStringData { }
    internal struct CFileTimeSpan { }
    internal struct CHandle { }
    internal struct CRegKey { }
    internal struct CAtlTransactionManager { }
    internal struct IAtlStringMgr { }
    internal struct _ATL_WIN_MODULE70 { }
    namespace ATLImplementationDetails
    {
        internal struct CAtlStringMgrStaticInitializer { }
    }
}

namespace std
{
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    internal unsafe struct basic_string
    {
        [FieldOffset(0)] internal _String_val._Bxty _Bx;
        [FieldOffset(16)] internal uint _Mysize;
        [FieldOffset(20)] internal uint _Myres;
    }
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    internal unsafe struct _String_val
    {
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        internal struct _Bxty
        {
            [FieldOffset(0)] internal int ptr;
            internal sbyte* _Ptr { get => (sbyte*) ptr; set => ptr = (int) value; }
        }
        [FieldOffset(0)] internal _Bxty _Bx;
        [FieldOffset(16)] internal uint _Mysize;
        [FieldOffset(20)] internal uint _Myres;
    }
    internal struct gz { }
    internal struct hd { }
    internal struct allocator { }
    internal struct basic_ostringstream { }
    [StructLayout(LayoutKind.Explicit, Size = 76)]
    internal struct basic_stringbuf
    {
        // basic_stringbuf: the streambuf's pointers (+4 .. +48), then _Seekhigh +56 and _Mystate +60.
        [FieldOffset(60)] internal int _Mystate;
    }
    internal struct fpos { }
    internal struct gs { internal struct sentry { internal int stream; internal bool _Ok; } }
    internal struct basic_streambuf { }
    internal struct basic_ios { }
    internal struct ml { }
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct _Array_iterator
    {
        // Iterator over 24-byte strings: the element pointer as int at +0 (8 bytes, so the files'
        // 8-byte reads of it see zeros above).
        [FieldOffset(0)] internal int ptr;
    }
    internal struct less { }
    internal struct array { }
    internal struct _Array_const_iterator { }
    internal struct random_access_iterator_tag { }
    /// <summary>
    /// Declared empty, unlike std::complex&lt;double&gt; with its two doubles, so the parts can be
    /// reached only by offset.
    /// </summary>
    internal struct complex { }
    internal struct exception_ptr { }
    internal struct _Container_base0 { }
    internal unsafe struct _Container_base12
    {
        internal int proxy;
        internal _Container_proxy* _Myproxy { get => (_Container_proxy*) proxy; set => proxy = (int) value; }
    }
    internal unsafe struct _Iterator_base12
    {
        internal int proxy;
        internal _Container_proxy* _Myproxy { get => (_Container_proxy*) proxy; set => proxy = (int) value; }
    }
    internal struct _Container_proxy { }
}
