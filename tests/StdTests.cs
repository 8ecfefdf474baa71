// Tests of J16 (COM and ATL helpers) and J18 (waiting), and of the kernel32/oleaut32 error paths beneath them.
using System;
using System.Diagnostics;
using Xunit;

public unsafe class StdTests
{
    /// <summary>
    /// Returns n bytes from Module1.malloc as a byte pointer; the tests build native structs in
    /// these blocks by writing at fixed offsets.
    /// </summary>
    static byte* M(uint n) => (byte*) Module1.malloc(n);

    static int Bstr(string s)
    {
        // Each char's low byte is copied into a scratch buffer. The BSTR is then built by byte
        // length, so s.Length counts bytes, and an embedded NUL is kept. The result is returned as
        // an int, so the pointer must fit in 32 bits.
        byte* t = M((uint) s.Length);
        for (int i = 0; i < s.Length; i++)
            t[i] = (byte) s[i];
        return (int) Module1.SysAllocStringByteLen((sbyte*) t, (uint) s.Length);
    }

    [Fact]
    public void J16_ComAndAtlHelpers()
    {
        // CComBSTR copy keeps the byte length and embedded NULs.
        byte* b1 = M(4), b2 = M(4);
        *(int*) b1 = Bstr("a\0b");
        // The copy constructor must allocate a new BSTR. The pointers differ, yet the byte length
        // stays 3 and the byte after the embedded NUL is still 'b'.
        Module1.ComBSTRCopyConstruct((ATL.CComBSTR*) b2, (ATL.CComBSTR*) b1);
        Assert.NotEqual(*(int*) b1, *(int*) b2);
        Assert.Equal(3u, Module1.SysStringByteLen((char*) *(int*) b2));
        Assert.Equal((byte) 'b', *(byte*) (*(int*) b2 + 2));
        // LogicalNot is false for a CComBSTR that holds a string, and true for the fresh slot
        // passed next.
        Assert.False(Module1.ComBSTRLogicalNot((ATL.CComBSTR*) b2));
        Assert.True(Module1.ComBSTRLogicalNot((ATL.CComBSTR*) M(4)));

        // CComVariant copy: a BSTR is duplicated, then a double replaces it.
        byte* v1 = M(16), v2 = M(16);
        *(short*) v1 = 8;
        *(int*) (v1 + 8) = *(int*) b1;
        // Tag 8 (VT_BSTR) sits at offset 0 and the string pointer at offset 8, as in a VARIANT.
        // The copy keeps the tag but duplicates the string instead of sharing b1's pointer.
        Module1.ComVariantCopyConstruct((ATL.CComVariant*) v2, (ATL.CComVariant*) v1);
        Assert.Equal(8, *(short*) v2);
        Assert.NotEqual(*(int*) b1, *(int*) (v2 + 8));
        *(short*) v1 = 5;
        *(double*) (v1 + 8) = 2.5;
        // With tag 5 (VT_R8) the source holds a double, which replaces the BSTR v2 held before.
        Module1.ComVariantInternalCopy((ATL.CComVariant*) v2, (tagVARIANT*) v1);
        Assert.Equal(2.5, *(double*) (v2 + 8));

        // CRegKey move, detach, attach.
        byte* k1 = M(12), k2 = M(12);
        *(int*) k1 = 0x50;
        *(int*) (k1 + 4) = 0x100;
        // The copy moves the key: the source handle at offset 0 becomes 0, and the value at offset
        // 4 goes with the handle.
        Module1.RegKeyCopyConstruct((ATL.CRegKey*) k2, (ATL.CRegKey*) k1);
        Assert.Equal(0, *(int*) k1);
        Assert.Equal(0x100, *(int*) (k2 + 4));
        // Detach returns the handle that was moved in, 0x50. Attach then stores 0x60 in the same
        // slot.
        Assert.Equal(0x50L, (long) Module1.RegKeyDetach((ATL.CRegKey*) k2));
        Module1.RegKeyAttach((ATL.CRegKey*) k2, (HKEY__*) 0x60);
        Assert.Equal(0x60, *(int*) k2);

        // CHandle attach, move, detach.
        byte* h1 = M(4), h2 = M(4);
        Module1.HandleAttach((ATL.CHandle*) h1, (void*) 0x44);
        // CHandle copy also moves ownership and zeroes the source. Detach hands the handle back
        // and clears its own slot too.
        Module1.HandleCopyConstruct((ATL.CHandle*) h2, (ATL.CHandle*) h1);
        Assert.Equal(0, *(int*) h1);
        Assert.Equal(0x44, (int) Module1.HandleDetach((ATL.CHandle*) h2));
        Assert.Equal(0, *(int*) h2);

        // Critical section of the window module: wrong size is E_INVALIDARG.
        byte* wm = M(44);
        *(int*) wm = 44;
        // The first int is read as the struct size. With 44 the critical section at offset 4 is
        // set up and can be terminated. With 40, init returns 0x80070057.
        Assert.Equal(0, Module1.AtlWinModuleInit((ATL._ATL_WIN_MODULE70*) wm));
        Assert.Equal(0, Module1.ComCriticalSectionTerm((ATL.CComCriticalSection*) (wm + 4)));
        *(int*) wm = 40;
        Assert.Equal(unchecked((int) 0x80070057), Module1.AtlWinModuleInit((ATL._ATL_WIN_MODULE70*) wm));

        // CWin32Heap.
        var heap = (ATL.CWin32Heap*) M(12);
        void* p = Module1.Win32HeapAllocate(heap, 10);
        Assert.Equal(10u, Module1.Win32HeapGetSize(heap, p));
        Module1.Win32HeapFree(heap, p);
        // After Free, GetSize on the same pointer returns the all-ones failure value instead of
        // 10.
        Assert.Equal(0xFFFFFFFFu, Module1.Win32HeapGetSize(heap, p));

        // The CSimpleArray<ushort> array: element access, size, clear.
        var a = (ATL.CSimpleArray<ushort>*) M(12);
        // After Construct the test writes the data pointer at offset 0 and the count 2 at offset 4
        // by hand. Item 1 then reads the 9 stored at data[1], and RemoveAll brings the count back
        // to 0.
        Module1.SimpleArrayConstruct(a);
        ushort* data = (ushort*) M(4);
        data[1] = 9;
        *(int*) a = (int) data;
        *(int*) ((byte*) a + 4) = 2;
        Assert.Equal(2, Module1.SimpleArrayGetSize(a));
        Assert.Equal(9, *Module1.SimpleArrayItem(a, 1));
        Module1.SimpleArrayRemoveAll(a);
        Assert.Equal(0, Module1.SimpleArrayGetSize(a));

        // The string manager is made once.
        Module1.InitAtlStringMgr();
        // The instance is read once after InitAtlStringMgr. A second static initializer leaves it
        // unchanged, and Clone returns the same manager.
        nint mgr = (nint) Module1.AtlStringMgrGetInstance();
        Module1.AtlStringMgrStaticInitializerConstruct((ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer*) M(4));
        Assert.Equal(mgr, (nint) Module1.AtlStringMgrGetInstance());
        Assert.Equal(mgr, (nint) Module1.AtlStringMgrClone((ATL.CAtlStringMgr*) mgr));
    }

