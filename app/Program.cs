// The program's start: the application with its main frame, menu bar, a document and its view, as
// the app's InitInstance sets them going; it prints one line a part that stands, then ends, as
// nothing is drawn and no user is there.
using System;

internal static unsafe class App
{
    private static void Main()
    {
        CRecalView* view = Module1.TheAppInitInstance(out CRecalDoc* document);
        CRecalApp* app = (CRecalApp*) *(int*) ((byte*) Module1.AfxGetModuleState() + 4);
        CWnd* main = Module1.AfxGetMainWnd();
        tagRECT* r = (tagRECT*) Module1.malloc(16);
        Module1.GetWindowRectangle(main, r);
        CMenu* bar = Module1.MenuFromHandle(Module1.GetMenu(main->hWnd));
        string counts = "";
        for (int i = 0; i < Module1.MenuGetMenuItemCount(bar); i++)
            counts += (i > 0 ? ", " : "") + Module1.MenuGetMenuItemCount(Module1.MenuFromHandle(Module1.GetSubMenu(*(HMENU__**) ((byte*) bar + 4), i)));
        Console.WriteLine($"main window: ({r->left}, {r->top})-({r->right}, {r->bottom}), visible {Module1.WndIsVisible(main)}, menus with {counts} items");
        Console.WriteLine($"document: \"{Module1.CStringGet(Module1.DocGetTitle((CDocument*) document))}\", report {Module1.RecalDocGetReportNumber(document)}");
        Console.WriteLine($"view: its document is {(Module1.RecalViewGetDocument(view) == document ? "the one created" : "another")}");
        CWnd* active = (CWnd*) Module1.RecalAppGetActiveFrame(app);
        Console.WriteLine($"active MDI child: {(active != null && Module1.Wnd(((CWnd*) view)->hWnd)?.Parent == active->hWnd ? "the view's frame" : "another")}");
    }
}
