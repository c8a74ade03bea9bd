/*
 * Stand-in support for the instrument stand-in (stubs/instrument.py): an LD_PRELOAD library that
 * lets Mono's SerialPort open a pseudo-terminal. A pty has no modem lines, so the kernel answers
 * the modem ioctls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) that SerialPort sends for DTR/RTS with
 * ENOTTY; this library answers 0 for those (no lines set) and passes every other call on.
 * Build: gcc -shared -fPIC -o stubs/ptyioctl.so stubs/ptyioctl.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
