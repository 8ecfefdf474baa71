// The program's own data classes: the correction tables' element access (CTemp, CVar), the bar
// graph's value, the measurement data record and the read-data base class.
internal unsafe partial class Module1
{
    // Element index of a table array; writing past the end grows the array, since the tables are
    // filled after only their sizes (+156, +160) were set.
    private static double* TableElement(void* table, int offset, int index)
    {
        CArray<double, double>* array = (CArray<double, double>*) ((byte*) table + offset);
        if (index >= array->count)
            DoubleArraySetSize(array, index + 1, -1);
        return DoubleArrayElementAt(array, index);
    }

    // CTemp keeps its temperature axis at +112, its level axis at +92 and the grid at +132,
    // temperature-major (TempMax +156, LevMax +160), the same places as CVar.
    internal static double* TempTemperatureAt(CTemp* self, int i) => TableElement(self, 112, i);

    internal static double* TempLevelAt(CTemp* self, int j) => TableElement(self, 92, j);

    internal static double* TempFactorAt(CTemp* self, int i, int j) => TableElement(self, 132, i * *(int*) ((byte*) self + 160) + j);

    internal static double TempGetTemperature(CTemp* self, int i) => *DoubleArrayGetAt((CArray<double, double>*) ((byte*) self + 112), i);

    internal static double TempGetLevel(CTemp* self, int j) => *DoubleArrayGetAt((CArray<double, double>*) ((byte*) self + 92), j);

    internal static double TempGetFactor(CTemp* self, int i, int j) => *DoubleArrayGetAt((CArray<double, double>*) ((byte*) self + 132), i * *(int*) ((byte*) self + 160) + j);

    // CVar: frequency axis +112, level axis +92, grid +132 frequency-major (FreqMax +156, LevMax +160).
    internal static double* VarFrequencyAt(CVar* self, int i) => TableElement(self, 112, i);

    internal static double* VarLevelAt(CVar* self, int j) => TableElement(self, 92, j);

    internal static double* VarFactorAt(CVar* self, int lev, int freq) => TableElement(self, 132, freq * *(int*) ((byte*) self + 160) + lev);

    internal static double VarGetFrequency(CVar* self, int i) => *DoubleArrayGetAt((CArray<double, double>*) ((byte*) self + 112), i);

    internal static double VarGetLevel(CVar* self, int j) => *DoubleArrayGetAt((CArray<double, double>*) ((byte*) self + 92), j);

    internal static double VarGetFactor(CVar* self, int lev, int freq) => *DoubleArrayGetAt((CArray<double, double>*) ((byte*) self + 132), freq * *(int*) ((byte*) self + 160) + lev);

    // CReadBase's handling of the derived class's data block: nothing of it is shown.
    internal static void sfu(CReadBase* self, sbyte* data)
    {
    }

    // CBargraph::SetValue: the value is kept and the bar repainted. The third argument (always 0)
    // is not shown to mean anything and is left unused.
    internal static void BargraphSetValue(CBargraph* self, uint ActValue, int flag)
    {
        self->m_iValue = (int) ActValue;
        InvalidateRect(((CWnd*) self)->hWnd, null, 1);
    }

    private static CRuntimeClass* classMeasData;

    internal static CRuntimeClass* MeasDataGetThisClass() =>
        ClassRecord(ref classMeasData, "CMeasData", 68, MeasDataGetBaseClass(), (delegate*<CObject*>) &MeasDataCreateObject);

    // CMeasData::CMeasData: a CObject whose members start empty (the block comes zeroed).
    internal static CMeasData* MeasDataConstruct(CMeasData* self)
    {
        *(int*) self = (int) MeasDataGetThisClass();
        return self;
    }
}
