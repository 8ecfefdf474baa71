// Helpers the tests share: objects from the arena, a dialog's controls and its members by offset.
internal static unsafe class Native
{
    internal static T* New<T>(uint size) where T : unmanaged => (T*) Module1.malloc(size);

    internal static Module1.Window Control(void* dialog, int id) => Module1.DlgItem(((CWnd*) dialog)->hWnd, id);

    internal static Module1.Window Own(void* wnd) => Module1.Wnd(((CWnd*) wnd)->hWnd);

    internal static string Text(void* p, int offset) => Module1.CStringGet((ATL.CStringT*) ((byte*) p + offset));

    internal static void SetText(void* p, int offset, string text) => Module1.CStringSet((ATL.CStringT*) ((byte*) p + offset), text);

    // A C string in the arena; null stays null.
    internal static sbyte* S(string s)
    {
        if (s == null)
            return null;
        sbyte* p = New<sbyte>((uint) s.Length + 1);
        Module1.AnsiCopy(p, s);
        return p;
    }

    internal static ref int Int(void* p, int offset) => ref *(int*) ((byte*) p + offset);

    internal static bool Visible(void* dialog, int id) => (Control(dialog, id).Style & 0x10000000) != 0;

    internal static bool Enabled(void* dialog, int id) => (Control(dialog, id).Style & 0x08000000) == 0;
}
