// Stand-in for user32's windows: a table of windows keyed by small positive handles, holding what
// the files set and read (id, parent, kind, text, style, check state, items, scroll state, rectangle,
// timers, focus, the attached CWnd). Nothing is drawn and no user is there.
using System;
using System.Collections.Generic;

internal unsafe partial class Module1
{
    // Control kinds of the dialog templates.
    internal const int WcDialog = 0, WcEdit = 1, WcCombo = 2, WcButton = 3, WcCheck = 4, WcRadioFirst = 5,
        WcRadio = 6, WcStatic = 7, WcScroll = 8, WcList = 9, WcTab = 10, WcDropList = 11;

    internal sealed class Window
    {
        internal int Handle, Id, Parent, Kind, Style, Check, CurSel = -1, LimitText;
        internal string Text = "";
        internal List<string> Items = new List<string>();
        internal int ScrollMin, ScrollMax = 100, ScrollPos, Arrows;
        internal int Left, Top, Right, Bottom;
        internal HashSet<uint> Timers = new HashSet<uint>();
        internal bool Invalid, Erase;
        internal int Object, Temp, ModalResult = -1, ActiveChild, SystemMenu, Menu;
        // CB_SHOWDROPDOWN's list, WM_SETFONT's font, WM_SETREDRAW's switch.
        internal bool DroppedDown, NoRedraw;
        internal int Font;
    }

    internal static readonly Dictionary<int, Window> Windows = new Dictionary<int, Window>();
    private static int nextWindow = 0x100;
    internal static int FocusWindow, ActiveWindow, ClipboardOwner;

    internal static Window Wnd(nint h)
    {
        Windows.TryGetValue((int) h, out Window w);
        return w;
    }

    internal static int WindowCreate(int kind, int id, int parent, int style, string text)
    {
        Window w = new Window { Handle = nextWindow++, Id = id, Parent = parent, Kind = kind, Style = style, Text = text ?? "" };
        // Fixed sizes stand in for what user32 takes from the template or the arguments: 400 by
        // 300 for a dialog and 80 by 20 for a control, each at 0,0.
        w.Right = kind == WcDialog ? 400 : 80;
        w.Bottom = kind == WcDialog ? 300 : 20;
        Windows[w.Handle] = w;
        return w.Handle;
    }

    internal static List<Window> Children(int parent)
    {
        List<Window> list = new List<Window>();
        foreach (Window w in Windows.Values)
            if (w.Parent == parent)
                list.Add(w);
        list.Sort((a, b) => a.Handle.CompareTo(b.Handle));
        return list;
    }

    internal static Window DlgItem(nint dialog, int id)
    {
        foreach (Window w in Children((int) dialog))
            if (w.Id == id)
                return w;
        return null;
    }

    internal static void WindowDestroy(int h)
    {
        foreach (Window child in Children(h))
            WindowDestroy(child.Handle);
        if (!Windows.Remove(h, out Window w))
            return;
        if (w.Temp != 0)
            free((void*) w.Temp);
        // The window that made it comes to the front again.
        if (ActiveWindow == h)
            ActiveWindow = w.Parent;
        if (FocusWindow == h)
            FocusWindow = 0;
    }

    internal static int EnableWindow(HWND__* hWnd, int bEnable)
    {
        Window w = Wnd((int) (nint) hWnd);
        if (w == null)
            return 0;
        int wasDisabled = (w.Style & 0x08000000) != 0 ? 1 : 0;
        w.Style = bEnable != 0 ? w.Style & ~0x08000000 : w.Style | 0x08000000;
        return wasDisabled;
    }

    internal static int ShowWindow(int hWnd, int nCmdShow)
    {
        Window w = Wnd(hWnd);
        if (w == null)
            return 0;
        int wasVisible = (w.Style & 0x10000000) != 0 ? 1 : 0;
        w.Style = nCmdShow != 0 ? w.Style | 0x10000000 : w.Style & ~0x10000000;
        return wasVisible;
    }

    internal static int IsWindowVisible(int hWnd)
    {
        for (Window w = Wnd(hWnd); w != null; w = Wnd(w.Parent))
        {
            if ((w.Style & 0x10000000) == 0)
                return 0;
            if (w.Parent == 0)
                return 1;
        }
        return 0;
    }

    internal static int InvalidateRect(HWND__* hWnd, tagRECT* lpRect, int bErase) => InvalidateRect((int) (nint) hWnd, lpRect, bErase);

