/*
 * Stands in for the modem-control lines of a serial port on a pseudo-terminal.
 * Mono's SerialPort reads and sets DTR/RTS with the TIOCM* ioctls, which a pty
 * refuses with ENOTTY. Loaded with LD_PRELOAD, this keeps the lines of such a
 * port in memory instead (DSR, CTS and CD start on, as with a modem attached).
 * Build: gcc -shared -fPIC -o libptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines = TIOCM_DSR | TIOCM_CTS | TIOCM_CAR;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *)) dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == 0 || errno != ENOTTY)
        return result;

    switch (request) {
    case TIOCMGET:
        *(int *) arg = lines;
        return 0;
    case TIOCMSET:
        lines = *(int *) arg;
        return 0;
    case TIOCMBIS:
        lines |= *(int *) arg;
        return 0;
    case TIOCMBIC:
        lines &= ~*(int *) arg;
        return 0;
    }
    return result;
}
