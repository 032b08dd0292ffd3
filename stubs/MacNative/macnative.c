/* Stand-in for the macOS frameworks the program imports directly (IOKit, ApplicationServices):
   plain, no renderer. The stand-in bindings point every /System/Library/... import of the
   program at this library; only the calls a job reaches are here. Permission state lives in
   this process: unknown until requested, a request grants it. There is one display. */
#include <stdbool.h>
#include <stdint.h>

enum { kIOHIDAccessTypeGranted = 0, kIOHIDAccessTypeDenied = 1, kIOHIDAccessTypeUnknown = 2 };

static int hid_access[2] = { kIOHIDAccessTypeUnknown, kIOHIDAccessTypeUnknown };
static bool ax_trusted = false;

int IOHIDCheckAccess(uint32_t requestType)
{
    return requestType < 2 ? hid_access[requestType] : kIOHIDAccessTypeDenied;
}

/* The user is asked and says yes. */
bool IOHIDRequestAccess(uint32_t requestType)
{
    if (requestType >= 2)
        return false;
    hid_access[requestType] = kIOHIDAccessTypeGranted;
    return true;
}

bool AXIsProcessTrusted(void)
{
    return ax_trusted;
}

/* Options given means "prompt": the answer is the state before the prompt, and the user grants
   access for later calls. */
bool AXIsProcessTrustedWithOptions(const void *options)
{
    bool was = ax_trusted;
    if (options != 0)
        ax_trusted = true;
    return was;
}

/* The one display's id. */
intptr_t CGMainDisplayID(void)
{
    return 1;
}