    internal static int InvalidateRect(int hWnd, tagRECT* lpRect, int bErase)
    {
        Window w = Wnd(hWnd);
        if (w == null)
            return 0;
        if (lpRect == null || (lpRect->right > lpRect->left && lpRect->bottom > lpRect->top))
        {
            w.Invalid = true;
            w.Erase |= bErase != 0;
        }
        return 1;
    }

    internal static int UpdateWindow(int hWnd)
    {
        Window w = Wnd(hWnd);
        if (w == null)
            return 0;
        // Clears the flag without sending WM_PAINT, which user32 sends for a window that has an
        // update region.
        w.Invalid = false;
        return 1;
    }

    internal static int GetWindowRect(HWND__* hWnd, tagRECT* lpRect)
    {
        Window w = Wnd((int) (nint) hWnd);
        if (w == null)
            return 0;
        // Screen coordinates: the parents' origins are added up.
        int x = 0, y = 0;
        for (Window p = Wnd(w.Parent); p != null; p = Wnd(p.Parent))
        {
            x += p.Left;
            y += p.Top;
        }
        SetRect(lpRect, w.Left + x, w.Top + y, w.Right + x, w.Bottom + y);
        return 1;
    }

    internal static int GetClientRect(int hWnd, tagRECT* lpRect)
    {
        Window w = Wnd(hWnd);
        if (w == null)
            return 0;
        // Gives the whole window size, since no border, caption or menu is taken off as in
        // user32's client area.
        SetRect(lpRect, 0, 0, w.Right - w.Left, w.Bottom - w.Top);
        return 1;
    }

    internal static int MoveWindow(int hWnd, int x, int y, int width, int height, int bRepaint)
    {
        Window w = Wnd(hWnd);
        if (w == null)
            return 0;
        w.Left = x;
        w.Top = y;
        w.Right = x + width;
        w.Bottom = y + height;
        if (bRepaint != 0)
            w.Invalid = true;
        return 1;
    }

    internal static int EnableScrollBar(HWND__* hWnd, uint wSBflags, uint wArrows) => EnableScrollBar((int) (nint) hWnd, wSBflags, wArrows);

    internal static int EnableScrollBar(int hWnd, uint wSBflags, uint wArrows)
    {
        Window w = Wnd(hWnd);
        // Only SB_CTL (2) is kept, so SB_HORZ, SB_VERT and SB_BOTH fail here, though user32
        // accepts them.
        if (w == null || wSBflags != 2)
            return 0;
        w.Arrows = (int) wArrows;
        return 1;
    }

    internal static int SetScrollPos(HWND__* hWnd, int nBar, int nPos, int bRedraw) => SetScrollPos((int) (nint) hWnd, nBar, nPos, bRedraw);

    internal static int SetScrollPos(int hWnd, int nBar, int nPos, int bRedraw)
    {
        Window w = Wnd(hWnd);
        if (w == null || nBar != 2)
            return 0;
        int previous = w.ScrollPos;
        w.ScrollPos = Math.Clamp(nPos, w.ScrollMin, Math.Max(w.ScrollMin, w.ScrollMax));
        return previous;
    }

    internal static int GetScrollPos(int hWnd, int nBar)
    {
        Window w = Wnd(hWnd);
        return w != null && nBar == 2 ? w.ScrollPos : 0;
    }

    internal static int SetScrollRange(int hWnd, int nBar, int nMinPos, int nMaxPos, int bRedraw)
    {
        Window w = Wnd(hWnd);
        if (w == null || nBar != 2)
            return 0;
        w.ScrollMin = nMinPos;
        w.ScrollMax = nMaxPos;
        w.ScrollPos = Math.Clamp(w.ScrollPos, nMinPos, Math.Max(nMinPos, nMaxPos));
        return 1;
    }

    internal static uint SetTimer(int hWnd, uint nIDEvent, uint uElapse, int lpTimerFunc)
    {
        Window w = Wnd(hWnd);
        if (w == null)
            return 0;
        // The timer is only recorded: no WM_TIMER is ever posted and uElapse is ignored.
        w.Timers.Add(nIDEvent);
        return nIDEvent;
    }

    /// <summary>
    /// The callback is dropped, so a TIMERPROC given here is never called.
    /// </summary>
    internal static uint SetTimer(int hWnd, uint nIDEvent, uint uElapse, void* lpTimerFunc) => SetTimer(hWnd, nIDEvent, uElapse, 0);

    internal static int KillTimer(int hWnd, uint uIDEvent)
    {
        Window w = Wnd(hWnd);
        return w != null && w.Timers.Remove(uIDEvent) ? 1 : 0;
    }

