// Stand-in for MFC: class records (CRuntimeClass, carrying the virtual functions the stand-in calls),
// message maps, the module state, exceptions, the window classes over the user32 stand-in (dialogs
// from templates, UpdateData and DDX/DDV), property pages and sheets, and the CString, CArray and
// CArchive pieces the files call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Size = 88)]
internal struct CRuntimeClass
{
    [FieldOffset(0)] internal int m_lpszClassName;
    [FieldOffset(4)] internal int m_nObjectSize;
    [FieldOffset(8)] internal uint m_wSchema;
    [FieldOffset(16)] internal int m_pBaseClass;
    [FieldOffset(20)] internal int m_pNextClass;
    [FieldOffset(32)] internal nint m_pfnCreateObject;
    [FieldOffset(40)] internal nint Serialize;
    // Virtual functions; a zero slot is taken from the base class.
    [FieldOffset(48)] internal nint DoDataExchange;
    [FieldOffset(56)] internal nint OnInitDialog;
    [FieldOffset(64)] internal nint OnSetActive;
    [FieldOffset(72)] internal nint OnKillActive;
    [FieldOffset(80)] internal nint PreCreateWindow;
}

// A message map: the base class's map and the entry table (only its zero terminator).
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct AFX_MSGMAP
{
    [FieldOffset(0)] internal int pBaseMap;
    [FieldOffset(4)] internal int lpEntries;
}

internal sealed class ArchiveException : Exception
{
    internal readonly int m_cause;
    internal ArchiveException(int cause) : base("archive exception " + cause) { m_cause = cause; }
}

internal sealed class InvalidArgException : Exception { }

internal sealed class MemoryException : Exception { }

internal sealed class OleException : Exception
{
    internal readonly int m_sc;
    internal OleException(int sc) : base("OLE exception " + sc) { m_sc = sc; }
}

// The user exception a failed DDV throws; UpdateData catches it.
internal sealed class UserException : Exception { }

internal unsafe partial class Module1
{
    // ---- class records and message maps ----

    internal static CRuntimeClass* ClassRecord(ref CRuntimeClass* slot, string name, int size, CRuntimeClass* baseClass,
        void* create = null, void* doDataExchange = null, void* onInitDialog = null, void* onSetActive = null, void* onKillActive = null,
        void* preCreateWindow = null)
    {
        if (slot != null)
            return slot;
        CRuntimeClass* c = (CRuntimeClass*) malloc(88);
        sbyte* text = (sbyte*) malloc((uint) name.Length + 1);
        AnsiCopy(text, name);
        c->m_lpszClassName = (int) text;
        c->m_nObjectSize = size;
        c->m_wSchema = 0xFFFF;
        c->m_pBaseClass = (int) baseClass;
        c->m_pfnCreateObject = (nint) create;
        c->DoDataExchange = (nint) doDataExchange;
        c->OnInitDialog = (nint) onInitDialog;
        c->OnSetActive = (nint) onSetActive;
        c->OnKillActive = (nint) onKillActive;
        c->PreCreateWindow = (nint) preCreateWindow;
        return slot = c;
    }

    internal static nint VirtualSlot(void* obj, int offset)
    {
        for (CRuntimeClass* c = (CRuntimeClass*) *(int*) obj; c != null; c = (CRuntimeClass*) c->m_pBaseClass)
        {
            nint f = *(nint*) ((byte*) c + offset);
            if (f != 0)
                return f;
        }
        return 0;
    }

    internal static AFX_MSGMAP* MessageMap(ref AFX_MSGMAP* slot, AFX_MSGMAP* baseMap)
    {
        if (slot == null)
        {
            AFX_MSGMAP* map = (AFX_MSGMAP*) malloc(8);
            map->pBaseMap = (int) baseMap;
            map->lpEntries = (int) malloc(24);
            slot = map;
        }
        return slot;
    }

    private static CRuntimeClass* classObject, classCmdTarget, classWnd, classDialog, classPropertyPage, classPropertySheet;
    private static CRuntimeClass* classFrameWnd, classMDIChildWnd, classDocument, classView;

    internal static CRuntimeClass* ObjectGetThisClass() => ClassRecord(ref classObject, "CObject", 4, null);

    internal static CRuntimeClass* CmdTargetGetThisClass() => ClassRecord(ref classCmdTarget, "CCmdTarget", 32, ObjectGetThisClass());

    internal static CRuntimeClass* WndGetThisClass() => ClassRecord(ref classWnd, "CWnd", 64, CmdTargetGetThisClass(), null,
        (delegate*<CWnd*, CDataExchange*, void>) &WndDoDataExchange, preCreateWindow: (delegate*<CWnd*, tagCREATESTRUCTA*, int>) &WndPreCreateWindow);

    internal static CRuntimeClass* DialogGetThisClass() => ClassRecord(ref classDialog, "CDialog", 168, WndGetThisClass(), null, null, (delegate*<CDialog*, int>) &DialogOnInitDialog);

    internal static CRuntimeClass* PropertyPageGetThisClass() =>
        ClassRecord(ref classPropertyPage, "CPropertyPage", 192, DialogGetThisClass(), null, null, null, (delegate*<CPropertyPage*, int>) &PropertyPageOnSetActive, (delegate*<CPropertyPage*, int>) &PropertyPageOnKillActive);

    internal static CRuntimeClass* PropertySheetGetThisClass() => ClassRecord(ref classPropertySheet, "CPropertySheet", 224, WndGetThisClass());

    internal static CRuntimeClass* FrameWndGetThisClass() => ClassRecord(ref classFrameWnd, "CFrameWnd", 224, WndGetThisClass());

    internal static CRuntimeClass* MDIChildWndGetThisClass() => ClassRecord(ref classMDIChildWnd, "CMDIChildWnd", 228, FrameWndGetThisClass(),
        preCreateWindow: (delegate*<CMDIChildWnd*, tagCREATESTRUCTA*, int>) &MDIChildWndPreCreateWindow);

    internal static CRuntimeClass* DocumentGetThisClass() => ClassRecord(ref classDocument, "CDocument", 128, CmdTargetGetThisClass());

