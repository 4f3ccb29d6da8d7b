/* Stand-in for what the code takes from Windows and from a real serial port, for Mono on Linux.
 * Loaded with LD_PRELOAD by the start and test commands.
 * - kernel32 LoadLibrary/FreeLibrary (Mono maps kernel32.dll to its own process) over dlopen/dlclose.
 * - ioctl: every call passes through; only where the real call fails with ENOTTY (a pseudo-terminal
 *   has no modem lines) are TIOCMGET (lines up), TIOCMSET, TIOCMBIS and TIOCMBIC answered. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

void *LoadLibrary(const char *name) { return dlopen(name, RTLD_NOW); }

int FreeLibrary(void *handle) { return handle != 0 && dlclose(handle) == 0; }

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int rtn = real_ioctl(fd, request, arg);
    if (rtn == -1 && errno == ENOTTY)
    {
        switch (request)
        {
        case TIOCMGET:
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
            return 0;
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
            return 0;
        }
    }
    return rtn;
}
