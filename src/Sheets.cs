// The program's property sheets that hold the measure and sensor pages: class records, constructors
// and the busy query the pages ask before they let themselves be left.
internal unsafe partial class Module1
{
    private static CRuntimeClass* classSheetMintern, classSheetSintern;

    internal static CRuntimeClass* SheetMinternGetThisClass() => ClassRecord(ref classSheetMintern, "CSheetMintern", 236, SheetMinternGetBaseClass());

    internal static CRuntimeClass* SheetSinternGetThisClass() => ClassRecord(ref classSheetSintern, "CSheetSintern", 236, SheetSinternGetBaseClass(),
        preCreateWindow: (delegate*<CSheetSintern*, tagCREATESTRUCTA*, int>) &SheetSinternPreCreateWindow);

    // The power-meter channel the pages take is at +224; the sheet is busy while +232 is set.
    internal static CSheetMintern* SheetMinternConstruct(CSheetMintern* self) => (CSheetMintern*) SheetOfClass((CPropertySheet*) self, SheetMinternGetThisClass());

    internal static CSheetSintern* SheetSinternConstruct(CSheetSintern* self) => (CSheetSintern*) SheetOfClass((CPropertySheet*) self, SheetSinternGetThisClass());

    // The CPropertySheet base part, then the derived class's record.
    internal static CPropertySheet* SheetOfClass(CPropertySheet* self, CRuntimeClass* c)
    {
        SheetConstruct(self);
        *(int*) self = (int) c;
        return self;
    }

    internal static int SheetMinternIsBusy(CSheetMintern* self) => *(int*) ((byte*) self + 232);
}
