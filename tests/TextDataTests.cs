// J04-J06, J08-J12, J15 and J17, then the Base64, hex and placement rules beneath them.
using System;
using Xunit;
using static Native;
using static DataTests;

public unsafe class TextDataTests
{
    /// <summary>
    /// Builds a CStringT in a 4-byte block and sets its text, so tests can pass CString arguments
    /// built from C# strings.
    /// </summary>
    static ATL.CStringT* Str(string s)
    {
        var c = New<ATL.CStringT>(4);
        Module1.CStringSet(c, s);
        return c;
    }

    /// <summary>
    /// Copies n native bytes into a managed array so xUnit compares contents rather than pointers.
    /// </summary>
    static byte[] Bytes(void* p, int n) => new ReadOnlySpan<byte>(p, n).ToArray();

    [Fact]
    public void J04_StringNumberAndByteArrays()
    {
        var s = New<CStringArray>(20);
        // Add accepts both a raw char pointer and a CStringT, and returns the new element's index,
        // 0 then 1.
        Assert.Equal(0, Module1.StringArrayAdd(s, S("one")));
        Assert.Equal(1, Module1.StringArrayAdd(s, Str("two")));
        // The upper bound is size − 1: 1 for two elements, and −1 once the array is emptied.
        Assert.Equal((2, 1), (Module1.StringArrayGetSize(s), Module1.StringArrayGetUpperBound(s)));
        Assert.Equal("one", Module1.CStringGet(Module1.StringArrayGetAt(s, 0)));
        Assert.Equal("two", Module1.CStringGet(Module1.StringArrayItemConst(s, 1)));
        // ElementAt and the indexer return the same element address, so writes through either are
        // shared.
        Assert.True(Module1.StringArrayElementAt(s, 1) == Module1.StringArrayItem(s, 1));
        // Index 2 equals the size, one past the upper bound, so GetAt throws instead of reading.
        Assert.Throws<InvalidArgException>(() => { Module1.StringArrayGetAt(s, 2); });
        Module1.StringArrayRemoveAll(s);
        Assert.Equal(-1, Module1.StringArrayGetUpperBound(s));

        var u = New<CUIntArray>(20);
        Assert.Equal(1, Module1.UIntArrayIsEmpty(u));
        // A grow-by of −1 keeps the current growth setting; three zeroed elements are created.
        Module1.UIntArraySetSize(u, 3, -1);
        *Module1.UIntArrayElementAt(u, 2) = 7;
        // The 7 written through ElementAt is read back through GetAt, and SetSize gave exactly 3
        // elements.
        Assert.Equal((7u, 3), (*Module1.UIntArrayGetAt(u, 2), Module1.UIntArrayGetSize(u)));
        Module1.UIntArrayRemoveAll(u);
        Assert.Equal(1, Module1.UIntArrayIsEmpty(u));

        var b = New<CByteArray>(20);
        Module1.ByteArraySetSize(b, 2, -1);
        *Module1.ByteArrayElementAt(b, 1) = 0xAB;
        // The const and non-const accessors address the same byte, so 0xAB written through one is
        // read through the other.
        Assert.Equal(0xAB, *Module1.ByteArrayElementAtConst(b, 1));
        Module1.ByteArrayRemoveAll(b);
        Assert.Equal(0, Module1.ByteArrayGetSize(b));
    }

    [Fact]
    public void J05_CStringCompareAndEdit()
    {
        ATL.CStringT* header = Str("AB12"), path = Str(@"C:\data\XYfile.dat"), bare = Str("XYz");
        // StringEquals is checked against a CString, a char pointer and a single char; the single
        // char matches only a one-character string.
        Assert.True(Module1.StringEquals(header, Str("AB12")) && Module1.StringEquals(header, S("AB12")));
        Assert.True(Module1.StringEquals(Str("A"), (sbyte) 'A') && !Module1.StringEquals(header, (sbyte) 'A'));
        Assert.True(Module1.StringNotEqual(header, Str("AB13")) && !Module1.StringNotEqual(header, S("AB12")));
        // The first two characters of the name after the last backslash are replaced by header's
        // first two: "XYfile.dat" becomes "ABfile.dat", and the directory is untouched.
        Module1.ReplaceFileNameHeader(path, header);
        Assert.Equal(@"C:\data\ABfile.dat", Module1.CStringGet(path));
        Module1.ReplaceFileNameHeader(bare, header); // no backslash: the name starts at 0
        Assert.Equal("ABz", Module1.CStringGet(bare));
    }

