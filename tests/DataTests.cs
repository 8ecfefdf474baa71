/*
 * Runs xUnit tests against the native-style routines exposed through Module1: growable double
 * arrays, coefficient data, binary archives, correction tables, checked arithmetic and memory
 * helpers, and stack-or-heap temporary buffers. The helpers Doubles and Values move managed double
 * arrays into and out of CArray structs, and most tests build inputs and read results through
 * them. OpenArchive and CloseArchive pair a CFile with a CArchive. The archive test writes a
 * temporary file, closes it, then reopens the file for loading and reads the values back in the
 * order they were written. Parallel runs are turned off for the assembly, so tests that touch
 * static state such as errno and Module1.exitFunctions run one at a time.
 */
using System;
using System.IO;
using Xunit;
using static Native;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests work through raw pointers to native structs, so the class is unsafe, and no test frees
/// what it allocates.
/// </summary>
public unsafe class DataTests
{
    /// <summary>
    /// Sets the size first so that each index below the count is valid for DoubleArrayElementAt.
    /// For example, Doubles(1, 2) yields a two-element array holding 1 then 2.
    /// </summary>
    internal static CArray<double, double>* Doubles(params double[] values)
    {
        CArray<double, double>* a = New<CArray<double, double>>(20);
        Module1.DoubleArraySetSize(a, values.Length, -1);
        for (int i = 0; i < values.Length; i++)
            *Module1.DoubleArrayElementAt(a, i) = values[i];
        return a;
    }

    /// <summary>
    /// Sizes the managed copy from DoubleArrayGetSize and reads through the bounds-checked
    /// DoubleArrayGetAt, so an empty array gives an empty result.
    /// </summary>
    internal static double[] Values(CArray<double, double>* a)
    {
        double[] values = new double[Module1.DoubleArrayGetSize(a)];
        for (int i = 0; i < values.Length; i++)
            values[i] = *Module1.DoubleArrayGetAt(a, i);
        return values;
    }

    [Fact]
    public void J01_DoubleArrays()
    {
        CArray<double, double>* a = Doubles(1, 2, 3, 4);
        CArray<double, double>* b = New<CArray<double, double>>(20);
        Assert.Equal(1, Module1.DoubleArrayIsEmpty(b));
        Module1.DoubleArrayCopy(b, a);
        // Removes two elements from index 1 of {1, 2, 3, 4}, which leaves {1, 4}.
        Module1.DoubleArrayRemoveAt(b, 1, 2);
        Assert.Equal(new double[] { 1, 4 }, Values(b));
        Assert.Equal(3.0, *Module1.DoubleArrayElementAtConst(a, 2));
        double* copy = stackalloc double[4];
        Module1.CopyDoubles(copy, a->data, 4);
        Assert.Equal(4.0, copy[3]);
        // The upper bound is the size minus one: 3 for four elements, and -1 once RemoveAll has
        // emptied the array.
        Assert.Equal(3, Module1.DoubleArrayGetUpperBound(a));
        Module1.DoubleArrayRemoveAll(b);
        Assert.Equal((0, -1), (Module1.DoubleArrayGetSize(b), Module1.DoubleArrayGetUpperBound(b)));
    }

    [Fact]
    public void DoubleArrayIndexOutsideTheCountThrows()
    {
        CArray<double, double>* a = Doubles(1, 2);
        // Index 2 equals the count of 2, and index -1 is negative, so both accesses are refused.
        Assert.Throws<InvalidArgException>(() => { Module1.DoubleArrayElementAt(a, 2); });
        Assert.Throws<InvalidArgException>(() => { Module1.DoubleArrayGetAt(a, -1); });
        // Removing two elements from index 1 would need index 2, so the whole call is refused and
        // the array keeps both values.
        Assert.Throws<InvalidArgException>(() => Module1.DoubleArrayRemoveAt(a, 1, 2));
        Assert.Equal(new double[] { 1, 2 }, Values(a));
    }