    internal static CRuntimeClass* ViewGetThisClass() => ClassRecord(ref classView, "CView", 128, WndGetThisClass());

    private static CRuntimeClass* classMDIFrameWnd;

    internal static CRuntimeClass* MDIFrameWndGetThisClass() => ClassRecord(ref classMDIFrameWnd, "CMDIFrameWnd", 292, FrameWndGetThisClass());

    private static AFX_MSGMAP* mapWnd, mapDialog, mapPropertyPage, mapPropertySheet;

    internal static AFX_MSGMAP* WndGetThisMessageMap() => MessageMap(ref mapWnd, CmdTargetGetThisMessageMap());

    internal static AFX_MSGMAP* DialogGetThisMessageMap() => MessageMap(ref mapDialog, WndGetThisMessageMap());

    internal static AFX_MSGMAP* PropertyPageGetThisMessageMap() => MessageMap(ref mapPropertyPage, DialogGetThisMessageMap());

    internal static AFX_MSGMAP* PropertySheetGetThisMessageMap() => MessageMap(ref mapPropertySheet, WndGetThisMessageMap());

    private static AFX_MSGMAP* mapCmdTarget, mapWinApp, mapDocument, mapView;

    internal static AFX_MSGMAP* CmdTargetGetThisMessageMap() => MessageMap(ref mapCmdTarget, null);

    internal static AFX_MSGMAP* WinAppGetThisMessageMap() => MessageMap(ref mapWinApp, CmdTargetGetThisMessageMap());

    internal static AFX_MSGMAP* DocumentGetThisMessageMap() => MessageMap(ref mapDocument, CmdTargetGetThisMessageMap());

    internal static AFX_MSGMAP* ViewGetThisMessageMap() => MessageMap(ref mapView, WndGetThisMessageMap());

    // CObject::IsKindOf: walks the object's class and its bases.
    internal static int ObjectIsKindOf(CObject* obj, CRuntimeClass* pClass)
    {
        if (obj == null)
            return 0;
        for (CRuntimeClass* c = (CRuntimeClass*) *(int*) obj; c != null; c = (CRuntimeClass*) c->m_pBaseClass)
            if (c == pClass)
                return 1;
        return 0;
    }

    internal static int ObjectIsKindOf(int obj, CRuntimeClass* pClass) => ObjectIsKindOf((CObject*) obj, pClass);

    // ---- module state and exceptions ----

    private static byte* moduleState;

    // +4 the current app, +8 the head of the class list.
    internal static AFX_MODULE_STATE* AfxGetModuleState()
    {
        if (moduleState == null)
        {
            moduleState = (byte*) malloc(64);
            TheAppConstruct(moduleState);
        }
        return (AFX_MODULE_STATE*) moduleState;
    }

    internal static void AfxClassInit(CRuntimeClass* pNewClass)
    {
        int* head = (int*) ((byte*) AfxGetModuleState() + 8);
        pNewClass->m_pNextClass = *head;
        *head = (int) pNewClass;
    }

    /// <summary>
    /// The archive name argument is dropped in this stub, so the exception carries only the cause,
    /// whereas MFC's CArchiveException also keeps the name in m_strFileName.
    /// </summary>
    internal static void AfxThrowArchiveException(int cause, int lpszArchiveName) => throw new ArchiveException(cause);

    internal static void AfxThrowInvalidArgException() => throw new InvalidArgException();

    internal static void AfxThrowMemoryException() => throw new MemoryException();

    internal static void AfxThrowOleException(int sc) => throw new OleException(sc);

    internal static void AfxTryCleanup()
    {
        // No exception-link chain is kept: .NET exceptions carry themselves.
    }

    // ---- windows: CWnd, CDialog, templates ----

    private static readonly Dictionary<int, (int id, int kind)[]> Templates = new Dictionary<int, (int id, int kind)[]>();

    internal static void DialogTemplate(int idd, params (int id, int kind)[] controls) => Templates[idd] = controls;

    private static int DialogWindowCreate(CWnd* self, int idd, int parentHandle)
    {
        if (!Templates.TryGetValue(idd, out (int id, int kind)[] controls))
            return 0;
        int h = WindowCreate(WcDialog, 0, parentHandle, 0, "");
        // Every control but the second and later buttons of a radio group starts a group.
        foreach ((int id, int kind) c in controls)
            WindowCreate(c.kind, c.id, h, 0x10000000 | (c.kind != WcRadio ? 0x20000 : 0), "");
        WndAttach(self, h);
        ActiveWindow = h;
        return h;
    }

    // CWnd::Attach: the object takes the window, and FromHandle gives the object back.
    internal static void WndAttach(CWnd* self, int hWnd)
    {
        self->hWnd = hWnd;
        Windows[hWnd].Object = (int) self;
    }

    // CDialog::CDialog(UINT, CWnd*): the template id at +64, the parent at +72.
    internal static CDialog* DialogConstruct(CDialog* self, uint nIDTemplate, CWnd* pParentWnd)
    {
        *(int*) self = (int) DialogGetThisClass();
        *(int*) ((byte*) self + 64) = (int) nIDTemplate;
        *(int*) ((byte*) self + 72) = (int) pParentWnd;
        return self;
    }

    // CPropertyPage::CPropertyPage(UINT): m_bFirstSetActive at +168.
    internal static CPropertyPage* PropertyPageConstruct(CPropertyPage* self, uint nIDTemplate)
    {
        DialogConstruct((CDialog*) self, nIDTemplate, null);
        *(int*) self = (int) PropertyPageGetThisClass();
        *(int*) ((byte*) self + 168) = 1;
        return self;
    }

    // A virtual function without arguments (OnInitDialog 56, OnSetActive 64, OnKillActive 72); TRUE
    // where the class has none.
    private static int CallVirtual(void* self, int offset)
    {
        nint f = VirtualSlot(self, offset);
        return f != 0 ? ((delegate*<void*, int>) f)(self) : 1;
    }