    [Fact]
    public void J06_StandardStringsAndStreams()
    {
        // Five consecutive std::basic_string objects share one 120-byte block. a + i steps by the
        // struct size, and each is tidied to empty before any assign.
        var a = New<std.basic_string>(120);
        for (int i = 0; i < 5; i++)
            Module1.StringTidy(a + i);
        Module1.StringAssign(a, S("beta"));
        // The 28 characters exceed the small inline buffer, so this string is large. Its data
        // pointer equals c_str, while the small string "beta" keeps its data at its own address.
        Module1.StringAssign(a + 1, S("a string longer than fifteen"));
        Module1.StringAssign(a + 2, S("gamma"));
        // With an explicit length of 7, the embedded NUL and the 'x' are kept. "gamma" is a proper
        // prefix, so it compares less.
        Module1.StringAssign(a + 3, S("gamma\0x"), 7);
        Assert.True(Module1.StringIsLarge((std._String_val*) (a + 1)) && !Module1.StringIsLarge((std._String_val*) a));
        Assert.True(Module1.StringDataPtr((std._String_val*) (a + 1)) == Module1.StringCStr(a + 1) && Module1.StringDataPtrConst((std._String_val*) a) == (sbyte*) a);
        Assert.Equal(28u, Module1.StringSize(a + 1));
        // LessInvoke is called with a null functor, so its result depends only on the two strings.
        Assert.True(Module1.StringCompare(a + 2, a + 3) < 0 && Module1.StringLess(a + 2, a + 3) && !Module1.LessInvoke(null, a + 3, a + 2));

        std._Array_iterator* first = New<std._Array_iterator>(8), last = New<std._Array_iterator>(8), max = New<std._Array_iterator>(8);
        Module1.ArrayBegin((std.array*) a, first);
        Module1.ArrayEnd((std.array*) a, last);
        // The block is treated as a std::array of the five strings. max_element over begin..end
        // finds a + 3, the only one longer than "gamma".
        Module1.max_element(max, *first, *last);
        Assert.True(Module1._Get_unwrapped(max) == a + 3 && Module1._Max_element_unchecked(Module1.ArrayIteratorDereference(first), Module1.ArrayIteratorUnwrapped(last), default) == a + 3);
        Module1.ArrayIteratorConstruct(first, a, 2);
        var p = a + 4;
        // _Seek_wrapped moves the iterator to a raw pointer, here the fifth string at a + 4.
        Module1._Seek_wrapped(last, &p);
        Assert.True(Module1.ArrayIteratorDereference(first) == a + 2 && Module1.ArrayIteratorDereference(last) == a + 4);
        var m = New<std._Array_const_iterator>(8);
        Module1.ArrayConstIteratorConstruct(m, a, 1);
        Assert.True(Module1.ArrayConstIteratorDereference(m) == a + 1);
        Module1.ArrayConstIteratorSeekTo(m, a);
        Assert.True(Module1.ArrayConstIteratorUnwrapped(m) == a);

        var stream = New<std.basic_ostringstream>(96);
        var buf = (std.basic_stringbuf*) ((byte*) stream + 4);
        buf->_Mystate = Module1.StreamBufModeFlags(1);
        // The mode-to-state mapping is pinned: 1 gives 2, 2 gives 4, and 15 gives 24. The first
        // result was also stored in _Mystate before the string is set.
        Assert.Equal((2, 4, 24), (buf->_Mystate, Module1.StreamBufModeFlags(2), Module1.StreamBufModeFlags(15)));
        Module1.StringStreamSetString(stream, a);
        // The stream now holds "beta", and the get pointer is advanced two places to the 't'.
        Module1.StreamBufGbump((std.basic_streambuf*) buf, 2);
        // Putting back 'e' matches the character before the get pointer, so it steps back and
        // returns 'e'.
        Assert.Equal((int) 'e', Module1.StringBufPBackFail(buf, 'e'));
        // Putting back EOF steps back once more without comparing and returns 0.
        Assert.Equal(0, Module1.StringBufPBackFail(buf, -1));
        Assert.Equal(-1, Module1.StringBufPBackFail(buf, -1)); // at the start: refused
        Module1.StringBufSetString(buf, a + 2);
        // SetString replaces the buffer with a copy of "gamma" and resets the get pointer to its
        // start.
        Assert.Equal("gamma", new string(Module1.StreamBufGptr((std.basic_streambuf*) buf), 0, 5));
        Module1.StringStreamDestructBase(stream);
        // Destroying the base clears the get pointer to null.
        Assert.True(Module1.StreamBufGptr((std.basic_streambuf*) buf) == null);
        long* pos = stackalloc long[] { 100, 5 };
        // The position is the sum of its two 64-bit parts: 100 + 5 = 105.
        Assert.Equal(105, Module1.StreamPositionToLong((std.fpos*) pos));

        var t = S("abc");
        Assert.Equal(3u, Module1.CharTraitsLength(t));
        // The overlapping move copies "bc" over "ab", giving "bcc". Assign then sets t[2] = t[0] =
        // 'b', so t[0] and t[2] compare equal.
        Module1.CharTraitsMove(t, t + 1, 2);
        Module1.CharTraitsAssign(t + 2, t);
        Assert.True(Module1.CharTraitsEq(t, t + 2));
        int eof = Module1.CharTraitsEof(), ch = 200;
        sbyte high = -1;
        // The char −1 widens to 255, as unsigned char. not_eof(eof) yields 0. 200 narrows to −56,
        // that is 200 − 256.
        Assert.Equal((255, 0, (sbyte) -56), (Module1.CharTraitsToIntType(&high), Module1.CharTraitsNotEof(&eof), Module1.CharTraitsToCharType(&ch)));
        Assert.False(Module1.CharTraitsEqIntType(&eof, &ch));
        // A 5000-char request comes back with its low five address bits clear, that is 32-byte
        // aligned.
        Assert.Equal(0, (int) (nint) Module1.AllocateChars(null, 5000) & 31);
        // A zero-length request returns null rather than a block.
        Assert.True(Module1.AllocateChars(null, 0) == null && Module1.AllocateBytesChecked(10) != null);
    }