    [Fact]
    public void J02_CoefficientData()
    {
        CCoeffData* source = New<CCoeffData>(120);
        CCoeffData* target = New<CCoeffData>(120);
        Module1.DoubleArrayCopy(&source->time_offset, Doubles(0.5, 1.5));
        Module1.DoubleArrayCopy(&source->impedance, Doubles(50));
        source->last_waveform_repeat_count = 2;
        // With a repeat count of 2, assignment copies both the time offsets and the impedance
        // array.
        Module1.CoeffDataAssign(target, source);
        Assert.Equal(new double[] { 0.5, 1.5 }, Values(&target->time_offset));
        Assert.Equal(new double[] { 50 }, Values(&target->impedance));

        source->last_waveform_repeat_count = 3;
        // With the repeat count raised to 3, the same assignment leaves the target's impedance
        // array empty.
        Module1.CoeffDataAssign(target, source);
        Assert.Empty(Values(&target->impedance));
        Module1.CoeffDataClear(source);
        Assert.Empty(Values(&source->time_offset));
        // Clearing empties the arrays and resets the repeat count to -1.
        Assert.Equal(-1, source->last_waveform_repeat_count);
        Assert.True(Module1.CoeffDataGetBaseClass() == Module1.ObjectGetThisClass());
    }

    internal static CArchive* OpenArchive(string path, bool load)
    {
        // The archive is constructed in place. A loading archive opens the file with false, and a
        // storing one opens it with true.
        CArchive* ar = New<CArchive>(48);
        return Module1.ArchiveConstruct(ar, Module1.FileOpen(path, !load), load ? 1u : 0u);
    }

    internal static void CloseArchive(CArchive* ar)
    {
        // Reads the file pointer stored at byte offset 36 as a 32-bit int before the archive is
        // closed, so the same CFile can be closed afterwards.
        CFile* file = (CFile*) *(int*) ((byte*) ar + 36);
        Module1.ArchiveClose(ar);
        Module1.FileClose(file);
    }

    [Fact]
    public void J03_ArchiveFiles()
    {
        string path = Path.GetTempFileName();
        CArchive* ar = OpenArchive(path, false);
        Assert.Equal(1, Module1.ArchiveIsStoring(ar));
        Module1.DoubleArraySerialize(Doubles(1.25, -2, 3e10), ar);
        Module1.ArchiveWriteInt(ar, -7);
        ATL.CStringT* text = New<ATL.CStringT>(4);
        Module1.CStringSet(text, "abc");
        Module1.ArchiveWriteString(ar, text);
        CObject* ob = Module1.EpromDataCreateObject();
        // Writes the same object twice, so the second write refers back to the first.
        Module1.ArchiveWriteObjectPointer(Module1.ArchiveWriteObjectPointer(ar, ob), ob);
        Assert.True(Module1.ArchiveGetFile(ar) == (CFile*) *(int*) ((byte*) ar + 36));
        CloseArchive(ar);
        // A new archive at the same address has written nothing yet, and a storing one cannot read.
        string second = Path.GetTempFileName();
        // Reuses the closed archive's memory for a new storing archive on a second file.
        Module1.ArchiveConstruct(ar, Module1.FileOpen(second, true), 0);
        Module1.ArchiveWriteObjectPointer(ar, ob);
        // Reading from a storing archive fails with cause 4.
        Assert.Equal(4, Assert.Throws<ArchiveException>(() => Module1.ArchiveEnsureRead(ar, New<byte>(4), 1)).m_cause);
        CloseArchive(ar);
        Assert.Equal(new byte[] { 0xFF, 0xFF }, File.ReadAllBytes(second)[..2]);
        File.Delete(second);

        ar = OpenArchive(path, true);
        Assert.Equal(1, Module1.ArchiveIsLoading(ar));
        // Copy-constructs a second archive from the loading one. The string at its byte offset 20
        // is empty.
        CArchive* copy = Module1.ArchiveCopyConstruct(New<CArchive>(48), ar);
        Assert.Equal("", Module1.CStringGet((ATL.CStringT*) ((byte*) copy + 20)));
        CArray<double, double>* loaded = New<CArray<double, double>>(20);
        Module1.DoubleArraySerialize(loaded, ar);
        Assert.Equal(new double[] { 1.25, -2, 3e10 }, Values(loaded));
        int i;
        Module1.ArchiveReadInt(ar, &i);
        Assert.Equal(-7, i);
        byte* bytes = stackalloc byte[22];
        // The 22 bytes are a length byte of 3, "abc", two 0xFF bytes, four bytes the test leaves
        // unchecked, the ten-byte class name and the two-byte back reference.
        Module1.ArchiveEnsureRead(ar, bytes, 22);
        Assert.Equal(new byte[] { 3, (byte) 'a', (byte) 'b', (byte) 'c', 0xFF, 0xFF }, new ReadOnlySpan<byte>(bytes, 6).ToArray());
        // The class name, then the second write of the same object as its index 2.
        Assert.Equal("CEpromData\u0002\0", new string((sbyte*) bytes, 10, 12));
        // Every written byte has now been consumed, so a one-byte read fails with cause 3.
        ArchiveException end = Assert.Throws<ArchiveException>(() => Module1.ArchiveEnsureRead(ar, bytes, 1));
        Assert.Equal(3, end.m_cause);
        CloseArchive(ar);
        File.Delete(path);
    }

