/* Stand-in for the radio, which is a device. It opens a pseudo-terminal, links it as
 * /dev/serial/by-id/NAME and serves a memory image file until it is stopped: address 0 is the
 * file's first byte and bytes past its end read as 0.
 * Usage: radio IMAGE [NAME]   (NAME defaults to usb-radio-standin)
 * A request is 'T' 'I' 'D', a length in bytes 3-4 counting bytes 5 on, the command in byte 5,
 * the address in bytes 6-9 (most significant first), the count in byte 10, for a write (command
 * 2) the payload from byte 11, and last a checksum: the low byte of the sum of bytes 3 to the one
 * before it. Command 1 reads, command 2 writes. The reply is 'T' 'I' 'D', the length (payload + 5)
 * in bytes 3-4, the command and address in bytes 5-9 and a read's payload from byte 10. A request
 * whose signature or checksum is wrong, or whose image cannot be used, gets "NAK". */
#define _XOPEN_SOURCE 600
#define _DEFAULT_SOURCE
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <termios.h>
#include <unistd.h>

static char link_path[512];

static void stop(int sig)
{
    unlink(link_path);
    _exit(128 + sig);
}

static unsigned char checksum(const unsigned char *buf, int start, int end)
{
    unsigned sum = 0;
    for (int i = start; i <= end; i++)
        sum += buf[i];
    return (unsigned char)sum;
}

static int load(const char *image, long address, unsigned char *out, int count)
{
    FILE *f = fopen(image, "rb");
    if (!f)
        return -1;
    memset(out, 0, count);
    if (fseek(f, address, SEEK_SET) == 0)
        fread(out, 1, count, f);
    fclose(f);
    return 0;
}

static int store(const char *image, long address, const unsigned char *in, int count)
{
    FILE *f = fopen(image, "r+b");
    if (!f)
        return -1;
    int ok = fseek(f, address, SEEK_SET) == 0 && fwrite(in, 1, count, f) == (size_t)count;
    return fclose(f) == 0 && ok ? 0 : -1;
}

int main(int argc, char **argv)
{
    if (argc < 2) {
        fprintf(stderr, "usage: %s IMAGE [NAME]\n", argv[0]);
        return 2;
    }
    int master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) || unlockpt(master)) {
        perror("pseudo-terminal");
        return 1;
    }
    /* Holding the other end open keeps reads working while no program has the port open. */
    int slave = open(ptsname(master), O_RDWR | O_NOCTTY);
    struct termios raw;
    tcgetattr(slave, &raw);
    cfmakeraw(&raw);
    tcsetattr(slave, TCSANOW, &raw);

    snprintf(link_path, sizeof link_path, "/dev/serial/by-id/%s", argc > 2 ? argv[2] : "usb-radio-standin");
    mkdir("/dev/serial", 0755);
    mkdir("/dev/serial/by-id", 0755);
    unlink(link_path);
    if (symlink(ptsname(master), link_path)) {
        perror(link_path);
        return 1;
    }
    signal(SIGTERM, stop);
    signal(SIGINT, stop);
    signal(SIGHUP, stop);
    printf("%s -> %s\n", link_path, ptsname(master));
    fflush(stdout);

    unsigned char req[512], reply[512];
    int have = 0;
    for (;;) {
        int n = read(master, req + have, sizeof req - have);
        if (n <= 0) {
            usleep(10000);
            continue;
        }
        have += n;
        int len = have >= 5 ? (req[3] << 8) | req[4] : 0;
        int bad = memcmp(req, "TID", have < 3 ? have : 3) != 0 || 6 + len > (int)sizeof req;
        if (!bad && (have < 5 || have < 6 + len))
            continue;
        have = 0;
        long address = ((long)req[6] << 24) | (req[7] << 16) | (req[8] << 8) | req[9];
        int count = req[10], payload = 0;
        if (bad || len < 6 || req[5 + len] != checksum(req, 3, 4 + len))
            bad = 1;
        else if (req[5] == 1 && len == 6 && load(argv[1], address, reply + 10, count) == 0)
            payload = count;
        else if (!(req[5] == 2 && len == 6 + count && store(argv[1], address, req + 11, count) == 0))
            bad = 1;
        if (bad) {
            write(master, "NAK", 3);
            continue;
        }
        memcpy(reply, "TID", 3);
        reply[3] = (payload + 5) >> 8;
        reply[4] = (payload + 5) & 0xFF;
        memcpy(reply + 5, req + 5, 5);
        write(master, reply, 10 + payload);
    }
}