    // CWnd::CreateEx: the class's PreCreateWindow may change the style (+32) of the CREATESTRUCT or
    // refuse the window (0); else the window is made in the style it gives, for the object.
    internal static int WndCreateEx(CWnd* self, int id, int parent, int style)
    {
        int* cs = (int*) malloc(48);
        cs[8] = style;
        nint f = VirtualSlot(self, 80);
        bool ok = f == 0 || ((delegate*<CWnd*, tagCREATESTRUCTA*, int>) f)(self, (tagCREATESTRUCTA*) cs) != 0;
        style = cs[8];
        free(cs);
        if (!ok)
            return 0;
        int h = WindowCreate(WcDialog, id, parent, style, "");
        WndAttach(self, h);
        return h;
    }

    // CDialog::Create
    internal static int DialogCreateByTemplateName(CDialog* self, uint nIDTemplate, CWnd* pParentWnd)
    {
        CWnd* parent = (CWnd*) (uint) (nint) pParentWnd;
        if (DialogWindowCreate((CWnd*) self, (int) nIDTemplate, parent != null ? parent->hWnd : 0) == 0)
            return 0;
        *(int*) ((byte*) self + 64) = (int) nIDTemplate;
        CallVirtual(self, 56);
        return 1;
    }

    // CDialog::DoModal: no user is there, so the dialog ends with IDCANCEL unless its own code ended it.
    internal static int DialogDoModal(CDialog* self)
    {
        CWnd* parent = (CWnd*) *(int*) ((byte*) self + 72);
        int h = DialogWindowCreate((CWnd*) self, *(int*) ((byte*) self + 64), parent != null ? parent->hWnd : 0);
        if (h == 0)
            return -1;
        CallVirtual(self, 56);
        int result = Wnd(h) != null && Wnd(h).ModalResult >= 0 ? Wnd(h).ModalResult : 2;
        WndDestroyWindow((CWnd*) self);
        return result;
    }

    // CDialog::EndDialog
    internal static void DialogEndDialog(CDialog* self, int nResult)
    {
        Window w = Wnd(((CWnd*) self)->hWnd);
        if (w != null)
        {
            w.ModalResult = nResult;
            ShowWindow(w.Handle, 0);
        }
    }

    // CDialog::OnInitDialog
    internal static int DialogOnInitDialog(CDialog* self)
    {
        WndUpdateData((CWnd*) self, 0);
        return 1;
    }

    internal static void DialogOnSetFont(CDialog* self, CFont* pFont)
    {
    }

    // CDialog::~CDialog
    internal static void DialogDestruct(CDialog* self) => WndDestroyWindow((CWnd*) self);

    // CWnd::DestroyWindow
    internal static int WndDestroyWindow(CWnd* self)
    {
        if (self->hWnd == 0)
            return 0;
        WindowDestroy(self->hWnd);
        self->hWnd = 0;
        return 1;
    }

    // CWnd::Default: the default window procedure does nothing here.
    internal static int WndDefault(CWnd* self) => 0;

    // CWnd::FromHandle: the attached object, else a temporary CWnd kept with the window.
    internal static CWnd* WndFromHandle(int hWnd)
    {
        Window w = Wnd(hWnd);
        if (w == null)
            return null;
        if (w.Object != 0)
            return (CWnd*) w.Object;
        if (w.Temp == 0)
        {
            CWnd* temp = (CWnd*) malloc(64);
            *(int*) temp = (int) WndGetThisClass();
            temp->hWnd = hWnd;
            w.Temp = (int) temp;
        }
        return (CWnd*) w.Temp;
    }

    internal static CWnd* WndFromHandle(HWND__* hWnd) => WndFromHandle((int) (nint) hWnd);

    // CWnd::GetDlgItem
    internal static CWnd* WndGetDlgItem(CWnd* self, int nID)
    {
        self = Low(self);
        Window w = DlgItem(self->hWnd, nID);
        return w != null ? WndFromHandle(w.Handle) : null;
    }

    // The low 32 bits of an object pointer the files may have read 8 bytes wide.
    internal static CWnd* Low(CWnd* p) => (CWnd*) (uint) (nint) p;

    // CWnd::IsWindowEnabled
    internal static int WndIsWindowEnabled(CWnd* self)
    {
        Window w = Low(self) != null ? Wnd(Low(self)->hWnd) : null;
        return w != null && (w.Style & 0x08000000) == 0 ? 1 : 0;
    }

    // CWnd::EnableWindow
    internal static int WndEnableWindow(CWnd* self, int bEnable) => Low(self) != null ? EnableWindow((HWND__*) Low(self)->hWnd, bEnable) : 0;

    // CWnd::ShowWindow
    internal static int WndShowWindow(CWnd* self, int nCmdShow) => Low(self) != null ? ShowWindow(Low(self)->hWnd, nCmdShow) : 0;

    // CWnd::SetWindowText
    internal static void WndSetWindowText(CWnd* self, sbyte* text)
    {
        Window w = Wnd(self->hWnd);
        if (w != null)
            w.Text = AnsiText(text);
    }

    // CWnd::SetFocus
    internal static CWnd* WndSetFocus(CWnd* self)
    {
        int previous = FocusWindow;
        self = Low(self);
        if (self != null && Wnd(self->hWnd) != null)
            FocusWindow = self->hWnd;
        return WndFromHandle(previous);
    }

    // CWnd::MoveWindow
    internal static void WndMoveWindow(CWnd* self, int x, int y, int nWidth, int nHeight, int bRepaint) =>
        MoveWindow(self->hWnd, x, y, nWidth, nHeight, bRepaint);

    private static sbyte* defaultClassName;

    // CWnd::PreCreateWindow: a default class name at +40.
    internal static int WndPreCreateWindow(CWnd* self, tagCREATESTRUCTA* cs)
    {
        if (*(int*) ((byte*) cs + 40) == 0)
        {
            if (defaultClassName == null)
            {
                defaultClassName = (sbyte*) malloc(8);
                AnsiCopy(defaultClassName, "AfxWnd");
            }
            *(int*) ((byte*) cs + 40) = (int) defaultClassName;
        }
        return 1;
    }

    // CMDIChildWnd::PreCreateWindow: the default frame class name, WS_CHILD kept.
    internal static int MDIChildWndPreCreateWindow(CMDIChildWnd* self, tagCREATESTRUCTA* cs)
    {
        *(int*) ((byte*) cs + 32) |= 0x40000000;
        return WndPreCreateWindow((CWnd*) self, cs);
    }