    [Fact]
    public void ArchiveShortReadOfTheElementsThrowsEndOfFile()
    {
        string path = Path.GetTempFileName();
        CArchive* ar = OpenArchive(path, false);
        Module1.DoubleArraySerialize(Doubles(1, 2, 3), ar);
        CloseArchive(ar);
        // Cutting the last four bytes leaves the third double incomplete, so loading the array
        // fails partway with cause 3.
        File.WriteAllBytes(path, File.ReadAllBytes(path)[..^4]);
        ar = OpenArchive(path, true);
        ArchiveException e = Assert.Throws<ArchiveException>(() => Module1.DoubleArraySerialize(New<CArray<double, double>>(20), ar));
        Assert.Equal(3, e.m_cause);
        // A null buffer with a count of 1 is refused before any read.
        Assert.Throws<InvalidArgException>(() => Module1.SerializeDoubles(ar, null, 1));
        CloseArchive(ar);
        File.Delete(path);
    }

    [Fact]
    public void J07_CorrectionTables()
    {
        CTemp* temp = New<CTemp>(168);
        // Two temperatures by three levels give a table of size (2, 3).
        Module1.InitCorrectionTable(null, temp, Doubles(20, 30), Doubles(-10, 0, 10));
        int tempMax, levMax;
        Module1.TempGetSize(temp, &tempMax, &levMax);
        Assert.Equal((2, 3), (tempMax, levMax));
        *Module1.TempFactorAt(temp, 1, 2) = 0.9;
        CTemp* copy = New<CTemp>(168);
        Module1.TempCopy(copy, temp);
        Assert.Equal(30.0, Module1.TempGetTemperature(copy, 1));
        Assert.Equal(10.0, Module1.TempGetLevel(copy, 2));
        Assert.Equal(0.9, Module1.TempGetFactor(copy, 1, 2));
        // Resetting sets every factor back to 1.0, which overwrites the 0.9 written at (1, 2).
        Module1.TempResetFactors(copy);
        Assert.Equal(1.0, Module1.TempGetFactor(copy, 1, 2));
        Module1.teu(copy, null);
        // After teu, the double array at byte offset 132 of the copy is empty.
        Assert.Equal(0, Module1.DoubleArrayGetSize((CArray<double, double>*) ((byte*) copy + 132)));

        CVar* var = New<CVar>(168);
        // Three frequencies by two levels give six factors, each starting at 1.
        Module1.VarInitCorrectionTable(var, Doubles(1e6, 2e6, 3e6), Doubles(-20, 0));
        *Module1.VarFactorAt(var, 1, 2) = 1.1;
        CVar* varCopy = New<CVar>(168);
        Module1.VarCopy(varCopy, var);
        // Removing frequency 0 drops its cells and leaves four. The 1.1 written at (1, 2) is still
        // the last cell.
        Module1.VarRemoveFrequency(varCopy, 0);
        int freqMax;
        // VarGetSize reports the level count first, then the frequency count.
        Module1.VarGetSize(varCopy, &levMax, &freqMax);
        Assert.Equal((2, 2), (levMax, freqMax));
        Assert.Equal(new double[] { 2e6, 3e6 }, Values(Module1.VarGetFrequencyArray(varCopy)));
        Assert.Equal(new double[] { -20, 0 }, Values(Module1.VarGetLevelArray(varCopy)));
        Assert.Equal(new double[] { 1, 1, 1, 1.1 }, Values(Module1.VarGetFactorArray(varCopy)));
        Module1.tff(varCopy, null);
        Assert.Empty(Values(Module1.VarGetFactorArray(varCopy)));
    }

