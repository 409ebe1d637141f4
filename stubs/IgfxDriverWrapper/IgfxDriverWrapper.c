/* Stand-in for IgfxDriverWrapper.dll, the native wrapper of the integrated-graphics driver's
   turbo (overclocking) interface. It keeps the graphics turbo state in memory in place of the
   device: limits 10.00..12.00 (hundredths of a ratio), voltages up to 512/256, voltage support
   flag set. Built by 004_IronCity/src/IronCity.csproj with gcc as libIgfxDriverWrapper.so. */
#include <stdint.h>

typedef struct {
    uint8_t supported, enabled;
    uint32_t current_frequency, current_voltage, max_frequency, min_frequency, max_voltage, flags;
} turbo_params;

static turbo_params state = { 1, 0, 1100, 256, 1200, 1000, 512, 0x1 };

uint8_t GetIgfxTurboValues(turbo_params *p)
{
    *p = state;
    return 1;
}

uint8_t SetIgfxTurboValues(const turbo_params *p)
{
    if (p->current_frequency < state.min_frequency || p->current_frequency > state.max_frequency || p->current_voltage > state.max_voltage)
        return 0;
    state.enabled = p->enabled;
    state.current_frequency = p->current_frequency;
    state.current_voltage = p->current_voltage;
    return 1;
}
