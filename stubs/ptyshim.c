/*
 * ptyshim.c - LD_PRELOAD shim that answers the modem-control ioctls which Mono's
 * SerialPort issues but a Linux pseudo-terminal does not support, so that a
 * SerialPort opened on a pty (e.g. COM1 -> /dev/pts/N made by stubs/controller.py)
 * can open, read CtsHolding, write, read and close.
 *
 * Only when the real ioctl fails with ENOTTY/EINVAL on a pty slave:
 *   TIOCMGET               -> success; CTS, DSR and CD asserted, plus DTR/RTS as last set
 *   TIOCMSET/TIOCMBIS/BIC  -> success; DTR/RTS remembered per fd
 *   TIOCGSERIAL/TIOCSSERIAL-> success (Mono uses them only for a non-standard baud rate)
 * Every other call, and every call on other fds, goes to the real ioctl unchanged.
 *
 * tcflush on a pty slave discards input only: a serial line has sent what was written to it,
 * while a pty keeps it until the stand-in reads it, so flushing output (the program's
 * DiscardOutBuffer before Close) would cut the last command short.
 *
 * Build: gcc -shared -fPIC -O2 -o ptyshim.so stubs/ptyshim.c -ldl
 * Use:   LD_PRELOAD=/path/ptyshim.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <unistd.h>
#include <linux/serial.h>
#include <termios.h>

#define MAX_FD 4096

static int (*real_ioctl)(int, unsigned long, ...);
static unsigned char lines_set[MAX_FD];   /* bit0: set explicitly, DTR/RTS below */

static int is_pty_slave(int fd)
{
    struct stat st;
    char name[64];

    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
        return 0;
    /* UNIX98 pty slaves use majors 136..143 */
    if (major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143)
        return 1;
    return ttyname_r(fd, name, sizeof name) == 0 && strncmp(name, "/dev/pts/", 9) == 0;
}

static int get_lines(int fd)
{
    int bits = TIOCM_DTR | TIOCM_RTS;      /* default before anything was set */
    if (fd >= 0 && fd < MAX_FD && (lines_set[fd] & 1))
        bits = ((lines_set[fd] & 2) ? TIOCM_DTR : 0) | ((lines_set[fd] & 4) ? TIOCM_RTS : 0);
    return bits;
}

static void set_lines(int fd, int bits)
{
    if (fd >= 0 && fd < MAX_FD)
        lines_set[fd] = 1 | ((bits & TIOCM_DTR) ? 2 : 0) | ((bits & TIOCM_RTS) ? 4 : 0);
}

int ioctl(int fd, unsigned long request, ...)
{
    va_list ap;
    void *arg;
    int ret, err;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    ret = real_ioctl(fd, request, arg);
    if (ret != -1)
        return ret;
    err = errno;
    if (err != ENOTTY && err != EINVAL)
        return ret;

    switch (request) {
    case TIOCMGET:
    case TIOCMSET:
    case TIOCMBIS:
    case TIOCMBIC:
    case TIOCGSERIAL:
    case TIOCSSERIAL:
        break;
    default:
        return ret;
    }
    if (!is_pty_slave(fd)) {
        errno = err;
        return ret;
    }

    switch (request) {
    case TIOCMGET:
        if (!arg) { errno = EFAULT; return -1; }
        *(int *)arg = get_lines(fd) | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        return 0;
    case TIOCMSET:
        if (!arg) { errno = EFAULT; return -1; }
        set_lines(fd, *(int *)arg);
        return 0;
    case TIOCMBIS:
        if (!arg) { errno = EFAULT; return -1; }
        set_lines(fd, get_lines(fd) | *(int *)arg);
        return 0;
    case TIOCMBIC:
        if (!arg) { errno = EFAULT; return -1; }
        set_lines(fd, get_lines(fd) & ~*(int *)arg);
        return 0;
    case TIOCGSERIAL:
        if (!arg) { errno = EFAULT; return -1; }
        memset(arg, 0, sizeof(struct serial_struct));
        ((struct serial_struct *)arg)->baud_base = 115200;
        return 0;
    default: /* TIOCSSERIAL */
        return 0;
    }
}

int tcflush(int fd, int queue)
{
    static int (*real_tcflush)(int, int);

    if (!real_tcflush)
        real_tcflush = (int (*)(int, int))dlsym(RTLD_NEXT, "tcflush");
    if (queue != TCIFLUSH && is_pty_slave(fd)) {
        if (queue == TCOFLUSH)
            return 0;
        queue = TCIFLUSH;
    }
    return real_tcflush(fd, queue);
}
