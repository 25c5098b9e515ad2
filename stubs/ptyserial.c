/*
 * Stand-in for a serial port's modem-control lines on a pty, built as libptyserial.so and loaded
 * with LD_PRELOAD: a pty refuses the DTR/RTS ioctls that Mono's SerialPort sets when it opens a
 * port, so here they are kept per process instead, and the pty serves as the serial line to the
 * stand-in serial radio.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int modem_lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list arguments;
    void *argument;
    int result;

    va_start(arguments, request);
    argument = va_arg(arguments, void *);
    va_end(arguments);

    if (real_ioctl == NULL)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, argument);
    if (result == 0 || (errno != ENOTTY && errno != EINVAL) || !isatty(fd))
        return result;

    switch (request) {
    case TIOCMGET: *(int *)argument = modem_lines; return 0;
    case TIOCMSET: modem_lines = *(int *)argument; return 0;
    case TIOCMBIS: modem_lines |= *(int *)argument; return 0;
    case TIOCMBIC: modem_lines &= ~*(int *)argument; return 0;
    default: return result;
    }
}
