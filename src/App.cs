// The program's one application object (MFC's theApp): a CRecalApp made once, the first time the
// module state is asked for, and kept there as the current app (+4), with its main window (+32).
// Then the program's start, which MFC's WinMain and the app's InitInstance would take.
internal unsafe partial class Module1
{
    private static CRuntimeClass* classRecalApp;

    internal static CRuntimeClass* RecalAppGetThisClass() => ClassRecord(ref classRecalApp, "CRecalApp", 612, CmdTargetGetThisClass());

    internal static void TheAppConstruct(byte* moduleState)
    {
        CRecalApp* app = (CRecalApp*) malloc(612);
        *(int*) app = (int) RecalAppGetThisClass();
        *(int*) (moduleState + 4) = (int) app;
        *(int*) ((byte*) app + 32) = (int) MDIFrameCreate();
    }

    private static CRuntimeClass* classChildFrame;

    // A CChildFrame (base CMDIChildWnd) with its window in the main frame's MDI client, in the style
    // its PreCreateWindow gives, as the document template makes one for each document.
    internal static CChildFrame* ChildFrameCreate()
    {
        CChildFrame* frame = (CChildFrame*) malloc(228);
        *(int*) frame = (int) ClassRecord(ref classChildFrame, "CChildFrame", 228, ChildFrameGetBaseClass(),
            preCreateWindow: (delegate*<CChildFrame*, tagCREATESTRUCTA*, int>) &ChildFramePreCreateWindow);
        return WndCreateEx((CWnd*) frame, 0, *(int*) ((byte*) AfxGetMainWnd() + 288), 0x50000000) != 0 ? frame : null;
    }

    // The app-wide flag the level/frequency calculation page sets when it becomes active (+604);
    // what it switches is not shown.
    internal static void RecalAppSetFlag(int pApp, bool flag)
    {
        *(int*) (pApp + 604) = flag ? 1 : 0;
    }

    // The main frame's menu resource: its menus, each with the item ids the app's code looks up (0 a
    // separator); the files name no item of the last one.
    private static readonly uint[][] MainFrameMenu = { new uint[] { 32818 }, new uint[] { 32800, 0, 32824, 0, 32826 }, new uint[0] };

    // The start: the app and its MDI main frame (from the module state), the frame's menu bar loaded
    // from its resource, a new document with its view in a child frame made the active one, as the
    // document template opens them, then the main frame shown. Nothing is drawn and no user is
    // there, so no message loop follows.
    internal static CRecalView* TheAppInitInstance(out CRecalDoc* document)
    {
        CMDIFrameWnd* main = (CMDIFrameWnd*) AfxGetMainWnd();
        HMENU__* bar = CreateMenu();
        foreach (uint[] items in MainFrameMenu)
        {
            HMENU__* popup = CreateMenu();
            foreach (uint id in items)
                AppendMenuA(popup, id == 0 ? 0x800u : 0, id, null);
            AppendMenuA(bar, 0x10, (uint) (nint) popup, null);
        }
        SetMenu(((CWnd*) main)->hWnd, bar);

        // The document's default title is MFC's, as no document string names it.
        document = (CRecalDoc*) ((delegate*<CObject*>) RecalDocGetThisClass()->m_pfnCreateObject)();
        CStringSet(DocGetTitle((CDocument*) document), "Untitled");
        CChildFrame* child = ChildFrameCreate();
        CRecalView* view = (CRecalView*) ((delegate*<CObject*>) RecalViewGetThisClass()->m_pfnCreateObject)();
        WndCreateEx((CWnd*) view, 0xE900, ((CWnd*) child)->hWnd, 0x50000000);
        *(int*) ((byte*) view + 128) = (int) document;
        MDIFrameWndMDIActivate(main, (CWnd*) child);

        WndShowWindow((CWnd*) main, 1);
        UpdateWindow(((CWnd*) main)->hWnd);
        return view;
    }
}
