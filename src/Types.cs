// The program's own types. The files reach them by byte offsets; only the members they name are declared.

using System.Runtime.InteropServices;

/// <summary>
/// Empty structs like this one are used only as pointer types, such as CDlgNrvd*. All access goes
/// through byte offsets, so no field is declared. Their C# size of 1 byte says nothing about the
/// native object: the class records give the real size, for example 716 bytes for CDlgNrvd.
/// </summary>
internal struct CAboutDlg { }
/// <summary>
/// The explicit layout with Size 88 keeps the declared offsets exact. The six int fields fill
/// +64..+87, so the last one ends exactly at the size, and the bytes before +64 are left
/// undeclared.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 88)]
internal struct CBargraph
{
    // A CWnd (window at +32) with the bar's state after it.
    [FieldOffset(64)] internal int m_iMinValue;
    [FieldOffset(68)] internal int m_iSliceChangeSteps;
    [FieldOffset(72)] internal int m_iFillChange;
    [FieldOffset(76)] internal int m_iFillNextBanner;
    [FieldOffset(80)] internal int m_iValue;
    [FieldOffset(84)] internal int m_iMaxValue;
}
/// <summary>
/// The three flags at +168, +172 and +176 end at the declared size of 180. The 168 bytes before
/// them are not declared.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 180)]
internal struct CBasicDialog
{
    [FieldOffset(168)] internal int m_IDD;
    [FieldOffset(172)] internal int m_bCreated;
    [FieldOffset(176)] internal int m_bDoModal;
}
internal struct CChecksum { }
internal struct CChecksumCalc { }
internal struct CChildFrame { }
/// <summary>
/// The five arrays sit 20 bytes apart from +4, so the last slot runs up to +104, where the double
/// starts. The int at +112 leaves 4 spare bytes before 120.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 120)]
internal struct CCoeffData
{
    [FieldOffset(4)] internal CArray<double, double> time_offset;
    [FieldOffset(24)] internal CArray<double, double> current_density;
    [FieldOffset(44)] internal CArray<double, double> temperature;
    [FieldOffset(64)] internal CArray<double, double> pressure;
    [FieldOffset(84)] internal CArray<double, double> impedance;
    [FieldOffset(104)] internal double last_dc_offset;
    [FieldOffset(112)] internal int last_waveform_repeat_count;
}
internal struct CConfigRead { }
internal struct CDCCorrection { }
/// <summary>
/// Pointers are kept as 4-byte ints at +4 and +8, and m_pbmi casts pbmi back into a pointer. This
/// cast holds for addresses from the arena malloc in the runtime stub, because that arena lies
/// below 2 GiB.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
internal unsafe struct CDib
{
    [FieldOffset(4)] internal int pbmi;
    [FieldOffset(8)] internal int pBits;
    [FieldOffset(12)] internal int m_nBitCnt;
    [FieldOffset(16)] internal int m_nCompression;
    internal void* m_pbmi => (void*) pbmi;
}
internal struct CDlgAdd { }
internal struct CDlgAnalyzer { }
internal struct CDlgAtt { }
internal struct CDlgAvgFactor { }
internal struct CDlgCalculationLevelFreq { }
internal struct CDlgDDHelp { }
internal struct CDlgDbg { }
internal struct CDlgExDay { }
internal struct CDlgHexConvert { }
internal struct CDlgInfo { }
internal struct CDlgLRpt { }
internal struct CDlgLoadListHlp { }
internal struct CDlgMeasureBase { }
internal struct CDlgMeasureFreq { }
internal struct CDlgMeasureLevel { }
internal struct CDlgMessage { }
internal struct CDlgNrpSensorService { }
internal struct CDlgNrpSensorTest { }
internal struct CDlgNrvd { }
internal struct CDlgOptDr { }
internal struct CDlgOptLb { }
internal struct CDlgRecord { }
internal struct CDlgSm3 { }
internal struct CDlgSpdtSwitch { }
internal struct CDlgTRD1 { }
internal struct CDlgTRead { }
internal struct CDlgTRunning { }
internal struct CDlgTWR1 { }
internal struct CDlgTWrite { }
internal struct CDlgTdcHelp { }
internal struct CDlgTerm { }
internal struct CDlgTestGenNrp { }
internal struct CDlgTransferRead { }
internal struct CDlgTransferWrite { }
internal struct CEpromData { }
internal struct CFontSet { }
internal struct CFormat { }
internal struct CFormatNum { }
internal struct CGpibError { }
internal struct CIconFrame { }
internal struct CMathTools { }
internal struct CMeasData { }
internal struct CNrvd2State { }
internal struct CNrvd3State { }
/// <summary>
/// PowerMeter.cs reads and writes 76 bytes behind a CNrvdState*, for example channel 1's filter at
/// +52. A CNrvdState value created in C# would have none of that room.
/// </summary>
internal struct CNrvdState { }
internal struct CPenSet { }
internal struct CRSFrame { }
internal struct CReadBase { }
internal struct CRecalApp { internal struct windowInfo_t { } }
internal struct CRecalDoc { }
internal struct CRecalView { }
internal struct CSensorFreqData { }
internal struct CSheetAintern { }
internal struct CSheetCTool { }
internal struct CSheetCintern { }
internal struct CSheetDintern { }
internal struct CSheetMintern { }
internal struct CSheetRDintern { }
internal struct CSheetSintern { }
internal struct CSheetTintern { }
internal struct CTemp { }
internal struct CTerm { }
internal struct CTextDef { }
internal struct CTransferRead { }
internal struct CTransferRead1 { }
internal struct CTransferRead1Chn { }
internal struct CTransferWrite1 { }
internal struct CTransferWrite1Chn { }
internal struct CVar { }
internal struct CXpDate { }
internal struct GAMMA_CORR_UNC_DELTA { }
internal struct INFOBLOCK { }
internal struct MEAS_DATA { }
internal struct NRV_DATA { }
internal struct SCALE_DEF { }
internal struct SWR_VALUE { }
internal struct UNCERTAINTY_TEMPERATURE_VALUE { }
internal struct UNCERTAINTY_VALUE { }
internal struct iUSED_DEVICE { }
internal struct TextEntry { }
internal struct qr { }
internal struct mm { }
/// <summary>
/// With no named members the enum is still int-based, so channels travel as casts. NrvdChannel
/// accepts only 0 and 1. The cast (uint)(-1) gives 4294967295, so a negative channel fails as well.
/// </summary>
internal enum powermeter_channel_t { }