    [Fact]
    public void J08_EepromValues()
    {
        var e = (CEpromData*) Module1.EpromDataCreateObject();
        var text = New<byte>(16);
        *(int*) ((byte*) e + 12) = (int) text; // the cursor (no setter in the files)
        // With no cursor argument, writing uses the cursor stored in the object: three upper-case
        // hex digits, "ABC", at text.
        Module1.EpromDataWriteHex3(e, 0xABC);
        var cursor = text + 3;
        // With an explicit cursor, each write advances it by its digit count: 3 + 3 + 2 leaves it
        // at text + 8.
        Module1.EpromDataWriteHex3(e, &cursor, 0x123);
        Module1.EpromDataWriteHex2(e, &cursor, 0x4F);
        Assert.Equal("ABC1234F", new string((sbyte*) text));
        cursor = text + 3;
        // Reads return the value as a double and advance the cursor the same way as writes.
        Assert.Equal((double) 0x123, Module1.EpromDataReadHex3(e, &cursor));
        Assert.Equal((double) 0x4F, Module1.EpromDataReadHex2(e, &cursor));
        Assert.True(cursor == text + 8);
        text[0] = (byte) 'a'; // lower case reads the same
        *(int*) ((byte*) e + 12) = (int) text;
        // The stored cursor is reset to text, so this read sees "aBC" and still yields 0xABC.
        Assert.Equal((double) 0xABC, Module1.EpromDataReadHex3(e));
        Assert.Equal(0, Module1.quo(e));
    }

