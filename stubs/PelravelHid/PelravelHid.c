/* Stand-in for PelravelHid.dll, the native HID library of the laptop keyboard (a device that is
   not here). The keyboard is a text file named by the environment variable PELRAVELHID_LOG:
   without it no keyboard is found; with it each open, report and close is appended as a line. */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

void *openMyDevice(uint16_t vid, uint16_t pid, uint16_t mi, uint16_t col, uint16_t deviceNum)
{
    const char *path = getenv("PELRAVELHID_LOG");
    FILE *dev = path ? fopen(path, "a") : NULL;
    if (dev) {
        fprintf(dev, "open %u %u %u %u %u\n", vid, pid, mi, col, deviceNum);
        fflush(dev);
    }
    return dev;
}

int CloseDevice(void *dev)
{
    if (!dev)
        return 0;
    fputs("close\n", dev);
    return fclose(dev) == 0;
}

static int report(void *dev, const char *kind, const uint8_t *data, uint64_t len)
{
    if (!dev)
        return 0;
    fputs(kind, dev);
    for (uint64_t i = 0; i < len; i++)
        fprintf(dev, " %u", data[i]);
    fputc('\n', dev);
    return fflush(dev) == 0;
}

int SetFeature(void *dev, uint8_t *data, uint64_t len) { return report(dev, "feature", data, len); }

int WriteDeviceOutput(void *dev, uint8_t *data, uint64_t len) { return report(dev, "output", data, len); }
