// Stand-in for the C++ standard library (basic_string, basic_stringbuf, complex, exception_ptr) and the few ATL pieces the files call.
using System;
using System.Collections.Generic;

internal unsafe partial class Module1
{
    // Frees a char block from AllocateChars: blocks of 4096 bytes or more came from AllocateAligned,
    // which keeps the raw pointer at -4.
    private static void StdFreeChars(sbyte* p, uint count)
    {
        if (p == null)
            return;
        if (count >= 4096U)
            delete((void*) (uint) *(int*) ((byte*) p - 4));
        else
            delete(p);
    }

    // basic_string::assign(ptr, count). Text inline at +0 while _Myres (+20) < 16, else the pointer
    // at +0 (written with zeros above it, as the files read it 8 bytes wide); _Mysize at +16.
    internal static std.basic_string* StringAssign(std.basic_string* self, sbyte* ptr, uint count)
    {
        byte* s = (byte*) (uint) (nint) self;
        ptr = (sbyte*) (uint) (nint) ptr;
        uint res = *(uint*) (s + 20);
        sbyte* text;
        if (count <= res)
        {
            text = res < 16U ? (sbyte*) s : (sbyte*) (uint) *(int*) s;
            memmove(text, ptr, count);
        }
        else
        {
            uint cap = Math.Max(count | 15U, res + res / 2);
            if (cap < 16U)
            {
                text = (sbyte*) s;
                memmove(text, ptr, count);
            }
            else
            {
                // Copied before the old block goes, so ptr may point into it.
                text = AllocateChars(null, cap + 1);
                memmove(text, ptr, count);
                if (res >= 16U)
                    StdFreeChars((sbyte*) (uint) *(int*) s, res + 1);
                *(ulong*) s = (uint) (nint) text;
            }
            *(uint*) (s + 20) = cap;
        }
        *(uint*) (s + 16) = count;
        text[count] = 0;
        return (std.basic_string*) s;
    }

    // basic_string copy assignment; self-assignment leaves the string as it is.
    internal static std.basic_string* StringAssign(std.basic_string* self, std.basic_string* right)
    {
        self = (std.basic_string*) (uint) (nint) self;
        right = (std.basic_string*) (uint) (nint) right;
        if (self != right)
            StringAssign(self, StringCStr(right), right->_Mysize);
        return self;
    }

    // char_traits compare: unsigned bytes over the shorter length, then the lengths decide.
    internal static int _Traits_compare(sbyte* left, uint leftSize, sbyte* right, uint rightSize)
    {
        byte* l = (byte*) (uint) (nint) left, r = (byte*) (uint) (nint) right;
        uint n = Math.Min(leftSize, rightSize);
        for (uint i = 0; i < n; i++)
            if (l[i] != r[i])
                return l[i] < r[i] ? -1 : 1;
        return leftSize < rightSize ? -1 : leftSize > rightSize ? 1 : 0;
    }

    // max_element over 24-byte strings (the iterators hold the element pointer as int at +0): the
    // program's _Max_element_unchecked finds the first largest, or gives last for an empty range.
    internal static std._Array_iterator* max_element(std._Array_iterator* result, std._Array_iterator _First, std._Array_iterator _Last, std.less _Pred)
    {
        result = (std._Array_iterator*) (uint) (nint) result;
        *(int*) result = (int) _Max_element_unchecked((std.basic_string*) (uint) _First.ptr, (std.basic_string*) (uint) _Last.ptr, _Pred);
        return result;
    }

    // The stringbuf (std.basic_stringbuf) keeps MSVC's streambuf layout: first +4/+8, next +20/+24, count
    // +36/+40 for get/put, reached through the pointer-to-pointer members +12/+16, +28/+32,
    // +44/+48 (set up here, since nothing in the port constructs them); locale +52,
    // _Seekhigh +56, _Mystate +60.
    private static void StdLinkStreamBuf(byte* s)
    {
        *(int*) (s + 12) = (int) (s + 4);
        *(int*) (s + 16) = (int) (s + 8);
        *(int*) (s + 28) = (int) (s + 20);
        *(int*) (s + 32) = (int) (s + 24);
        *(int*) (s + 44) = (int) (s + 36);
        *(int*) (s + 48) = (int) (s + 40);
    }