    // CFrameWnd::~CFrameWnd
    internal static void FrameWndDestruct(CFrameWnd* self) => WndDestroyWindow((CWnd*) self);

    // CWnd::CenterWindow: over the owner, else over the 1280x1024 screen.
    internal static void WndCenterWindow(CWnd* self, int pAlternateOwner)
    {
        Window w = Wnd(self->hWnd);
        if (w == null)
            return;
        // The pAlternateOwner argument is ignored in this stub, which always centres over the
        // window's parent or the fixed screen; MFC centres over the alternate owner when one is
        // given.
        Window owner = Wnd(w.Parent);
        int width = w.Right - w.Left, height = w.Bottom - w.Top;
        int cx = owner != null ? (owner.Left + owner.Right) / 2 : 640, cy = owner != null ? (owner.Top + owner.Bottom) / 2 : 512;
        MoveWindow(w.Handle, cx - width / 2, cy - height / 2, width, height, 0);
    }

    // CComboBox::GetLBText
    internal static void ComboBoxGetLBText(CComboBox* self, int nIndex, ATL.CStringT* rString)
    {
        Window w = Wnd(((CWnd*) self)->hWnd);
        CStringSet(rString, w != null && nIndex >= 0 && nIndex < w.Items.Count ? w.Items[nIndex] : "");
    }

    private static int dialogBrush;

    // CPropertyPage::OnCtlColor: the dialog background brush.
    internal static HBRUSH__* PropertyPageOnCtlColor(CPropertyPage* self, CDC* pDC, CWnd* pWnd, uint nCtlColor)
    {
        if (dialogBrush == 0)
            dialogBrush = (int) (nint) CreateSolidBrush(0xF0F0F0);
        return (HBRUSH__*) dialogBrush;
    }

    // An MDI frame window, hidden until the start shows it, with its MDI client (handle at +288), a
    // tool bar (59392) and a status bar (59393), as the main window of the app.
    internal static CMDIFrameWnd* MDIFrameCreate()
    {
        CMDIFrameWnd* frame = (CMDIFrameWnd*) malloc(292);
        *(int*) frame = (int) MDIFrameWndGetThisClass();
        int h = WindowCreate(WcDialog, 0, 0, 0, "");
        ActiveWindow = h;
        WndAttach((CWnd*) frame, h);
        Windows[h].Right = 1024;
        Windows[h].Bottom = 768;
        *(int*) ((byte*) frame + 288) = WindowCreate(WcStatic, 0xE900, h, 0x10000000, "");
        WindowCreate(WcStatic, 59392, h, 0x10000000, "");
        WindowCreate(WcStatic, 59393, h, 0x10000000, "");
        return frame;
    }

    // CWinThread's active window (+36), else its main window (+32), of the current app.
    internal static CWnd* AfxGetMainWnd()
    {
        int app = *(int*) ((byte*) AfxGetModuleState() + 4);
        if (app == 0)
            return null;
        return (CWnd*) (*(int*) (app + 36) != 0 ? *(int*) (app + 36) : *(int*) (app + 32));
    }

    // CMDIFrameWnd::MDIGetActive
    internal static CMDIChildWnd* MDIFrameWndMDIGetActive(CMDIFrameWnd* self, int pbMaximized) =>
        (CMDIChildWnd*) WndFromHandle(SendMessageA(*(int*) ((byte*) self + 288), 0x229, 0, 0));

    // CWinThread::ProcessMessageFilter: nothing is filtered.
    internal static int WinThreadProcessMessageFilter(CWinThread* self, int code, tagMSG* lpMsg) => 0;

    // CCmdTarget::EndWaitCursor on the app: one wait fewer (count at +608).
    internal static void CmdTargetEndWaitCursor(int pApp)
    {
        // Only the counter changes here. In MFC, EndWaitCursor goes through the app's
        // DoWaitCursor(-1), which also puts the normal cursor back.
        if (*(int*) (pApp + 608) > 0)
            (*(int*) (pApp + 608))--;
    }

    // CWnd::GetStyle
    internal static uint WndGetStyle(CWnd* self) => (uint) (Wnd(self->hWnd)?.Style ?? 0);

    // CWnd::GetWindowPlacement: flags +4, showCmd +8, min and max points +12/+20, normal rect +28.
    internal static int WndGetWindowPlacement(CWnd* self, tagWINDOWPLACEMENT* lpwndpl)
    {
        Window w = Wnd(self->hWnd);
        if (w == null)
            return 0;
        int* p = (int*) lpwndpl;
        p[1] = 0;
        p[2] = (w.Style & 0x20000000) != 0 ? 2 : (w.Style & 0x10000000) != 0 ? 1 : 0;
        p[3] = p[4] = p[5] = p[6] = -1;
        SetRect((tagRECT*) (p + 7), w.Left, w.Top, w.Right, w.Bottom);
        return 1;
    }

    // CWnd::GetDescendantWindow: a child with the id, searched depth-first.
    internal static CWnd* WndGetDescendantWindow(HWND__* hWnd, int nID, int bOnlyPerm)
    {
        // Each child's whole subtree is searched before the next sibling is looked at, so a deeper
        // match under an earlier child wins. MFC's GetDescendantWindow first looks for the id
        // among the direct children and only then descends.
        foreach (Window child in Children((int) (nint) hWnd))
        {
            if (child.Id == nID && (bOnlyPerm == 0 || child.Object != 0))
                return WndFromHandle(child.Handle);
            CWnd* found = WndGetDescendantWindow((HWND__*) child.Handle, nID, bOnlyPerm);
            if (found != null)
                return found;
        }
        return null;
    }

    private static readonly Dictionary<int, int> tempMenus = new Dictionary<int, int>();

    // CMenu::FromHandle: a CMenu with the handle at +4, null for a null handle.
    internal static CMenu* MenuFromHandle(HMENU__* hMenu)
    {
        int h = (int) (nint) hMenu;
        if (h == 0)
            return null;
        if (!tempMenus.TryGetValue(h, out int menu))
        {
            tempMenus[h] = menu = (int) malloc(8);
            *(int*) (menu + 4) = h;
        }
        return (CMenu*) menu;
    }

