// Stand-in for the C and C++ runtime (msvcrt, operator new/delete, the EH helpers): one memory arena
// mapped below 2 GiB, so that every native address survives the files' int round-trips, with
// malloc/free and new/delete working in it, plus the few CRT functions the files call.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    [DllImport("libc.so.6", EntryPoint = "mmap", SetLastError = true)]
    private static extern nint LibcMmap(nint addr, nuint length, int prot, int flags, int fd, nint offset);

    private const uint ArenaSize = 512u << 20;
    private static readonly object ArenaLock = new object();
    private static byte* arenaBase;
    private static uint arenaTop;
    // Free blocks by size; a block's size is kept in the 8 bytes before it.
    private static readonly SortedDictionary<uint, Stack<uint>> freeBlocks = new SortedDictionary<uint, Stack<uint>>();

    private static void ArenaMap()
    {
        // PROT_READ|PROT_WRITE, MAP_PRIVATE|MAP_ANONYMOUS|MAP_FIXED_NOREPLACE.
        for (nint addr = 0x10000000; addr < 0x60000000; addr += 0x08000000)
        {
            nint p = LibcMmap(addr, ArenaSize, 3, 0x02 | 0x20 | 0x100000, -1, 0);
            if (p == addr)
            {
                arenaBase = (byte*) p;
                arenaTop = 16;
                return;
            }
        }
        throw new OutOfMemoryException("no arena below 2 GiB");
    }

    internal static void* malloc(uint size)
    {
        lock (ArenaLock)
        {
            if (arenaBase == null)
                ArenaMap();
            // Rounded to 16 with 8 spare bytes, so a 4-byte field written as an 8-byte pointer stays
            // inside its own block.
            uint need = (size + 8 + 15) & ~15u;
            if (need < size)
                return null;
            byte* p;
            // A freed block of up to twice the size is taken again.
            foreach (KeyValuePair<uint, Stack<uint>> entry in freeBlocks)
            {
                if (entry.Key < need)
                    continue;
                if (entry.Key > need * 2)
                    break;
                p = arenaBase + entry.Value.Pop();
                if (entry.Value.Count == 0)
                    freeBlocks.Remove(entry.Key);
                // A reused block is cleared here, unlike the CRT malloc, whose new memory has no
                // defined contents.
                new Span<byte>(p, (int) entry.Key).Clear();
                return p;
            }
            if ((ulong) arenaTop + need + 16 > ArenaSize)
                return null;
            p = arenaBase + arenaTop + 8;
            *(uint*) (p - 8) = need;
            arenaTop += need + 16;
            return p;
        }
    }

    internal static void free(void* p)
    {
        if (p == null)
            return;
        lock (ArenaLock)
        {
            uint size = *(uint*) ((byte*) p - 8);
            if (!freeBlocks.TryGetValue(size, out Stack<uint> stack))
                freeBlocks[size] = stack = new Stack<uint>();
            stack.Push((uint) ((byte*) p - arenaBase));
        }
    }

    internal static void* @new(uint size)
    {
        // A failed allocation gives null here, unlike the standard operator new, which throws
        // std::bad_alloc.
        return malloc(size == 0 ? 1 : size);
    }

    internal static void delete(void* p)
    {
        free(p);
    }

    internal static void delete(void* p, uint size)
    {
        free(p);
    }

    internal static void* memmove(void* dst, void* src, uint count)
    {
        Buffer.MemoryCopy(src, dst, count, count);
        return dst;
    }

    // memcpy_s: the destination is cleared when the source is null or too long.
    internal static int memcpy_s(void* dst, uint dstSize, void* src, uint count)
    {
        if (count == 0)
            return 0;
        if (dst == null)
            return CrtInvalid(22);
        if (src == null || dstSize < count)
        {
            new Span<byte>(dst, (int) dstSize).Clear();
            return CrtInvalid(src == null ? 22 : 34);
        }
        Buffer.MemoryCopy(src, dst, dstSize, count);
        return 0;
    }

    private static int CrtInvalid(int code)
    {
        *_errno() = code;
        _invalid_parameter_noinfo();
        return code;
    }

    [ThreadStatic] private static int* errnoSlot;

    internal static int* _errno()
    {
        if (errnoSlot == null)
            errnoSlot = (int*) malloc(4);
        return errnoSlot;
    }

    internal static void _invalid_parameter_noinfo()
    {
        // The stub only logs and returns, so memcpy_s goes on to return its error code. With the
        // CRT's default handler the process ends.
        System.Diagnostics.Debug.WriteLine("invalid CRT parameter");
    }

    internal static void _invalid_parameter_noinfo_noreturn()
    {
        // The stub throws a managed exception, which a caller can catch. The CRT ends the process.
        throw new InvalidOperationException("invalid CRT parameter");
    }

    internal static void ___CxxCallUnwindDelDtor(delegate*<void*, void> pDtor, void* pThis)
    {
        pDtor(pThis);
    }

    internal static readonly List<nint> exitFunctions = new List<nint>();

    // Functions run once at process exit, the last registered first.
    internal static int _atexit_m(delegate*<void> func)
    {
        lock (exitFunctions)
        {
            if (exitFunctions.Count == 0)
                AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
                {
                    for (int i = exitFunctions.Count - 1; i >= 0; i--)
                        ((delegate*<void>) exitFunctions[i])();
                };
            exitFunctions.Add((nint) func);
        }
        return 0;
    }

    internal static long _time64(long* timer)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (timer != null)
            *timer = now;
        return now;
    }

    internal static double ldexp(double x, int exp) => Math.ScaleB(x, exp);

    internal static int isalpha(int c) => (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') ? 1 : 0;

    internal static int isdigit(int c) => c >= '0' && c <= '9' ? 1 : 0;

    internal static int islower(int c) => c >= 'a' && c <= 'z' ? 1 : 0;

    internal static int isupper(int c) => c >= 'A' && c <= 'Z' ? 1 : 0;

    internal static int isspace(int c) => c == ' ' || (c >= 9 && c <= 13) ? 1 : 0;

    internal static int isxdigit(int c) => isdigit(c) != 0 || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f') ? 1 : 0;

    // strstr
    internal static sbyte* CrtStrstr(sbyte* s, sbyte* sub)
    {
        for (; ; s++)
        {
            int i = 0;
            while (sub[i] != 0 && s[i] == sub[i])
                i++;
            if (sub[i] == 0)
                return s;
            if (*s == 0)
                return null;
        }
    }

    // strchr
    internal static sbyte* CrtStrchr(sbyte* s, int ch)
    {
        for (; ; s++)
        {
            if (*s == (sbyte) ch)
                return s;
            if (*s == 0)
                return null;
        }
    }
}