    private static void StdSetG(byte* s, sbyte* first, sbyte* next, sbyte* end)
    {
        StdLinkStreamBuf(s);
        *(int*) (s + 4) = (int) first;
        *(int*) (s + 20) = (int) next;
        *(int*) (s + 36) = (int) (end - next);
    }

    private static void StdSetP(byte* s, sbyte* first, sbyte* next, sbyte* end)
    {
        StdLinkStreamBuf(s);
        *(int*) (s + 8) = (int) first;
        *(int*) (s + 24) = (int) next;
        *(int*) (s + 40) = (int) (end - next);
    }

    // basic_stringbuf::_Tidy: frees an owned buffer (eback .. _Seekhigh) and empties both areas.
    internal static void StringBufTidy(std.basic_stringbuf* self)
    {
        byte* s = (byte*) (uint) (nint) self;
        if ((*(int*) (s + 60) & 1) != 0)
        {
            sbyte* buf = (sbyte*) (uint) *(int*) (s + 4);
            StdFreeChars(buf, (uint) (*(int*) (s + 56) - (int) buf));
        }
        StdSetG(s, null, null, null);
        StdSetP(s, null, null, null);
        *(int*) (s + 56) = 0;
        *(int*) (s + 60) &= ~1;
    }

    // basic_stringbuf::_Init: copies the text into an owned buffer unless the mode is both
    // _Noread (4) and _Constant (2); _Atend (16) puts the write position at the end.
    internal static void StringBufInit(std.basic_stringbuf* self, sbyte* ptr, uint count, int state)
    {
        byte* s = (byte*) (uint) (nint) self;
        *(int*) (s + 56) = 0;
        *(int*) (s + 60) = state;
        if (count == 0 || (state & 6) == 6)
            return;
        sbyte* p = AllocateChars(null, count);
        memmove(p, (sbyte*) (uint) (nint) ptr, count);
        sbyte* end = p + count;
        *(int*) (s + 56) = (int) end;
        if ((state & 4) == 0)
            StdSetG(s, p, p, end);
        if ((state & 2) == 0)
        {
            StdSetP(s, p, (state & 16) != 0 ? end : p, end);
            if (*(int*) (s + 20) == 0)
                StdSetG(s, p, null, p);
        }
        *(int*) (s + 60) |= 1;
    }

    // ~basic_ostringstream from its basic_ios vbase: the stringbuf sits 76 bytes before it.
    internal static void StringStreamDestruct(std.basic_ostringstream* vbase)
    {
        byte* sb = (byte*) (uint) (nint) vbase - 76;
        StringBufTidy((std.basic_stringbuf*) sb);
        *(int*) (sb + 52) = 0;
    }

    // ~basic_ios / ~ios_base: nothing in the port gives ios_base a locale, callbacks or word
    // arrays, so there is nothing to free.
    internal static void IosDestruct(std.basic_ios* self)
    {
    }

    // gbump(n): *_IGnext += n, *_IGcount -= n.
    internal static void StreamBufGbump(std.basic_streambuf* self, int n)
    {
        byte* s = (byte*) (uint) (nint) self;
        *(int*) (uint) *(int*) (s + 28) += n;
        *(int*) (uint) *(int*) (s + 44) -= n;
    }

    // gptr(): *_IGnext, null without a get area.
    internal static sbyte* StreamBufGptr(std.basic_streambuf* self)
    {
        int next = *(int*) ((uint) (nint) self + 28);
        return next == 0 ? null : (sbyte*) (uint) *(int*) (uint) next;
    }

