// The program's property sheets that hold the measure and sensor pages: class records, constructors
// and the busy query the pages ask before they let themselves be left.
internal unsafe partial class Module1
{
    private static CRuntimeClass* classSheetMintern, classSheetSintern;

    internal static CRuntimeClass* sxd() => ClassRecord(ref classSheetMintern, "CSheetMintern", 236, sxc());

    internal static CRuntimeClass* sye() => ClassRecord(ref classSheetSintern, "CSheetSintern", 236, syd(),
        preCreateWindow: (delegate*<CSheetSintern*, tagCREATESTRUCTA*, int>) &syl);

    // The power-meter channel the pages take is at +224; the sheet is busy while +232 is set.
    internal static CSheetMintern* SheetMinternConstruct(CSheetMintern* self) => (CSheetMintern*) SheetOfClass((CPropertySheet*) self, sxd());

    internal static CSheetSintern* SheetSinternConstruct(CSheetSintern* self) => (CSheetSintern*) SheetOfClass((CPropertySheet*) self, sye());

    // The CPropertySheet base part, then the derived class's record.
    internal static CPropertySheet* SheetOfClass(CPropertySheet* self, CRuntimeClass* c)
    {
        SheetConstruct(self);
        *(int*) self = (int) c;
        return self;
    }

    internal static int sxn(CSheetMintern* self) => *(int*) ((byte*) self + 232);
}
