/* Stand-in for the Windows CE coredll.dll calls the program makes: fonts go to fontconfig, which
   the drawing library reads; the power requirement of a device is kept as a handle only. */
#include <stdlib.h>
#include <fontconfig/fontconfig.h>

int AddFontResource(const char *path)
{
    return FcConfigAppFontAddFile(FcConfigGetCurrent(), (const FcChar8 *)path) ? 1 : 0;
}

void *SetPowerRequirement(const char *device, int state, int flags, void *systemState, int stateFlags)
{
    return malloc(1);
}

int ReleasePowerRequirement(void *handle)
{
    free(handle);
    return 0;
}