    // ---- UpdateData, DDX and DDV ----

    internal static string LastDdvMessage;

    // CWnd::UpdateData: CDataExchange {save +0, dialog +4, last control +8, edit flag +12}.
    internal static int WndUpdateData(CWnd* self, int bSaveAndValidate)
    {
        int* dx = (int*) malloc(16);
        dx[0] = bSaveAndValidate;
        dx[1] = (int) self;
        try
        {
            nint f = VirtualSlot(self, 48);
            if (f != 0)
                ((delegate*<CWnd*, CDataExchange*, void>) f)(self, (CDataExchange*) dx);
            return 1;
        }
        catch (UserException)
        {
            return 0;
        }
        finally
        {
            free(dx);
        }
    }

    private static Window DdxPrepare(CDataExchange* pDX, int nIDC, bool edit)
    {
        CWnd* dialog = (CWnd*) *(int*) ((byte*) pDX + 4);
        Window w = DlgItem(dialog->hWnd, nIDC);
        if (w == null)
            throw new InvalidOperationException("dialog has no control " + nIDC);
        *(int*) ((byte*) pDX + 8) = w.Handle;
        *(int*) ((byte*) pDX + 12) = edit ? 1 : 0;
        return w;
    }

    // CDataExchange::Fail: the message is recorded, the last control focused.
    private static void DdxFail(CDataExchange* pDX, string message)
    {
        // MFC's DDV routines show the failure text in a message box before the exchange fails;
        // this stub only stores it in LastDdvMessage.
        LastDdvMessage = message;
        FocusWindow = *(int*) ((byte*) pDX + 8);
        throw new UserException();
    }

    private static bool DdxSaving(CDataExchange* pDX) => *(int*) pDX != 0;

    internal static void DDX_Text(CDataExchange* pDX, int nIDC, ATL.CStringT* value)
    {
        Window w = DdxPrepare(pDX, nIDC, true);
        if (DdxSaving(pDX))
            CStringSet(value, w.Text);
        else
            w.Text = CStringGet(value);
    }

    internal static void DDX_Text(CDataExchange* pDX, int nIDC, int* value)
    {
        Window w = DdxPrepare(pDX, nIDC, true);
        if (!DdxSaving(pDX))
            w.Text = (*value).ToString(CultureInfo.InvariantCulture);
        else if (!int.TryParse(w.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out *value))
            DdxFail(pDX, "Please enter an integer.");
    }

    internal static void DDX_Text(CDataExchange* pDX, int nIDC, double* value)
    {
        Window w = DdxPrepare(pDX, nIDC, true);
        if (!DdxSaving(pDX))
            w.Text = (*value).ToString("G15", CultureInfo.InvariantCulture);
        else if (!double.TryParse(w.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out *value))
            DdxFail(pDX, "Please enter a number.");
    }

    // The radio group: the first button and the following ones up to the next group start.
    internal static void DDX_Radio(CDataExchange* pDX, int nIDC, int* value)
    {
        Window first = DdxPrepare(pDX, nIDC, false);
        List<Window> siblings = Children(first.Parent);
        int start = siblings.IndexOf(first);
        if (DdxSaving(pDX))
            *value = -1;
        for (int i = start; i < siblings.Count && (i == start || (siblings[i].Style & 0x20000) == 0); i++)
        {
            if (!DdxSaving(pDX))
                siblings[i].Check = i - start == *value ? 1 : 0;
            else if (siblings[i].Check != 0)
                *value = i - start;
        }
    }