    [Fact]
    public void VariantCopyFailureStoresVtError()
    {
        byte* v1 = M(16), v2 = M(16);
        *(short*) v1 = 99;
        // Tag 99 is not a type the copy accepts, so the copy throws. Even so, v2 ends up as
        // VT_ERROR (10) with 0x80020008 in its value slot.
        Assert.ThrowsAny<Exception>(() => Module1.ComVariantCopyConstruct((ATL.CComVariant*) v2, (ATL.CComVariant*) v1));
        Assert.Equal(10, *(short*) v2);
        Assert.Equal(unchecked((int) 0x80020008), *(int*) (v2 + 8));
    }

    [Fact]
    public void ArrayOutOfRangeRaisesBoundsException()
    {
        var a = (ATL.CSimpleArray<ushort>*) M(12);
        // Indexing an array that was never constructed raises SehException. The test pins its code
        // and a flags value of 1.
        var e = Assert.Throws<SehException>(() => Module1.SimpleArrayItem(a, 0));
        Assert.Equal(0xC000008Cu, e.Code);
        Assert.Equal(1u, e.Flags);
    }

    [Fact]
    public void J18_Waiting()
    {
        var w = Stopwatch.StartNew();
        Module1.BusyWaitMilliseconds(0);
        // The stopwatch is not restarted between the two busy waits, so the second check covers 0
        // + 40 ms. The 30 ms lower bound leaves room for timer granularity.
        Assert.True(w.ElapsedMilliseconds < 20);
        Module1.BusyWaitMilliseconds(40);
        Assert.True(w.ElapsedMilliseconds >= 30);
        w.Restart();
        // Restart isolates the one-second sleep; 990 ms allows for clock resolution.
        Module1.SleepSeconds(1);
        Assert.True(w.ElapsedMilliseconds >= 990);
    }
}
