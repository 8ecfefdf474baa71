// Stand-in for kernel32 (heap, critical sections, errors, exceptions, ticks, events) and oleaut32 (BSTR, VariantCopy).
using System;
using System.Collections.Generic;
using System.Threading;

// A structured exception raised by RaiseException.
internal sealed class SehException : Exception
{
    internal readonly uint Code;
    internal readonly uint Flags;

    internal SehException(uint code, uint flags) : base("SEH exception 0x" + code.ToString("X8"))
    {
        Code = code;
        Flags = flags;
    }
}

internal unsafe partial class Module1
{
    // The thread's last error; a failing stand-in stores its code here.
    [ThreadStatic] internal static uint Win32LastError;

    internal static uint GetLastError() => Win32LastError;

    internal static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection)
    {
        lock (criticalSections)
            criticalSections.Remove((uint) (nint) lpCriticalSection);
    }

    // Live HeapAlloc blocks and the sizes asked for; all heaps share the arena.
    private static readonly Dictionary<uint, uint> heapBlocks = new Dictionary<uint, uint>();

    internal static void* HeapAlloc(void* hHeap, uint dwFlags, uint dwBytes)
    {
        byte* p = (byte*) malloc(dwBytes);
        if (p == null)
            return null;
        if ((dwFlags & 8) != 0)
            new Span<byte>(p, (int) dwBytes).Clear();
        lock (heapBlocks)
            heapBlocks[(uint) (nint) p] = dwBytes;
        return p;
    }

    internal static int HeapFree(void* hHeap, uint dwFlags, void* lpMem)
    {
        uint p = (uint) (nint) lpMem;
        lock (heapBlocks)
            if (!heapBlocks.Remove(p))
                return 0;
        free((void*) p);
        return 1;
    }

    internal static uint HeapSize(void* hHeap, uint dwFlags, void* lpMem)
    {
        lock (heapBlocks)
            return heapBlocks.TryGetValue((uint) (nint) lpMem, out uint size) ? size : 0xFFFFFFFF;
    }

    internal static void RaiseException(uint dwExceptionCode, uint dwExceptionFlags, uint nNumberOfArguments, uint lpArguments)
    {
        throw new SehException(dwExceptionCode, dwExceptionFlags);
    }

    internal static uint GetTickCount() => unchecked((uint) Environment.TickCount64);

    // INFINITE (0xFFFFFFFF) becomes -1, Thread.Sleep's infinite wait.
    internal static void Sleep(uint dwMilliseconds) => Thread.Sleep(unchecked((int) dwMilliseconds));

    internal static void OutputDebugStringA(sbyte* lpOutputString)
    {
        System.Diagnostics.Debug.Write(new string((sbyte*) (uint) (nint) lpOutputString));
    }

    // Event handles and their signalled state; the event creators add to it.
    internal static readonly Dictionary<int, bool> EventTable = new Dictionary<int, bool>();

    internal static int SetEvent(int hEvent) => EventSetState(hEvent, true);

    internal static int ResetEvent(int hEvent) => EventSetState(hEvent, false);

    private static int EventSetState(int hEvent, bool signalled)
    {
        lock (EventTable)
        {
            if (!EventTable.ContainsKey(hEvent))
                return 0;
            EventTable[hEvent] = signalled;
            return 1;
        }
    }

    // BSTR: byte length as uint at -4, the bytes, then two NULs.
    internal static char* SysAllocStringByteLen(sbyte* psz, uint len)
    {
        byte* p = (byte*) malloc(len + 6);
        if (p == null)
            return null;
        *(uint*) p = len;
        if ((uint) (nint) psz != 0)
            memmove(p + 4, (void*) (uint) (nint) psz, len);
        p[len + 4] = p[len + 5] = 0;
        return (char*) (p + 4);
    }

    internal static uint SysStringByteLen(char* bstr)
    {
        uint b = (uint) (nint) bstr;
        return b == 0 ? 0 : *(uint*) (b - 4);
    }

    // VARIANT: vt as short at +0, value at +8. Scalars and BSTRs (vt 8) are copied; a base type
    // above VT_UINT (23) or 15 is DISP_E_BADVARTYPE.
    internal static int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc)
    {
        byte* d = (byte*) (uint) (nint) pvargDest, s = (byte*) (uint) (nint) pvargSrc;
        ushort vt = *(ushort*) s;
        if ((vt & 0xFFF) > 23 || (vt & 0xFFF) == 15)
            return unchecked((int) 0x80020008);
        if (d == s)
            return 0;
        if (*(ushort*) d == 8 && *(int*) (d + 8) != 0)
            free((void*) (uint) (*(int*) (d + 8) - 4));
        *(ushort*) d = 0;
        if (vt == 8 && *(int*) (s + 8) != 0)
        {
            char* copy = SysAllocStringByteLen((sbyte*) (uint) *(int*) (s + 8), SysStringByteLen((char*) (uint) *(int*) (s + 8)));
            if (copy == null)
                return unchecked((int) 0x8007000E);
            memmove(d, s, 16);
            *(int*) (d + 8) = (int) copy;
            return 0;
        }
        memmove(d, s, 16);
        return 0;
    }
}