    // Subclasses the control: the member gets its handle and FromHandle returns the member.
    internal static void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* rControl)
    {
        if (rControl->hWnd != 0)
            return;
        Window w = DdxPrepare(pDX, nIDC, false);
        rControl->hWnd = w.Handle;
        w.Object = (int) rControl;
    }

    internal static void DDX_Check(CDataExchange* pDX, int nIDC, int* value)
    {
        Window w = DdxPrepare(pDX, nIDC, false);
        if (DdxSaving(pDX))
            *value = w.Check;
        else
            w.Check = *value >= 0 && *value <= 2 ? *value : 0;
    }

    // Saving takes the combo's text; loading selects the matching item, else sets the text.
    internal static void DDX_CBString(CDataExchange* pDX, int nIDC, ATL.CStringT* value)
    {
        Window w = DdxPrepare(pDX, nIDC, false);
        if (DdxSaving(pDX))
        {
            CStringSet(value, w.Kind == WcDropList ? (w.CurSel >= 0 ? w.Items[w.CurSel] : "") : w.Text);
        }
        else if (SendMessageA(w.Handle, 333, uint.MaxValue, (int) CStringGetString((ATL.CSimpleStringT*) value)) < 0)
        {
            w.Text = CStringGet(value);
        }
    }

    internal static void DDV_MinMaxUInt(CDataExchange* pDX, uint value, uint minVal, uint maxVal)
    {
        if (DdxSaving(pDX) && (value < minVal || value > maxVal))
            DdxFail(pDX, "Please enter an integer between " + minVal + " and " + maxVal + ".");
    }

    internal static void DDV_MaxChars(CDataExchange* pDX, ATL.CStringT* value, int nChars)
    {
        if (DdxSaving(pDX))
        {
            if (CStringGetLength((ATL.CSimpleStringT*) value) > nChars)
                DdxFail(pDX, "Enter no more than " + nChars + " characters.");
        }
        else
        {
            SendMessageA(*(int*) ((byte*) pDX + 8), Wnd(*(int*) ((byte*) pDX + 8))?.Kind == WcCombo ? 0x141u : 0xC5u, (uint) nChars, 0);
        }
    }

    internal static void DDV_MinMaxInt(CDataExchange* pDX, int value, int minVal, int maxVal)
    {
        if (DdxSaving(pDX) && (value < minVal || value > maxVal))
            DdxFail(pDX, "Please enter an integer between " + minVal + " and " + maxVal + ".");
    }

    internal static void DDV_MinMaxDouble(CDataExchange* pDX, double* value, double minVal, double maxVal)
    {
        if (DdxSaving(pDX) && (*value < minVal || *value > maxVal))
            DdxFail(pDX, "Please enter a number between " + minVal.ToString(CultureInfo.InvariantCulture) + " and "
                + maxVal.ToString(CultureInfo.InvariantCulture) + ".");
    }

    // ---- property pages and sheets ----

    internal sealed class Sheet
    {
        internal List<int> Pages = new List<int>();
        internal int Active;
    }

    internal static readonly Dictionary<int, Sheet> Sheets = new Dictionary<int, Sheet>();

    internal static Sheet SheetOf(CPropertySheet* sheet)
    {
        if (!Sheets.TryGetValue((int) sheet, out Sheet s))
            Sheets[(int) sheet] = s = new Sheet();
        return s;
    }

    // CPropertySheet::AddPage
    internal static void SheetAddPage(CPropertySheet* self, CPropertyPage* page) => SheetOf(self).Pages.Add((int) page);

    // CPropertySheet::CPropertySheet
    internal static CPropertySheet* SheetConstruct(CPropertySheet* self)
    {
        *(int*) self = (int) PropertySheetGetThisClass();
        return self;
    }

    // CPropertySheet::Create: a sheet window in the style its class's PreCreateWindow gives, with a
    // tab control, each page's window in it, and the first page made active.
    internal static int SheetCreate(CPropertySheet* self, CWnd* pParentWnd)
    {
        int h = WndCreateEx((CWnd*) self, 0, pParentWnd != null ? pParentWnd->hWnd : 0, 0x10000000);
        if (h == 0)
            return 0;
        int tab = WindowCreate(WcTab, 0x3020, h, 0x10000000, "");
        Sheet sheet = SheetOf(self);
        // Every page's window is created, and its OnInitDialog run, when the sheet is created. A
        // real property sheet creates a page's window only when that page is first activated,
        // unless the page asks to be created early.
        foreach (int page in sheet.Pages)
        {
            Windows[tab].Items.Add("");
            DialogWindowCreate((CWnd*) page, *(int*) (page + 64), h);
            CallVirtual((void*) page, 56);
        }
        ActiveWindow = h;
        sheet.Active = 0;
        if (sheet.Pages.Count > 0)
            CallVirtual((void*) sheet.Pages[0], 64);
        return 1;
    }

    // CPropertySheet::SetActivePage, as a user's tab click: the active page's OnKillActive may refuse
    // to be left; else the new page's OnSetActive runs and it becomes the active page.
    internal static int SheetSetActivePage(CPropertySheet* self, int nPage)
    {
        Sheet sheet = SheetOf(self);
        if (nPage < 0 || nPage >= sheet.Pages.Count || CallVirtual(SheetGetActivePage(self), 72) == 0)
            return 0;
        sheet.Active = nPage;
        CallVirtual((void*) sheet.Pages[nPage], 64);
        return 1;
    }

    // CPropertySheet::GetActivePage
    internal static CPropertyPage* SheetGetActivePage(CPropertySheet* self)
    {
        Sheet s = SheetOf(self);
        return s.Active < s.Pages.Count ? (CPropertyPage*) s.Pages[s.Active] : null;
    }

    // CPropertySheet::PreTranslateMessage: no page switching keys are modelled.
    internal static int SheetPreTranslateMessage(CPropertySheet* self, tagMSG* pMsg) => 0;

    // CPropertyPage::OnSetActive
    internal static int PropertyPageOnSetActive(CPropertyPage* self)
    {
        if (*(int*) ((byte*) self + 168) != 0)
            *(int*) ((byte*) self + 168) = 0;
        else
            WndUpdateData((CWnd*) self, 0);
        return 1;
    }

    // CPropertyPage::OnKillActive
    internal static int PropertyPageOnKillActive(CPropertyPage* self) => WndUpdateData((CWnd*) self, 1);

    // ---- CString: the char pointer at +0, a header {manager, length, allocated, refs} before it ----

    private static sbyte* EmptyChars()
    {
        if (nilString == null)
            nilString = (sbyte*) malloc(17) + 16;
        return nilString;
    }

    private static sbyte* nilString;

    // CSimpleStringT::GetLength
    internal static int CStringGetLength(ATL.CSimpleStringT* str) => *(int*) str == 0 ? 0 : *(int*) (*(int*) str - 12);

    // CSimpleStringT::GetString
    internal static sbyte* CStringGetString(ATL.CSimpleStringT* str) => *(int*) str == 0 ? EmptyChars() : (sbyte*) *(int*) str;

    internal static void CStringSetChars(ATL.CStringT* str, sbyte* chars, int length)
    {
        int old = *(int*) str;
        int block = 0;
        if (length > 0)
        {
            block = (int) malloc((uint) length + 17) + 16;
            *(int*) (block - 16) = (int) AtlStringMgrGetInstance();
            *(int*) (block - 12) = length;
            *(int*) (block - 8) = length;
            *(int*) (block - 4) = 1;
            Buffer.MemoryCopy(chars, (void*) block, length, length);
        }
        *(int*) str = block;
        if (old != 0)
            free((void*) (old - 16));
    }

    internal static void CStringSet(ATL.CStringT* str, string text)
    {
        sbyte* chars = stackalloc sbyte[text.Length + 1];
        AnsiCopy(chars, text);
        CStringSetChars(str, chars, text.Length);
    }

    internal static string CStringGet(ATL.CStringT* str) => new string(CStringGetString((ATL.CSimpleStringT*) str), 0, CStringGetLength((ATL.CSimpleStringT*) str));

    internal static ATL.CStringT* CStringConstruct(ATL.CStringT* str)
    {
        *(int*) str = 0;
        return str;
    }

    internal static ATL.CStringT* CStringConstruct(ATL.CStringT* dst, ATL.CStringT* src)
    {
        *(int*) dst = 0;
        CStringSetChars(dst, CStringGetString((ATL.CSimpleStringT*) src), CStringGetLength((ATL.CSimpleStringT*) src));
        return dst;
    }

    internal static void CStringDestruct(ATL.CStringT* str) => CStringSetChars(str, null, 0);

    internal static ATL.CStringT* CStringAssign(ATL.CStringT* dst, ATL.CStringT* src)
    {
        if (dst != src)
            CStringSetChars(dst, CStringGetString((ATL.CSimpleStringT*) src), CStringGetLength((ATL.CSimpleStringT*) src));
        return dst;
    }

    // CStringT::Compare: byte-wise, as strcmp.
    internal static int CStringCompare(ATL.CStringT* str, sbyte* psz)
    {
        byte* a = (byte*) CStringGetString((ATL.CSimpleStringT*) str);
        byte* b = (byte*) psz;
        while (*a != 0 && *a == *b)
        {
            a++;
            b++;
        }
        return *a - *b;
    }

    // CSimpleStringT::GetAt and operator[]: 0..length, else E_INVALIDARG.
    internal static sbyte CStringGetAt(ATL.CSimpleStringT* str, int iChar)
    {
        if (iChar < 0 || iChar > CStringGetLength(str))
            AfxThrowInvalidArgException();
        return CStringGetString(str)[iChar];
    }

    internal static sbyte CStringItem(ATL.CSimpleStringT* str, int iChar) => CStringGetAt(str, iChar);

    // CSimpleStringT::SetAt
    internal static void CStringSetAt(ATL.CSimpleStringT* str, int iChar, sbyte ch)
    {
        if (iChar < 0 || iChar >= CStringGetLength(str))
            AfxThrowInvalidArgException();
        CStringGetString(str)[iChar] = ch;
    }

    internal static ATL.IAtlStringMgr* AfxGetStringManager() => AtlStringMgrGetInstance();

    // CStringT::ReverseFind
    internal static int CStringReverseFind(ATL.CStringT* str, int ch)
    {
        sbyte* chars = CStringGetString((ATL.CSimpleStringT*) str);
        for (int i = CStringGetLength((ATL.CSimpleStringT*) str) - 1; i >= 0; i--)
            if (chars[i] == (sbyte) ch)
                return i;
        return -1;
    }

    internal static void CStringEmpty(ATL.CSimpleStringT* str) => CStringSetChars((ATL.CStringT*) str, null, 0);

    internal static bool CStringIsEmpty(ATL.CSimpleStringT* str) => CStringGetLength(str) == 0;

    // ---- CArray family: data +4, size +8, max +12, grow-by +16 ----

    private static void ArraySetSize(int* a, int nNewSize, int nGrowBy, int elementSize, bool strings)
    {
        if (nNewSize < 0)
            AfxThrowInvalidArgException();
        if (nGrowBy >= 0)
            a[4] = nGrowBy;
        if (strings)
            for (int i = nNewSize; i < a[2]; i++)
                CStringDestruct((ATL.CStringT*) (a[1] + i * 4));
        if (nNewSize == 0)
        {
            free((void*) a[1]);
            a[1] = a[2] = a[3] = 0;
            return;
        }
        if (nNewSize > a[3])
        {
            int grow = a[4] != 0 ? a[4] : Math.Clamp(a[2] / 8, 4, 1024);
            int max = a[1] == 0 ? Math.Max(nNewSize, a[4]) : Math.Max(nNewSize, a[3] + grow);
            byte* data = (byte*) malloc((uint) (max * elementSize));
            if (data == null)
                AfxThrowMemoryException();
            if (a[1] != 0)
            {
                Buffer.MemoryCopy((void*) a[1], data, (long) max * elementSize, (long) a[2] * elementSize);
                free((void*) a[1]);
            }
            a[1] = (int) data;
            a[3] = max;
        }
        else if (nNewSize > a[2])
        {
            new Span<byte>((byte*) a[1] + a[2] * elementSize, (nNewSize - a[2]) * elementSize).Clear();
        }
        a[2] = nNewSize;
    }

    // CArray<double,double>::SetSize
    internal static void DoubleArraySetSize(CArray<double, double>* self, int nNewSize, int nGrowBy) => ArraySetSize((int*) self, nNewSize, nGrowBy, 8, false);

    // CStringArray::SetSize
    internal static void StringArraySetSize(CStringArray* self, int nNewSize, int nGrowBy) => ArraySetSize((int*) self, nNewSize, nGrowBy, 4, true);

    // CUIntArray::SetSize
    internal static void UIntArraySetSize(CUIntArray* self, int nNewSize, int nGrowBy) => ArraySetSize((int*) self, nNewSize, nGrowBy, 4, false);

    // CByteArray::SetSize
    internal static void ByteArraySetSize(CByteArray* self, int nNewSize, int nGrowBy) => ArraySetSize((int*) self, nNewSize, nGrowBy, 1, false);

    // CArray SetSize of the measure page's result arrays (only emptied).
    internal static void ResultArraySetSize(qp* self, int nNewSize, int nGrowBy) => ArraySetSize((int*) self, nNewSize, nGrowBy, 4, false);

    // CStringArray::SetAtGrow
    internal static void StringArraySetAtGrow(CStringArray* self, int nIndex, sbyte* s)
    {
        if (nIndex < 0)
            AfxThrowInvalidArgException();
        if (nIndex >= *(int*) ((byte*) self + 8))
            StringArraySetSize(self, nIndex + 1, -1);
        ATL.CStringT* element = (ATL.CStringT*) (*(int*) ((byte*) self + 4) + nIndex * 4);
        CStringSetChars(element, s, (int) CharTraitsLength(s));
    }

    internal static void StringArraySetAtGrow(CStringArray* self, int nIndex, ATL.CStringT* s) => StringArraySetAtGrow(self, nIndex, CStringGetString((ATL.CSimpleStringT*) s));

    // ---- CFile and CArchive: the mode at +24 (bit 0 = loading), the CFile at +36, its name at +20 ----

    private static readonly Dictionary<int, FileStream> Files = new Dictionary<int, FileStream>();

    // CFile::Open for reading, or with modeCreate|modeWrite; null when it fails.
    internal static CFile* FileOpen(string path, bool write)
    {
        FileStream stream;
        try
        {
            stream = write ? new FileStream(path, FileMode.Create, FileAccess.Write) : new FileStream(path, FileMode.Open, FileAccess.Read);
        }
        catch (IOException)
        {
            return null;
        }
        CFile* file = (CFile*) malloc(16);
        Files[(int) file] = stream;
        CStringSet((ATL.CStringT*) ((byte*) file + 8), path);
        return file;
    }

    internal static void FileClose(CFile* file)
    {
        if (Files.Remove((int) file, out FileStream stream))
            stream.Dispose();
        CStringDestruct((ATL.CStringT*) ((byte*) file + 8));
        free(file);
    }

    // CArchive::CArchive(CFile*, UINT nMode): an empty map of written objects.
    internal static CArchive* ArchiveConstruct(CArchive* self, CFile* file, uint nMode)
    {
        archiveMaps.Remove((int) self);
        self->m_nMode = (int) nMode;
        *(int*) ((byte*) self + 36) = (int) file;
        CStringConstruct((ATL.CStringT*) ((byte*) self + 20), (ATL.CStringT*) ((byte*) file + 8));
        return self;
    }

    // CArchive::Close
    internal static void ArchiveClose(CArchive* self)
    {
        Files[*(int*) ((byte*) self + 36)].Flush();
        CStringDestruct((ATL.CStringT*) ((byte*) self + 20));
    }

    private static FileStream ArchiveStream(CArchive* ar) => Files[*(int*) ((byte*) (uint) (nint) ar + 36)];

    // CArchive::Read: fewer bytes at the end of the file; a storing archive is write only (4).
    internal static uint ArchiveRead(CArchive* ar, void* lpBuf, uint nMax)
    {
        if ((((CArchive*) (uint) (nint) ar)->m_nMode & 1) == 0)
            AfxThrowArchiveException(4, 0);
        FileStream stream = ArchiveStream(ar);
        uint total = 0;
        while (total < nMax)
        {
            int n = stream.Read(new Span<byte>((byte*) lpBuf + total, (int) Math.Min(nMax - total, int.MaxValue)));
            if (n == 0)
                break;
            total += (uint) n;
        }
        return total;
    }

    // CArchive::Write
    internal static void ArchiveWrite(CArchive* ar, void* lpBuf, uint nMax)
    {
        if ((ar->m_nMode & 1) != 0)
            AfxThrowArchiveException(2, 0);
        ArchiveStream(ar).Write(new ReadOnlySpan<byte>(lpBuf, (int) nMax));
    }

    private static void ArchiveReadExact(CArchive* ar, void* buffer, uint count)
    {
        if (ArchiveRead(ar, buffer, count) != count)
            AfxThrowArchiveException(3, 0);
    }

    // CArchive::ReadCount: a WORD, or 0xFFFF and a DWORD.
    internal static uint ArchiveReadCount(CArchive* ar)
    {
        ushort word;
        ArchiveReadExact(ar, &word, 2);
        if (word != 0xFFFF)
            return word;
        uint dword;
        ArchiveReadExact(ar, &dword, 4);
        return dword;
    }

    // CArchive::WriteCount
    internal static void ArchiveWriteCount(CArchive* ar, uint count)
    {
        if (count < 0xFFFF)
        {
            ushort word = (ushort) count;
            ArchiveWrite(ar, &word, 2);
            return;
        }
        ushort tag = 0xFFFF;
        ArchiveWrite(ar, &tag, 2);
        ArchiveWrite(ar, &count, 4);
    }

    // CArchive::operator>>(LONG&)
    internal static CArchive* ArchiveReadLong(CArchive* ar, int* i)
    {
        ArchiveReadExact(ar, i, 4);
        return ar;
    }

    // CArchive::operator<<(LONG)
    internal static CArchive* ArchiveWriteLong(CArchive* ar, int i)
    {
        ArchiveWrite(ar, &i, 4);
        return ar;
    }

    // The CString length prefix: a byte, 0xFF and a WORD, or 0xFF, 0xFFFF and a DWORD.
    internal static void AfxWriteStringLength(CArchive* ar, uint nLength, int bUnicode)
    {
        byte tag = 0xFF;
        ushort word = 0xFFFE;
        if (bUnicode != 0)
        {
            ArchiveWrite(ar, &tag, 1);
            ArchiveWrite(ar, &word, 2);
        }
        if (nLength < 255)
        {
            byte b = (byte) nLength;
            ArchiveWrite(ar, &b, 1);
            return;
        }
        ArchiveWrite(ar, &tag, 1);
        word = nLength < 0xFFFE ? (ushort) nLength : (ushort) 0xFFFF;
        ArchiveWrite(ar, &word, 2);
        if (nLength >= 0xFFFE)
            ArchiveWrite(ar, &nLength, 4);
    }

    private static readonly Dictionary<int, Dictionary<int, int>> archiveMaps = new Dictionary<int, Dictionary<int, int>>();

    // CArchive::WriteObject: 0 for null, the index of an object already stored, else the class
    // (0xFFFF, schema, name length, name, or 0x8000 | its index) followed by the object's Serialize.
    internal static void ArchiveWriteObject(CArchive* ar, CObject* pOb)
    {
        ushort tag = 0;
        if (pOb == null)
        {
            ArchiveWrite(ar, &tag, 2);
            return;
        }
        if (!archiveMaps.TryGetValue((int) ar, out Dictionary<int, int> map))
            archiveMaps[(int) ar] = map = new Dictionary<int, int>();
        if (map.TryGetValue((int) pOb, out int index))
        {
            tag = (ushort) index;
            ArchiveWrite(ar, &tag, 2);
            return;
        }
        CRuntimeClass* c = (CRuntimeClass*) *(int*) pOb;
        if (map.TryGetValue((int) c, out index))
        {
            tag = (ushort) (0x8000 | index);
            ArchiveWrite(ar, &tag, 2);
        }
        else
        {
            tag = 0xFFFF;
            ArchiveWrite(ar, &tag, 2);
            ushort schema = (ushort) c->m_wSchema;
            ArchiveWrite(ar, &schema, 2);
            ushort length = (ushort) AnsiText((sbyte*) c->m_lpszClassName).Length;
            ArchiveWrite(ar, &length, 2);
            ArchiveWrite(ar, (void*) c->m_lpszClassName, length);
            map[(int) c] = map.Count + 1;
        }
        map[(int) pOb] = map.Count + 1;
        nint serialize = VirtualSlot(pOb, 40);
        if (serialize != 0)
            ((delegate*<CObject*, CArchive*, void>) serialize)(pOb, ar);
    }
}