    [Fact]
    public void CorrectionTableOf2000CellsIsRefused()
    {
        CTemp* temp = New<CTemp>(168);
        // Gives the table a known 7 by 7 size, so a refused call can be seen to leave that size
        // unchanged.
        Module1.TempSetSize(temp, 7, 7);
        // 40 temperatures by 50 levels is 2000 cells, which is refused, so the table stays 7 by 7.
        Module1.InitCorrectionTable(null, temp, Doubles(new double[40]), Doubles(new double[50]));
        int tempMax, levMax;
        Module1.TempGetSize(temp, &tempMax, &levMax);
        Assert.Equal((7, 7), (tempMax, levMax));
        // 40 by 49 is 1960 cells, which is accepted, and the factor array at offset 132 then holds
        // 1960 values.
        Module1.InitCorrectionTable(null, temp, Doubles(new double[40]), Doubles(new double[49]));
        Assert.Equal(1960, Module1.DoubleArrayGetSize((CArray<double, double>*) ((byte*) temp + 132)));
    }

    [Fact]
    public void RemovingAFrequencyRowPastTheEndIsIgnored()
    {
        CVar* var = New<CVar>(168);
        Module1.VarInitCorrectionTable(var, Doubles(1, 2), Doubles(5));
        // Index 2 is past the last of two frequencies, so nothing changes.
        Module1.VarRemoveFrequency(var, 2);
        Assert.Equal(new double[] { 1, 2 }, Values(Module1.VarGetFrequencyArray(var)));
        Module1.VarRemoveFrequency(var, 1);
        Assert.Equal(new double[] { 1 }, Values(Module1.VarGetFrequencyArray(var)));
        // One frequency by one level leaves a single factor.
        Assert.Single(Values(Module1.VarGetFactorArray(var)));
    }

