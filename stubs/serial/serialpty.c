/*
 * Stand-in for the USB serial adapter of the bus: an LD_PRELOAD library that lets a pty pair made
 * by socat take its place. Mono's SerialPort sets the 256000 baud custom rate with
 * TIOCGSERIAL/TIOCSSERIAL and drives DTR/RTS with TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC; a pty answers those
 * with ENOTTY, so here they succeed instead. Every other ioctl goes through unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real(fd, request, arg);
    if (result == -1 && errno == ENOTTY) {
        switch (request) {
        case TIOCGSERIAL:
            memset(arg, 0, sizeof(struct serial_struct));
            ((struct serial_struct *)arg)->baud_base = 24000000;
            return 0;
        case TIOCMGET:
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR;
            return 0;
        case TIOCSSERIAL:
        case TIOCMBIS:
        case TIOCMBIC:
        case TIOCMSET:
            return 0;
        }
    }
    return result;
}