    internal static int SendMessageA(HWND__* hWnd, uint Msg, uint wParam, int lParam) => SendMessageA((int) (nint) hWnd, Msg, wParam, lParam);

    internal static int SendMessageA(int hWnd, uint Msg, uint wParam, sbyte* lParam) => SendMessageA(hWnd, Msg, wParam, (int) lParam);

    internal static int SendMessageA(int hWnd, uint Msg, uint wParam, int lParam)
    {
        Window w = Wnd(hWnd);
        // Gives -1 for a handle not in the table, where user32's SendMessage gives 0.
        if (w == null)
            return -1;
        switch (Msg)
        {
            case 11: // WM_SETREDRAW
                w.NoRedraw = wParam == 0;
                return 0;
            case 48: // WM_SETFONT
                w.Font = (int) wParam;
                return 0;
            // With lParam zero, user32 moves the focus to the next or previous control, but this
            // stub then changes nothing.
            case 40: // WM_NEXTDLGCTL with a control handle
                if (lParam != 0 && Wnd((int) wParam) != null)
                    FocusWindow = (int) wParam;
                return 0;
            case 0xC5: // EM_LIMITTEXT
            case 0x141: // CB_LIMITTEXT
                w.LimitText = (int) wParam;
                return 1;
            case 240: // BM_GETCHECK
                return w.Check;
            case 241: // BM_SETCHECK
                w.Check = (int) wParam;
                return 0;
            case 323: // CB_ADDSTRING
            case 384: // LB_ADDSTRING
                // Appended at the end even for a CBS_SORT or LBS_SORT control, which user32 keeps
                // in sorted order.
                w.Items.Add(AnsiText((sbyte*) lParam));
                return w.Items.Count - 1;
            case 330: // CB_INSERTSTRING
            case 385: // LB_INSERTSTRING
            {
                int at = (int) wParam == -1 || (int) wParam > w.Items.Count ? w.Items.Count : (int) wParam;
                w.Items.Insert(at, AnsiText((sbyte*) lParam));
                return at;
            }
            case 324: // CB_DELETESTRING
            case 386: // LB_DELETESTRING
                if (wParam >= (uint) w.Items.Count)
                    return -1;
                w.Items.RemoveAt((int) wParam);
                return w.Items.Count;
            case 326: // CB_GETCOUNT
            case 395: // LB_GETCOUNT
                return w.Items.Count;
            case 327: // CB_GETCURSEL
            case 392: // LB_GETCURSEL
                return w.CurSel;
            case 331: // CB_RESETCONTENT
            case 388: // LB_RESETCONTENT
                w.Items.Clear();
                w.CurSel = -1;
                return 0;
            case 334: // CB_SETCURSEL
            case 390: // LB_SETCURSEL
                w.CurSel = wParam < (uint) w.Items.Count ? (int) wParam : -1;
                // Only WcCombo takes the item as its text, so a WcDropList keeps its old Text.
                // Deselecting with -1 also leaves the text, where a real combo box clears its edit
                // field.
                if (w.CurSel >= 0 && w.Kind == WcCombo)
                    w.Text = w.Items[w.CurSel];
                return w.CurSel;
            case 332: // CB_FINDSTRING
            case 333: // CB_SELECTSTRING
            case 399: // LB_FINDSTRING
            case 344: // CB_FINDSTRINGEXACT
            case 418: // LB_FINDSTRINGEXACT
            {
                string text = AnsiText((sbyte*) lParam);
                int found = -1;
                for (int i = 0; i < w.Items.Count && found < 0; i++)
                {
                    int at = ((int) wParam + 1 + i) % w.Items.Count;
                    bool exact = Msg == 344 || Msg == 418;
                    if (exact ? string.Equals(w.Items[at], text, StringComparison.OrdinalIgnoreCase)
                              : w.Items[at].StartsWith(text, StringComparison.OrdinalIgnoreCase))
                        found = at;
                }
                if (Msg == 333 && found >= 0)
                    SendMessageA(hWnd, 334, (uint) found, 0);
                return found;
            }
            case 325: // CB_DIR: the entries of the folder that match the wildcard
            {
                List<string> names = DirEntries(AnsiText((sbyte*) lParam), wParam, out _, out _);
                if (names == null)
                    return -1;
                w.Items.AddRange(names);
                return w.Items.Count - 1;
            }
            case 546: // WM_MDIACTIVATE, sent to the MDI client
                w.ActiveChild = (int) wParam;
                return 0;
            case 0x229: // WM_MDIGETACTIVE
                return w.ActiveChild;
            case 1140: // PSM_GETTABCONTROL
                foreach (Window child in Children(hWnd))
                    if (child.Kind == WcTab)
                        return child.Handle;
                return 0;
            case 4908: // TCM_GETROWCOUNT
                // Always one row, whatever the number or width of the tabs.
                return 1;
            case 4874: // TCM_GETITEMRECT: tabs of 80 by 20 in one row, FALSE past the last tab
                if (wParam >= (uint) w.Items.Count)
                    return 0;
                SetRect((tagRECT*) lParam, (int) wParam * 80, 0, (int) wParam * 80 + 80, 20);
                return 1;
            case 335: // CB_SHOWDROPDOWN
                w.DroppedDown = wParam != 0;
                return 1;
            case 402: // LB_SETTABSTOPS
                // Tab stops are accepted and dropped.
                return 1;
            case 0x148: // CB_GETLBTEXT
                if (wParam >= (uint) w.Items.Count)
                    return -1;
                AnsiCopy((sbyte*) lParam, w.Items[(int) wParam]);
                return w.Items[(int) wParam].Length;
            case 0x149: // CB_GETLBTEXTLEN
                return wParam < (uint) w.Items.Count ? w.Items[(int) wParam].Length : -1;
            default:
                // WM_USER+1 and the rest go to the window's own handler, which is not modelled.
                return 0;
        }
    }