    [Fact]
    public void J09_HexAndBase64Decoding()
    {
        var bin = New<byte>(32);
        uint n = 32;
        // Digits are taken in pairs: "0a" gives 0x0A, "Ff" gives 0xFF, and "1G" gives 0x10. n goes
        // in as the capacity, 32, and comes out as the byte count, 3.
        Module1.NrvdStateHexToBinary(null, S("0aFf1G"), (sbyte*) bin, &n); // 'G' counts as 0
        Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, Bytes(bin, (int) n));
        // Pairs are read with one space after each, so "1A ff 07 " gives three bytes and mixed
        // case is accepted.
        Module1.asciihex2byte((sbyte*) bin, S("1A ff 07 "), 3);
        Assert.Equal(new byte[] { 0x1A, 0xFF, 0x07 }, Bytes(bin, 3));
        // The standard alphabet is used: 'z' is 51, '/' is 63, and the pad '=' is not a data
        // character, so it gives −1.
        Assert.Equal((51, 63, -1), (Module1.DecodeBase64Char('z'), Module1.DecodeBase64Char('/'), Module1.DecodeBase64Char('=')));
        byte[] data = "two lines of data"u8.ToArray();
        string b64 = Convert.ToBase64String(data).Insert(12, "\r\n");
        // 17 bytes encode to 24 characters. Flags 0 reserve two more for a line break, giving 26,
        // the length of the string with "\r\n" inserted.
        Assert.Equal(b64.Length, Module1.Base64EncodeGetRequiredLength(data.Length, 0));
        int len = 32;
        // The CR LF in the input is skipped; 1 means success, and len is set to the 17 decoded
        // bytes.
        Assert.Equal(1, Module1.Base64Decode(S(b64), b64.Length, bin, &len));
        Assert.Equal(data, Bytes(bin, len));
    }

    /// <summary>
    /// value2format rewrites v in place to the scaled mantissa and returns an index. Rounding to 9
    /// places hides binary error, for example 0.002 × 1000.
    /// </summary>
    static (int, double) Format(double v) => (Module1.value2format(&v), Math.Round(v, 9));

    [Fact]
    public void J10_EngineeringFormat()
    {
        // Traced: 2500 gives (5, 2.5), 0.002 gives (3, 2.0), and −47e−9 gives (1, −47.0), so each
        // mantissa lands in the range that index selects.
        Assert.Equal(((5, 2.5), (3, 2.0), (1, -47.0)), (Format(2500), Format(0.002), Format(-47e-9)));
        // 0.5 is left as 0.5 with index 4, not turned into 500 of a smaller unit.
        Assert.Equal(((4, 0.5), (8, 1e8)), (Format(0.5), Format(1e20))); // 1e20: clamped to 1e12
    }

    /// <summary>
    /// Fills a value record: 1.5 in the first double, a second double 2.5 when the text is at
    /// offset 20, 1 in the byte four before the text, then the text.
    /// </summary>
    static void Fill(void* r, int text, string s)
    {
        *(double*) r = 1.5;
        if (text == 20)
            *(double*) ((byte*) r + 8) = 2.5;
        ((byte*) r)[text - 4] = 1;
        SetText(r, text, s);
    }

    [Fact]
    public void J11_MeasurementValueRecords()
    {
        SWR_VALUE* s1 = New<SWR_VALUE>(16), s2 = Module1.SwrValueConstruct(New<SWR_VALUE>(16));
        Fill(s1, 12, "swr");
        // Assign copies the double, the flag byte at 8 and the text from s1.
        Module1.SwrValueAssign(s2, s1);
        Module1.SwrValueAssign(s2, s2); // self-assignment keeps the text
        Assert.Equal((1.5, 1, "swr"), (*(double*) s2, ((byte*) s2)[8], Text(s2, 12)));
        Module1.SwrValueDestruct(s2);
        var u1 = New<UNCERTAINTY_VALUE>(16);
        Fill(u1, 12, "unc");
        // The inner Construct copies u1. The outer Assign then copies that copy into a
        // default-constructed record, so u2 holds u1's values at two removes.
        UNCERTAINTY_VALUE* u2 = Module1.UncertaintyValueAssign(Module1.UncertaintyValueConstruct(New<UNCERTAINTY_VALUE>(16)), Module1.UncertaintyValueConstruct(New<UNCERTAINTY_VALUE>(16), u1));
        Assert.Equal((1.5, "unc"), (*(double*) u2, Text(u2, 12)));
        Module1.UncertaintyValueDestruct(u2);
        var t1 = New<UNCERTAINTY_TEMPERATURE_VALUE>(24);
        Fill(t1, 20, "temp");
        UNCERTAINTY_TEMPERATURE_VALUE* t2 = Module1.UncertaintyTemperatureValueAssign(Module1.UncertaintyTemperatureValueConstruct(New<UNCERTAINTY_TEMPERATURE_VALUE>(24)), t1);
        // For the temperature record the second double is at 8 and the flag byte at 16, in front
        // of the text at 20.
        Assert.Equal((2.5, 1, "temp"), (((double*) t2)[1], ((byte*) t2)[16], Text(t2, 20)));
        Module1.UncertaintyTemperatureValueDestruct(t2);
        GAMMA_CORR_UNC_DELTA* g1 = New<GAMMA_CORR_UNC_DELTA>(24), g2 = Module1.GammaCorrUncDeltaConstruct(New<GAMMA_CORR_UNC_DELTA>(24));
        Fill(g1, 20, "gamma");
        // g2 is assigned from a copy of g1 and then from g1 itself through the second assign. Both
        // paths leave g1's number and text.
        Module1.GammaCorrUncDeltaAssign2(Module1.GammaCorrUncDeltaAssign(g2, Module1.GammaCorrUncDeltaConstruct(New<GAMMA_CORR_UNC_DELTA>(24), g1)), g1);
        Assert.Equal((1.5, "gamma"), (*(double*) g2, Text(g2, 20)));
        Module1.GammaCorrUncDeltaDestruct(g2);
        // After each Destruct, the text reads back empty for all four records.
        Assert.Equal("", Text(s2, 12) + Text(u2, 12) + Text(t2, 20) + Text(g2, 20));

        var dev = Module1.UsedDeviceConstruct(New<iUSED_DEVICE>(12));
        var scale = Module1.ScaleDefInit(New<SCALE_DEF>(36));
        var info = New<INFOBLOCK>(44);
        var date = New<CXpDate>(148);
        SetText(dev, 8, "NRVD");
        SetText(scale, 32, "dBm");
        SetText(info, 40, "info");
        SetText(date, 120, "2024");
        *(int*) ((byte*) date + 144) = 12;
        Module1.UsedDeviceDestruct(dev);
        Module1.ScaleDefDestroy(scale);
        Module1.InfoBlockDestruct(info);
        Module1.tiz(date, null);
        Assert.Equal("", Text(dev, 8) + Text(scale, 32) + Text(info, 40) + Text(date, 120));
        Assert.Equal((0, 0u, 0.0), (*(int*) ((byte*) date + 144), Module1.tja(date), Module1.tjb(date)));

        var freq = New<CSensorFreqData>(668);
        // 5 is stored at offset 180 before the array at 116 gets two values.
        Module1.SensorFreqDataSetFreqMax(freq, 5);
        Module1.DoubleArrayCopy((CArray<double, double>*) ((byte*) freq + 116), Doubles(1, 2));
        Module1.suz(freq, null);
        Module1.svc(freq);
        // After suz and svc the array at 116 is empty, and sva and svb give 0, yet the maximum at
        // 180 is still 5.
        Assert.Equal((5, 0, 0u, 0.0), (*(int*) ((byte*) freq + 180), Module1.DoubleArrayGetSize((CArray<double, double>*) ((byte*) freq + 116)), Module1.sva(freq), Module1.svb(freq)));

        CTerm* term = New<CTerm>(204), copy = New<CTerm>(204);
        SetText(term, 112, "term");
        *(double*) ((byte*) term + 120) = 9.5;
        Module1.DoubleArrayCopy((CArray<double, double>*) ((byte*) term + 164), Doubles(3, 4));
        // Assign copies the double at 120, the text at 112 and the double array at 164 element by
        // element.
        Module1.TermAssign(copy, term);
        Assert.Equal((9.5, "term"), (*(double*) ((byte*) copy + 120), Text(copy, 112)));
        Assert.Equal(new double[] { 3, 4 }, Values((CArray<double, double>*) ((byte*) copy + 164)));
        var label = S("label");
        TextEntry* entry = Module1.TextEntryInit(New<TextEntry>(4), label);
        // Init stores the label pointer itself, not a copy of the text, as the first field.
        Assert.Equal((int) label, *(int*) entry);
    }

    [Fact]
    public void J12_GpibErrorRecord()
    {
        CGpibError* e = New<CGpibError>(32), copy = New<CGpibError>(32);
        Module1.GpibErrorAssign(e, 4);
        // The OR-assign merges bits into the existing code: 4 | 0x10 = 0x14.
        Module1.GpibErrorOrAssign(e, 0x10);
        Module1.GpibErrorSetText(e, S("GPIB bus timed out"));
        *(int*) ((byte*) e + 28) = 7;
        Module1.GpibErrorAssign(copy, e);
        Module1.GpibErrorAssign(copy, copy); // self-copy
        // Copying carries the code, the text and the int at 28, and a self-copy leaves all three
        // intact.
        Assert.Equal((0x14, 7), (Module1.GpibErrorGetCode(copy), *(int*) ((byte*) copy + 28)));
        // The message text is kept in a std::string at offset 4 of the record.
        Assert.Equal("GPIB bus timed out", new string(Module1.StringCStr((std.basic_string*) ((byte*) copy + 4))));
    }

    [Fact]
    public void J15_Checksums()
    {
        var calc = Module1.ChecksumCalcConstruct(New<CChecksumCalc>(12));
        // A newly constructed calculator reports itself valid.
        Assert.Equal(1, Module1.ChecksumCalcIsValid(calc));
        *(int*) calc = 0x60000000; // the sum (no adder in the files)
        // The raw sum 0x60000000 is reported as 0x20000000. The double form is three times the
        // sum.
        Assert.Equal((0x20000000u, 0x60000000 * 3.0), (Module1.ChecksumCalcGetChecksum(calc), Module1.ChecksumCalcGetChecksumAsDouble(calc)));
        Module1.ChecksumCalcSetInvalid(calc); // marked invalid
        // Once marked invalid, the checked getter returns −1.0 instead of a sum.
        Assert.Equal(-1.0, Module1.ChecksumCalcGetChecksumIfValid(calc));
        Module1.ChecksumCalcDestruct(calc);
        var sum = New<CChecksum>(36);
        Module1.ChecksumInit(sum, 1, 128);
        // Init stores its first argument at offset 32 and the second at offset 8.
        Assert.Equal((1, 128), (*(int*) ((byte*) sum + 32), *(int*) ((byte*) sum + 8)));
        var place = New<CRecalApp.windowInfo_t>(48);
        Module1.WindowInfoConstruct(place, Module1.AfxGetMainWnd());
        Assert.True(Module1.WindowInfoIsValid(place));
        // Built from the main window, the placement is valid and starts with its 44-byte length.
        Assert.Equal(44, *(int*) place);
    }

    [Fact]
    public void J17_ComplexNumbersAndMath()
    {
        complex* z = New<complex>(16), w = New<complex>(16);
        double re = 3, im = 4, one = 1, two = 2;
        Module1.ComplexInit(z, &re, &im);
        Module1.ComplexInit(w, &one, &two);
        // Traced: (3+4i) + (1+2i) = 4+6i; times (1+2i) gives −8+14i; divided by (1+2i) gives 4+6i
        // again. Rounding to 12 places absorbs the division's rounding error.
        Module1.ComplexDivideAssign(Module1.ComplexMultiplyAssign(Module1.ComplexAddAssign(z, w), w), w);
        Assert.Equal((4.0, 6.0), (Math.Round(((double*) z)[0], 12), Math.Round(((double*) z)[1], 12)));
        Module1.ComplexDivideAssign(z, New<complex>(16)); // by zero
        // Dividing by a zero complex makes both parts NaN rather than throwing.
        Assert.True(double.IsNaN(((double*) z)[0]) && double.IsNaN(((double*) z)[1]));
        var polar = New<std.complex>(16);
        double rho = 2, theta = Math.PI / 2;
        Module1.polar(polar, &rho, &theta);
        // cos(π/2) is a tiny nonzero double, so the real part is rounded. The imaginary part
        // 2·sin(π/2) is exactly 2.
        Assert.Equal((0.0, 2.0), (Math.Round(((double*) polar)[0], 12), ((double*) polar)[1]));
        Assert.Equal((Math.PI / 4, 12.0, 3.0), (Module1.MathAtan2(1, 1), Module1.MathLdexp(3, 2), Module1.MathSqrt(9)));
        Assert.Equal((0.25, 9.0, 1.0, 0.0), (Module1.pow(2, -2), Module1.pow(-3, 2), Module1.MathCos(0), Module1.MathSin(0)));
        Assert.Equal((double.PositiveInfinity, double.PositiveInfinity, 5), (Module1.InfinityConstant(), Module1.Infinity(), Module1.abs(-5)));
        Assert.True(double.IsNaN(Module1.NaNConstant()) && double.IsNaN(Module1.QuietNaN()));
    }

    [Fact]
    public void Base64LengthsPadTheLastLineAndReserveEveryLineBreak()
    {
        // 10 bytes encode to 16 characters. Flags 0 and 1 both add 2 for a line break, giving 18.
        // Flag 2 adds nothing, giving 16.
        Assert.Equal((18, 18, 16), (Module1.Base64EncodeGetRequiredLength(10, 0), Module1.Base64EncodeGetRequiredLength(10, 1), Module1.Base64EncodeGetRequiredLength(10, 2)));
        // 57 bytes fill one 76-character line exactly, yet flags 0 still add 4, giving 80.
        Assert.Equal((80, 76), (Module1.Base64EncodeGetRequiredLength(57, 0), Module1.Base64EncodeGetRequiredLength(57, 2)));
        // 60 bytes give 80 characters over two lines, with 4 added for breaks, giving 84. Flags 3
        // leave the bare 80.
        Assert.Equal((84, 80), (Module1.Base64EncodeGetRequiredLength(60, 0), Module1.Base64EncodeGetRequiredLength(60, 3)));
        // At int.MaxValue / 3 bytes the length calculation overflows, and OleException is thrown
        // instead of a wrapped value.
        Assert.Throws<OleException>(() => Module1.Base64EncodeGetRequiredLength(int.MaxValue / 3, 0));
    }

    [Fact]
    public void Base64DecodeIntoNoOrTooSmallABufferOnlyCounts()
    {
        var src = S("SGVsbG8=");
        var buf = New<byte>(8);
        int len = 0;
        // With no output buffer, decoding returns 0 but still sets len to the 5 bytes the text
        // would yield.
        Assert.Equal(0, Module1.Base64Decode(src, 8, null, &len));
        Assert.Equal(5, len);
        len = 4;
        Assert.Equal(0, Module1.Base64Decode(src, 8, buf, &len));
        Assert.Equal(5, len);
        // With room for 4, the call fails and reports 5, yet the first three decoded bytes are
        // already written and the fourth stays 0.
        Assert.Equal(new byte[] { 72, 101, 108, 0 }, Bytes(buf, 4));
        // A null source or a null length pointer both give 0.
        Assert.Equal(0, Module1.Base64Decode(null, 8, buf, &len));
        Assert.Equal(0, Module1.Base64Decode(src, 8, buf, null));
    }

    [Fact]
    public void HexTextStopsAtTheCapacityAndCountsWholeBytes()
    {
        var bin = New<byte>(4);
        uint n = 2;
        // With a capacity of 2, conversion stops after 0xA5 and 0xB6, and the third byte of bin is
        // untouched.
        Module1.NrvdStateHexToBinary(null, S("A5B6C7"), (sbyte*) bin, &n);
        Assert.Equal(2u, n);
        Assert.Equal(new byte[] { 0xA5, 0xB6, 0 }, Bytes(bin, 3));
        n = 4;
        Module1.NrvdStateHexToBinary(null, S("C7D"), (sbyte*) bin, &n);
        // The odd trailing 'D' is written as 0xD0 into bin[1], but n counts only the one whole
        // byte.
        Assert.Equal(1u, n);
        Assert.Equal(0xD0, bin[1]);
        Module1.NrvdStateHexToBinary(null, S(""), (sbyte*) bin, &n);
        // Empty text yields a count of 0.
        Assert.Equal(0u, n);
    }

    [Fact]
    public void PlacementChecksumSumsSignedBytesAndAFailedPlacementHasNoLength()
    {
        var frame = (CWnd*) Module1.MDIFrameCreate();
        // The frame is placed at (−8, −8) with size 1296 × 1040, so its rectangle is (−8, −8,
        // 1288, 1032).
        Module1.MoveWindow(frame->hWnd, -8, -8, 1296, 1040, 0);
        Module1.ShowWindow(frame->hWnd, 1);
        // 59392 is the status-bar id; the bar is hidden before the placement is read.
        Module1.ShowWindow(Module1.WndGetDescendantWindow(frame, 59392, 0)->hWnd, 0);
        var place = New<byte>(48);
        var info = (CRecalApp.windowInfo_t*) place;
        Module1.WindowInfoConstruct(info, frame);
        // Bytes 44 and 45 follow the 44-byte placement; the first is 1 and the second 0.
        Assert.Equal((1, 0), (place[44], place[45]));
        // signed: 44, showCmd 1, four -1 points, rect -8 -8 1288 1032, status bar 1
        Assert.Equal(33, *(short*) (place + 46));
        // A bare CWnd block has no window, so the placement cannot be read. The length becomes 0
        // and the struct is reported invalid.
        Module1.WindowInfoConstruct(info, New<CWnd>(64));
        Assert.Equal(0, *(int*) place);
        Assert.False(Module1.WindowInfoIsValid(info));
    }
}
