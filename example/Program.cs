// The example: fills two fields of the add dialog through the window stand-in and reads them back
// with UpdateData, then stores a coefficient record's arrays in an archive file and loads them back.
using System;
using System.IO;

internal static unsafe class Example
{
    private static void Main()
    {
        CDlgAdd* dialog = Module1.DlgAddConstruct((CDlgAdd*) Module1.malloc(340), null);
        Module1.DialogCreate((CDialog*) dialog, Module1.DlgAddIDD, null);
        Module1.DlgItem(((CWnd*) dialog)->hWnd, 1232).Text = "Sensor A";
        Module1.DlgItem(((CWnd*) dialog)->hWnd, 1129).Text = "Serial 1234";
        int ok = Module1.tra((CWnd*) dialog, 1);
        Console.WriteLine($"UpdateData(TRUE) = {ok}: \"{Module1.CStringGet((ATL.ce*) ((byte*) dialog + 168))}\", "
            + $"\"{Module1.CStringGet((ATL.ce*) ((byte*) dialog + 172))}\"");

        CCoeffData* coeff = (CCoeffData*) Module1.malloc(120);
        Module1.ors(&coeff->time_offset, 3, -1);
        Module1.ors(&coeff->temperature, 2, -1);
        for (int i = 0; i < 3; i++)
            *Module1.DoubleArrayElementAt(&coeff->time_offset, i) = i * 0.5;
        string path = Path.Combine(Path.GetTempPath(), "coeff.dat");
        Store(coeff, path, false);
        CCoeffData* loaded = (CCoeffData*) Module1.malloc(120);
        Store(loaded, path, true);
        Console.WriteLine($"loaded: time_offset {Module1.DoubleArrayGetSize(&loaded->time_offset)}, "
            + $"temperature {Module1.DoubleArrayGetSize(&loaded->temperature)}, "
            + $"last time offset {*Module1.DoubleArrayGetAt(&loaded->time_offset, 2)}");
        File.Delete(path);
    }

    private static void Store(CCoeffData* coeff, string path, bool load)
    {
        CFile* file = Module1.FileOpen(path, !load);
        CArchive* ar = Module1.ArchiveConstruct((CArchive*) Module1.malloc(48), file, load ? 1u : 0u);
        Module1.DoubleArraySerialize(&coeff->time_offset, ar);
        Module1.DoubleArraySerialize(&coeff->temperature, ar);
        Module1.ArchiveClose(ar);
        Module1.FileClose(file);
    }
}