    internal static HWND__* GetParent(int hWnd) => (HWND__*) (Wnd(hWnd)?.Parent ?? 0);

    internal static HWND__* GetParent(HWND__* hWnd) => GetParent((int) (nint) hWnd);

    internal static HWND__* GetFocus() => (HWND__*) FocusWindow;

    internal static int DispatchMessageA(tagMSG* lpMsg) =>
        SendMessageA(*(int*) lpMsg, *(uint*) ((byte*) lpMsg + 4), *(uint*) ((byte*) lpMsg + 8), *(int*) ((byte*) lpMsg + 12));

    // Lists a real folder in place of the control's items: the files that match the pattern, "[dir]"
    // for folders with DDL_DIRECTORY (0x10); the static control gets the folder and the spec is cut to
    // its pattern.
    internal static int DlgDirListA(int hDlg, sbyte* lpPathSpec, int nIDListBox, int nIDStaticPath, uint uFileType) =>
        DlgDirList(hDlg, lpPathSpec, nIDListBox, nIDStaticPath, uFileType);

    internal static int DlgDirListComboBoxA(int hDlg, sbyte* lpPathSpec, int nIDComboBox, int nIDStaticPath, uint uFileType) =>
        DlgDirList(hDlg, lpPathSpec, nIDComboBox, nIDStaticPath, uFileType);

    private static int DlgDirList(int hDlg, sbyte* lpPathSpec, int nIDList, int nIDStatic, uint uFileType)
    {
        // Unlike user32, the process's current folder is not changed to the listed one.
        List<string> names = DirEntries(AnsiText(lpPathSpec), uFileType, out string folder, out string pattern);
        if (names == null)
            return 0;
        Window list = nIDList != 0 ? DlgItem(hDlg, nIDList) : null;
        if (list != null)
            (list.Items, list.CurSel) = (names, -1);
        Window path = nIDStatic != 0 ? DlgItem(hDlg, nIDStatic) : null;
        if (path != null)
            path.Text = folder;
        AnsiCopy(lpPathSpec, pattern);
        return 1;
    }

    // The files that match the pattern (unless DDL_EXCLUSIVE 0x8000) and "[dir]" for the folders
    // with DDL_DIRECTORY (0x10); null for a folder that does not exist.
    private static List<string> DirEntries(string spec, uint uFileType, out string folder, out string pattern)
    {
        spec = spec.Replace('\\', '/');
        int cut = spec.LastIndexOf('/');
        folder = System.IO.Path.GetFullPath(cut >= 0 ? spec.Substring(0, cut + 1) : ".");
        pattern = cut >= 0 ? spec.Substring(cut + 1) : spec;
        if (pattern.Length == 0)
            pattern = "*";
        if (!System.IO.Directory.Exists(folder))
            return null;
        List<string> names = new List<string>();
        if ((uFileType & 0x8000) == 0)
            foreach (string f in System.IO.Directory.GetFiles(folder, pattern))
                names.Add(System.IO.Path.GetFileName(f));
        // DDL_DRIVES (0x4000) adds no drive entries, and attributes such as hidden or read-only do
        // not filter the files, unlike user32.
        if ((uFileType & 0x10) != 0)
            foreach (string d in System.IO.Directory.GetDirectories(folder))
                names.Add("[" + System.IO.Path.GetFileName(d) + "]");
        names.Sort(StringComparer.OrdinalIgnoreCase);
        return names;
    }

