// The program's power meter state (CNrvdState, 76 bytes, two channels): the setters the measure pages
// call keep each channel's setting in the state object. No instrument protocol is shown, so none is
// made; a channel other than 0 or 1 fails.
internal unsafe partial class Module1
{
    // Channel 0's settings at +8, channel 1's at +32 (24 bytes each: frequency +0, aperture +8,
    // averaging count +16, filter number +20); +72 is the int rde returns. Null for another channel.
    private static byte* NrvdChannel(CNrvdState* self, powermeter_channel_t chn) =>
        (uint) chn <= 1 ? (byte*) self + 8 + (int) chn * 24 : null;

    // CNrvdState: set the measurement frequency of channel chn (MeasureBaseSetFrequency).
    internal static bool NrvdStateSetFrequency(CNrvdState* self, powermeter_channel_t chn, double freq)
    {
        byte* channel = NrvdChannel(self, chn);
        if (channel == null)
            return false;
        *(double*) channel = freq;
        return true;
    }

    // CNrvdState: set aperture and averaging count of channel chn (MeasureBaseSetAperture).
    internal static bool NrvdStateSetAperture(CNrvdState* self, powermeter_channel_t chn, double aperture, int averaging)
    {
        byte* channel = NrvdChannel(self, chn);
        if (channel == null)
            return false;
        *(double*) (channel + 8) = aperture;
        *(int*) (channel + 16) = averaging;
        return true;
    }

    // CNrvdState: set the filter number of channel chn (MeasureBaseSetFilter); nonzero = success.
    internal static int NrvdStateSetFilter(CNrvdState* self, powermeter_channel_t chn, int filterNr)
    {
        byte* channel = NrvdChannel(self, chn);
        if (channel == null)
            return 0;
        *(int*) (channel + 20) = filterNr;
        return 1;
    }

    // CNrvdState: 0 while the meter is usable (NrvdStateCheckError), else the fault state kept at +56.
    internal static int NrvdStateGetStatus(CNrvdState* self) => *(int*) ((byte*) self + 56);

    // CNrvdState: the status rdi passes back for a window: 1 while the meter is usable. The two
    // other arguments (1 and 0) are not shown to mean anything and are left unused.
    internal static int rcz(CNrvdState* self, CWnd* window, int a, int b) => NrvdStateGetStatus(self) == 0 ? 1 : 0;

    // CNrvdState: what it takes from the page (CSheetCTool's reset) is not shown.
    internal static void rcs(CNrvdState* self, CWnd* dlg)
    {
    }
}
