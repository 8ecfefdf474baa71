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

    // The app-wide flag the level/frequency calculation page sets when it becomes active (+604);
    // what it switches is not shown.
    internal static void sjp(int pApp, bool flag)
    {
        *(int*) (pApp + 604) = flag ? 1 : 0;
    }
}