    // GetWindow: 0 first sibling, 1 last, 2 next, 3 previous, 4 owner, 5 first child.
    internal static HWND__* GetWindow(HWND__* hWnd, uint uCmd)
    {
        Window w = Wnd((int) (nint) hWnd);
        if (w == null)
            return null;
        // GW_OWNER gives the parent here, where user32 gives null for a child window, which has no
        // owner.
        if (uCmd == 4)
            return (HWND__*) w.Parent;
        // Siblings run in creation (handle) order, not in z-order as in user32.
        List<Window> list = Children(uCmd == 5 ? w.Handle : w.Parent);
        int at = list.IndexOf(w);
        // Any other command, such as GW_ENABLEDPOPUP (6), falls back to the first sibling.
        int pick = uCmd switch { 0 => 0, 1 => list.Count - 1, 2 => at + 1, 3 => at - 1, _ => 0 };
        return pick >= 0 && pick < list.Count ? (HWND__*) list[pick].Handle : null;
    }

    internal static int IsChild(HWND__* hWndParent, HWND__* hWnd)
    {
        for (Window w = Wnd((int) (nint) hWnd); w != null; w = Wnd(w.Parent))
            if (w.Parent == (int) (nint) hWndParent)
                return 1;
        return 0;
    }

    // CloseWindow minimizes (WS_MINIMIZE 0x20000000).
    internal static int CloseWindow(HWND__* hWnd)
    {
        Window w = Wnd((int) (nint) hWnd);
        if (w == null)
            return 0;
        w.Style |= 0x20000000;
        return 1;
    }

    internal static HWND__* GetActiveWindow() => (HWND__*) (Wnd(ActiveWindow) != null ? ActiveWindow : 0);

    internal static int OpenClipboard(HWND__* hWndNewOwner)
    {
        int owner = (int) (nint) hWndNewOwner;
        if (ClipboardOwner != 0 && ClipboardOwner != owner)
            return 0;
        ClipboardOwner = owner;
        return 1;
    }

    // ---- menus: a table of menus, each a list of items ----

    internal sealed class MenuItem
    {
        internal uint Id, Flags;
        internal string Text = "";
    }

    internal static readonly Dictionary<int, List<MenuItem>> Menus = new Dictionary<int, List<MenuItem>>();
    private static int nextMenu = 0x2000;

    internal static HMENU__* CreateMenu()
    {
        Menus[nextMenu] = new List<MenuItem>();
        return (HMENU__*) nextMenu++;
    }

    private static List<MenuItem> MenuOf(HMENU__* hMenu)
    {
        Menus.TryGetValue((int) (nint) hMenu, out List<MenuItem> items);
        return items;
    }

    // An item by position (MF_BYPOSITION 0x400) or by command, looked for in the popups too.
    private static bool MenuFind(HMENU__* hMenu, uint uItem, uint uFlags, out List<MenuItem> items, out int index)
    {
        items = MenuOf(hMenu);
        index = -1;
        if (items == null)
            return false;
        if ((uFlags & 0x400) != 0)
        {
            index = uItem < (uint) items.Count ? (int) uItem : -1;
            return index >= 0;
        }
        for (int i = 0; i < items.Count; i++)
        {
            if ((items[i].Flags & 0x10) != 0 && MenuFind((HMENU__*) items[i].Id, uItem, uFlags, out List<MenuItem> inner, out int at))
            {
                (items, index) = (inner, at);
                return true;
            }
            if ((items[i].Flags & 0x810) == 0 && items[i].Id == uItem)
            {
                index = i;
                return true;
            }
        }
        return false;
    }

    internal static int AppendMenuA(HMENU__* hMenu, uint uFlags, uint uIDNewItem, sbyte* lpNewItem)
    {
        List<MenuItem> items = MenuOf(hMenu);
        if (items == null)
            return 0;
        // With MF_BITMAP or MF_OWNERDRAW, lpNewItem is still read as text here, as also in
        // ModifyMenuA, whereas user32 takes it as a bitmap handle or item data.
        items.Add(new MenuItem { Id = uIDNewItem, Flags = uFlags & ~0x400u, Text = (uFlags & 0x800) != 0 ? "" : AnsiText(lpNewItem) });
        return 1;
    }

