// The program's one application object (MFC's theApp): a CRecalApp made once, the first time the
// module state is asked for, and kept there as the current app (+4), with its main window (+32).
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
        int style = 0x50000000;
        if (!WndPreCreate((CWnd*) frame, ref style))
            return null;
        int h = WindowCreate(WcDialog, 0, *(int*) ((byte*) AfxGetMainWnd() + 288), style, "");
        ((CWnd*) frame)->hWnd = h;
        Windows[h].Object = (int) frame;
        return frame;
    }

    // The app-wide flag the level/frequency calculation page sets when it becomes active (+604);
    // what it switches is not shown.
    internal static void sjp(int pApp, bool flag)
    {
        *(int*) (pApp + 604) = flag ? 1 : 0;
    }
}
