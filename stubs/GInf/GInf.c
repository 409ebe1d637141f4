/* Stand-in for GInf.dll, the graphics vendor's native GPU library that 006 (gpuControl) calls
   (a card that is not here). The card's state and offsets are kept in memory; when the
   environment variable GINF_LOG names a text file, each call is appended to it as a line.
   Built by 006_gpuControl/src/gpuControl.csproj with gcc as libGInf.so. */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

#pragma pack(push, 1)
typedef struct {
    int32_t pState;
    uint32_t CoreClockMin, CoreClockMax, MemoryClockMin, MemoryClockMax;
    uint32_t GPUOverClocks, MemoryOverClocks, GPUClock, MemoryClock, CurrentTemperature;
} GPUInfoStruct;
#pragma pack(pop)

static GPUInfoStruct card = { 0, 300, 1500, 405, 2500, 0, 0, 1200, 2000, 45 };

static int call(const char *name, int value)
{
    const char *path = getenv("GINF_LOG");
    FILE *log = path ? fopen(path, "a") : NULL;
    if (log) {
        fprintf(log, "%s %d\n", name, value);
        fclose(log);
    }
    return 1;
}

int InitialAndGetCurrentG(void) { return call("init", 0); }

int Unload(void) { return call("unload", 0); }

int GetGInfo(GPUInfoStruct *info)
{
    *info = card;
    return call("info", 0);
}

int SetGPUOC(int delta)
{
    card.GPUClock += delta - (int)card.GPUOverClocks;
    card.GPUOverClocks = delta;
    return call("gpu", delta);
}

int SetMemoryOC(int delta)
{
    card.MemoryClock += delta - (int)card.MemoryOverClocks;
    card.MemoryOverClocks = delta;
    return call("memory", delta);
}