    internal static int ModifyMenuA(HMENU__* hMnu, uint uPosition, uint uFlags, uint uIDNewItem, sbyte* lpNewItem)
    {
        if (!MenuFind(hMnu, uPosition, uFlags, out List<MenuItem> items, out int index))
            return 0;
        items[index] = new MenuItem { Id = uIDNewItem, Flags = uFlags & ~0x400u, Text = (uFlags & 0x800) != 0 ? "" : AnsiText(lpNewItem) };
        return 1;
    }

    internal static int RemoveMenu(HMENU__* hMenu, uint uPosition, uint uFlags)
    {
        if (!MenuFind(hMenu, uPosition, uFlags, out List<MenuItem> items, out int index))
            return 0;
        items.RemoveAt(index);
        return 1;
    }

    internal static int GetMenuItemCount(HMENU__* hMenu) => MenuOf(hMenu)?.Count ?? -1;

    // A popup or a bad position gives 0xFFFFFFFF, a separator 0.
    internal static uint GetMenuItemID(HMENU__* hMenu, int nPos)
    {
        List<MenuItem> items = MenuOf(hMenu);
        if (items == null || nPos < 0 || nPos >= items.Count || (items[nPos].Flags & 0x10) != 0)
            return 0xFFFFFFFF;
        return (items[nPos].Flags & 0x800) != 0 ? 0 : items[nPos].Id;
    }

    internal static uint GetMenuState(HMENU__* hMenu, uint uId, uint uFlags)
    {
        if (!MenuFind(hMenu, uId, uFlags, out List<MenuItem> items, out int index))
            return 0xFFFFFFFF;
        MenuItem item = items[index];
        return (item.Flags & 0x10) != 0 ? (item.Flags & 0xFF) | (uint) (MenuOf((HMENU__*) item.Id).Count << 8) : item.Flags;
    }

    internal static int GetMenuStringA(HMENU__* hMenu, uint uIDItem, sbyte* lpString, int cchMax, uint flags)
    {
        if (!MenuFind(hMenu, uIDItem, flags, out List<MenuItem> items, out int index))
            return 0;
        string text = items[index].Text;
        if (lpString == null)
            return text.Length;
        if (cchMax <= 0)
            return 0;
        text = text.Length >= cchMax ? text.Substring(0, cchMax - 1) : text;
        AnsiCopy(lpString, text);
        return text.Length;
    }

    internal static HMENU__* GetSubMenu(HMENU__* hMenu, int nPos)
    {
        List<MenuItem> items = MenuOf(hMenu);
        return items != null && nPos >= 0 && nPos < items.Count && (items[nPos].Flags & 0x10) != 0 ? (HMENU__*) items[nPos].Id : null;
    }

    // The menu bar of a frame window.
    internal static int SetMenu(int hWnd, HMENU__* hMenu)
    {
        Window w = Wnd(hWnd);
        if (w == null)
            return 0;
        w.Menu = (int) (nint) hMenu;
        return 1;
    }

    internal static HMENU__* GetMenu(int hWnd) => (HMENU__*) (Wnd(hWnd)?.Menu ?? 0);

    // The window's own copy of the system menu, made on the first call; bRevert drops it.
    internal static HMENU__* GetSystemMenu(HWND__* hWnd, int bRevert)
    {
        Window w = Wnd((int) (nint) hWnd);
        if (w == null)
            return null;
        if (bRevert != 0)
        {
            Menus.Remove(w.SystemMenu);
            w.SystemMenu = 0;
            return null;
        }
        if (w.SystemMenu == 0)
        {
            w.SystemMenu = (int) (nint) CreateMenu();
            foreach ((uint id, string text) in new[] { (0xF120u, "&Restore"), (0xF010u, "&Move"), (0xF000u, "&Size"),
                (0xF020u, "Mi&nimize"), (0xF030u, "Ma&ximize"), (0u, ""), (0xF060u, "&Close") })
                Menus[w.SystemMenu].Add(new MenuItem { Id = id, Flags = id == 0 ? 0x800u : 0, Text = text });
        }
        return (HMENU__*) w.SystemMenu;
    }

    internal static string AnsiText(sbyte* s) => s == null ? "" : new string(s);

    internal static void AnsiCopy(sbyte* dst, string text)
    {
        for (int i = 0; i < text.Length; i++)
            dst[i] = (sbyte) text[i];
        dst[text.Length] = 0;
    }
}