    [Fact]
    public void J13_CheckedArithmeticAndMemory()
    {
        // Any code other than 12 or 22 is returned unchanged, as 80 is here. 12 raises
        // MemoryException and 22 raises InvalidArgException.
        Assert.Equal(80, Module1.AfxCrtErrorCheck(80));
        Assert.Throws<MemoryException>(() => Module1.AfxCrtErrorCheck(12));
        Assert.Throws<InvalidArgException>(() => Module1.AfxCrtErrorCheck(22));
        byte* a = stackalloc byte[8];
        byte* b = stackalloc byte[8];
        b[0] = 9;
        Assert.Equal(0, Module1.SafeMemmove(a, 8, b, 8));
        Assert.Equal(22, Module1.SafeMemmove3(null, 8, b, 8));
        // A destination of 4 bytes cannot take 8, so the call returns 34 and also stores 34 in
        // errno.
        Assert.Equal(34, Module1.SafeMemmove(a, 4, b, 8));
        Assert.Equal(34, *Module1._errno());
        Module1.CopyMemoryChecked(a, 8, b, 8);
        Assert.Throws<InvalidArgException>(() => Module1.CheckedMemmove(a, 4, b, 8));
        // 534 is 0x216, which OR'd with 0x80070000 gives 0x80070216.
        Assert.Equal(unchecked((int) 0x80070216), Module1.HRESULT_FROM_WIN32(534));
        uint r;
        // 70000 times 2 is 140000 and fits, so the call returns 0. 70000 squared is 4.9e9, which
        // exceeds the uint maximum of 4294967295, so that call reports overflow.
        Assert.Equal(0, Module1.MultiplyChecked(&r, 70000, 2));
        Assert.Equal(140000u, r);
        Assert.NotEqual(0, Module1.AtlMultiply(&r, 70000, 70000));
        // 0x80000000 times 2 is 2^32, one past the uint range, so MultiplyOrThrow throws.
        Assert.Throws<OleException>(() => Module1.MultiplyOrThrow(0x80000000, 2));
        // 0xFFFFFFF0 plus 0x20 is 0x100000010, which carries past 32 bits.
        Assert.NotEqual(0, Module1.AtlAdd(&r, 0xFFFFFFF0, 0x20));
        Assert.Equal(0, Module1.AtlAdd2(&r, 1, 2));
        int s;
        Assert.NotEqual(0, Module1.AtlAdd(&s, int.MaxValue, 1));
        // 13 rounded up to a multiple of 8 is 16.
        Assert.Equal(16, Module1.AtlAlignUp(13, 8));
        Assert.Throws<MemoryException>(() => Module1.ThrowHResult(-2147024882));
        void* aligned = Module1.AllocateAligned(5000);
        // The low five bits must be zero, which means 32-byte alignment.
        Assert.Equal(0, (int) (nint) aligned & 31);
        Assert.True(Module1.AllocateObject(16) != null && Module1.AllocateBytes(4) != null);
        Module1.FreeMemory(Module1.AllocateMemory(64));
        sbyte* text = stackalloc sbyte[] { (sbyte) 'a', (sbyte) 'b', (sbyte) 'c', 0 };
        sbyte* sub = stackalloc sbyte[] { (sbyte) 'b', 0 };
        Assert.True(Module1.strstr(text, sub) == text + 1);
        Assert.True(Module1.strchr(text, 'c') == text + 2 && Module1.strchr(text, 'z') == null);
        Assert.Equal((0, 22, 34), (Module1.memmove_s(a, 8, b, 8), Module1.memmove_s(a, 8, null, 8), Module1.SafeMemmove2(a, 4, b, 8)));
        int exits = Module1.exitFunctions.Count;
        Module1.RegisterAtlReleaseManagedClassFactoriesCleanup();
        Module1.RegisterStaticCleanup1();
        Module1.RegisterStaticCleanup13();
        Module1.RegisterStaticCleanup14();
        Module1.RegisterStaticCleanup15();
        Module1.RegisterStaticCleanup16();
        // Each of the six registrations adds exactly one exit function.
        Assert.Equal(exits + 6, Module1.exitFunctions.Count);
    }

    [Fact]
    public void J14_TemporaryBuffers()
    {
        ATL.CTempBuffer<sbyte>* small = New<ATL.CTempBuffer<sbyte>>(132);
        // A request of 128 fits the inline storage that begins at byte offset 4, so no heap block
        // is taken.
        Module1.TempBufferConstruct(small, 128);
        Module1.AnsiCopy((sbyte*) small + 4, "calibration"); // text in the inline buffer
        Assert.True(Module1.GetAnsiBuffer(small) == (sbyte*) small + 4);
        Module1.FreeAnsiBuffer(small);
        ATL.CTempBuffer<sbyte>* large = New<ATL.CTempBuffer<sbyte>>(132);
        // 129 exceeds the 128 inline bytes, so the returned pointer lies outside the struct.
        Assert.True(Module1.AllocateAnsi(large, 129) != (sbyte*) large + 4);
        Module1.FreeAnsiBuffer(large);
        ATL.CTempBuffer<char>* wide = New<ATL.CTempBuffer<char>>(132);
        Module1.TempBufferWideConstruct(wide, 64);
        *(long*) ((byte*) wide + 4) = 0x0063_0062_0061;
        Assert.True(Module1.GetWideBuffer(wide) == (char*) ((byte*) wide + 4));
        // 65 exceeds the inline size of 64 given at construction, so the buffer moves off the
        // inline storage.
        Assert.True(Module1.AllocateWide(wide, 65) != (char*) ((byte*) wide + 4));
        Module1.FreeWideBuffer(wide);
        // 100 fits the inline capacity, so the freed buffer hands back its inline storage again,
        // while a request of 200 for the wide buffer does not fit.
        Assert.True(Module1.AllocateAnsiBytes(small, 100) == (sbyte*) small + 4);
        Assert.True(Module1.AllocateWideBytes(wide, 200) != (char*) ((byte*) wide + 4));
    }
}