    // eback(): *_IGfirst, null without a get area.
    internal static sbyte* StreamBufEback(std.basic_streambuf* self)
    {
        int first = *(int*) ((uint) (nint) self + 12);
        return first == 0 ? null : (sbyte*) (uint) *(int*) (uint) first;
    }

    // complex<double> *= (re +0, im +8).
    internal static void ComplexBaseMul(_Complex_base* self, complex* right)
    {
        double* x = (double*) (uint) (nint) self, y = (double*) (uint) (nint) right;
        double a = x[0], b = x[1], c = y[0], d = y[1];
        x[0] = a * c - b * d;
        x[1] = a * d + b * c;
    }

    // complex<double> /= by Smith's method; NaN both parts for a NaN or zero divisor.
    internal static void ComplexBaseDiv(_Complex_base* self, complex* right)
    {
        double* x = (double*) (uint) (nint) self, y = (double*) (uint) (nint) right;
        double a = x[0], b = x[1], c = y[0], d = y[1];
        if (double.IsNaN(c) || double.IsNaN(d) || (c == 0 && d == 0))
        {
            x[0] = x[1] = double.NaN;
            return;
        }
        bool realLarger = Math.Abs(d) < Math.Abs(c);
        double r = realLarger ? d / c : c / d;
        double den = realLarger ? c + r * d : d + r * c;
        if (double.IsNaN(den) || den == 0)
        {
            x[0] = x[1] = double.NaN;
            return;
        }
        x[0] = realLarger ? (a + b * r) / den : (a * r + b) / den;
        x[1] = realLarger ? (b - a * r) / den : (b * r - a) / den;
    }

    // exception_ptr: the object pointer (+0) and a reference block (+4, its count as int at +0),
    // both as ints.
    internal static void __ExceptionPtrCopy(void* dest, void* src)
    {
        int* d = (int*) (uint) (nint) dest, s = (int*) (uint) (nint) src;
        if (d == s)
            return;
        if (s[1] != 0)
            (*(int*) (uint) s[1])++;
        __ExceptionPtrDestroy(d);
        d[0] = s[0];
        d[1] = s[1];
    }

    internal static void __ExceptionPtrDestroy(void* p)
    {
        int* e = (int*) (uint) (nint) p;
        if (e[1] != 0 && --*(int*) (uint) e[1] == 0)
        {
            free((void*) (uint) e[0]);
            free((void*) (uint) e[1]);
        }
        e[0] = e[1] = 0;
    }

    // ATL's /clr class-factory release at exit: nothing to release in the port.
    internal static void AtlReleaseManagedClassFactoriesDestruct()
    {
    }

    private static int atlStringMgr;

    // CAtlStringMgr::GetInstance: one manager for the process. Layout: +4 its memory manager (the
    // CWin32Heap at +28 of the same block, heap handle 1 at its +4), +8 the nil string data.
    internal static ATL.IAtlStringMgr* AtlStringMgrGetInstance()
    {
        if (atlStringMgr == 0)
        {
            byte* m = (byte*) malloc(40);
            *(int*) (m + 4) = (int) (m + 28);
            *(int*) (m + 32) = 1;
            NilStringDataConstruct((ATL.CNilStringData*) (m + 8));
            NilStringDataSetManager((ATL.CNilStringData*) (m + 8), (ATL.IAtlStringMgr*) m);
            atlStringMgr = (int) m;
        }
        return (ATL.IAtlStringMgr*) (uint) atlStringMgr;
    }

    private static readonly Dictionary<uint, object> criticalSections = new Dictionary<uint, object>();

    // _AtlInitializeCriticalSectionEx: ties a lock to the section's address; always succeeds.
    internal static int _AtlInitializeCriticalSectionEx(_RTL_CRITICAL_SECTION* cs, uint dwSpinCount, uint flags)
    {
        lock (criticalSections)
            criticalSections[(uint) (nint) cs] = new object();
        return 1;
    }
}
