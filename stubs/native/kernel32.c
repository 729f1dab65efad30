/* STAND-IN for the Windows kernel32 event calls of the map program (built as libkernel32.so).
 * The GPS Enabler service signals the named event "Tracking Is Started By GPSE" while it tracks;
 * its stand-in (GPSESvr) reports the tracking state itself, so here that event exists and is
 * signalled. Handles are small numbers, as the caller reads them with IntPtr.ToInt32. */
#include <string.h>

#define TRACKING_EVENT ((void *)0x10)

void *OpenEvent(unsigned access, int inherit, const char *name)
{
    return name && strcmp(name, "Tracking Is Started By GPSE") == 0 ? TRACKING_EVENT : 0;
}
unsigned WaitForSingleObject(void *h, unsigned ms) { return h == TRACKING_EVENT ? 0 /* WAIT_OBJECT_0 */ : 0xFFFFFFFF; }
int CloseHandle(void *h) { return h == TRACKING_EVENT; }
