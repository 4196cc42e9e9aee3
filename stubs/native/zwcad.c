/* Stand-in for the CAD host's native exports that ZWLibrary imports from the host's executable:
   zcedCmd hands its result buffer to the managed stand-in, which runs the command; the status
   bar's progress meter keeps its range and position. The mangled entry names of the host map
   onto these plain names through the dllmap in GM.dll.config. */
#include <wchar.h>

typedef int (*command_runner)(void *result_buffer);

static command_runner runner;
static int meter_min, meter_max, meter_pos, meter_shown;

void zw_set_command_runner(command_runner fn) { runner = fn; }

int zcedCmd(void *result_buffer)
{
    return runner ? runner(result_buffer) : -5001;
}

int zcedSetStatusBarProgressMeter(const wchar_t *label, int min_pos, int max_pos)
{
    (void)label;
    meter_min = min_pos;
    meter_max = max_pos;
    meter_pos = min_pos;
    meter_shown = 1;
    return 0;
}

int zcedSetStatusBarProgressMeterPos(int pos)
{
    if (!meter_shown) return -1;
    meter_pos = pos < meter_min ? meter_min : pos > meter_max ? meter_max : pos;
    return 0;
}

int zcedSetStatusBarProgressMeterStop(void)
{
    meter_shown = 0;
    return 0;
}
