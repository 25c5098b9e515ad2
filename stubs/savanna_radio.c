/*
 * Stand-in for a Savanna radio on its network link: listens on 127.0.0.1, port 65535, reads the
 * 0x80 ... 0x81 frames (0x82 escapes, a trailing checksum that makes the bytes sum to zero) and
 * answers CommManager's FIPSCOM update steps from what it receives. A frame whose checksum does not
 * check out is dropped. Every frame received is also sent on to the radio's other connections, so a
 * monitoring connection sees the traffic. Any other message is answered with itself.
 *
 * Usage: savanna_radio [--hang-up-after N]   (close every connection after N messages)
 *
 * The update: START_FIPSCOM (kind, length) is acknowledged; each block must follow the previous one
 * at the next address with as many bytes as it says, or it is refused (NACK). A radio checks a C-ACE
 * image's signature with its key; this stand-in accepts a signature whose first half is the SHA-256
 * of the image it received. END is acknowledged when the whole declared length arrived. CANCEL
 * drops the update and is not answered.
 */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <openssl/sha.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define PORT 65535
#define MAX_CONNECTIONS 8
#define MAX_FRAME 1024
#define MAX_IMAGE (1 << 20)

enum { CODE_UPDATE_OPCODE = 0x00, START = 0x00, ACK = 0x01, NACK = 0x02, PORTION = 0x03,
       SIGNATURE_VERIFY = 0x04, SIGNATURE_RESULT = 0x05, END = 0x06, CANCEL = 0x07,
       START_ACK = 8, START_NACK = 9, PORTION_CACE = 10 };
enum { KIND_LEGACY = 1, KIND_CACE = 2 };

struct connection { int fd; uint8_t frame[MAX_FRAME]; size_t length; int in_frame, escaped; int messages; };

static struct connection connections[MAX_CONNECTIONS];
static int hang_up_after = -1;

static struct { int started, kind; uint32_t declared, next_address; uint8_t *image; size_t received; } update;

/* Frames message (escaping 0x80/0x81/0x82, adding the checksum) and sends it on fd. */
static void send_frame(int fd, const uint8_t *message, size_t length)
{
    uint8_t framed[2 * MAX_FRAME + 4];
    size_t n = 0, i;
    uint8_t sum = 0;

    framed[n++] = 0x80;
    for (i = 0; i <= length; i++) {
        uint8_t byte = i < length ? message[i] : (uint8_t)-sum;
        if (i < length)
            sum += byte;
        if (byte >= 0x80 && byte <= 0x82) {
            framed[n++] = 0x82;
            framed[n++] = byte - 0x80;
        } else {
            framed[n++] = byte;
        }
    }
    framed[n++] = 0x81;
    if (send(fd, framed, n, MSG_NOSIGNAL) < 0)
        perror("send");
}

static void reply(int fd, uint8_t subcode)
{
    uint8_t message[2] = { CODE_UPDATE_OPCODE, subcode };
    send_frame(fd, message, 2);
}

static uint32_t little_endian(const uint8_t *p, int size)
{
    uint32_t value = 0;
    while (size-- > 0)
        value = value << 8 | p[size];
    return value;
}

static void handle_update(int fd, const uint8_t *m, size_t length)
{
    int address_size;
    size_t count;
    uint8_t digest[32];

    switch (m[1]) {
    case START:
        update.started = length >= 7 && (m[2] == KIND_LEGACY || m[2] == KIND_CACE);
        if (update.started) {
            update.kind = m[2];
            update.declared = little_endian(m + 3, 4);
            update.next_address = 0;
            update.received = 0;
            update.started = update.declared <= MAX_IMAGE;
        }
        reply(fd, update.started ? START_ACK : START_NACK);
        break;
    case PORTION:
    case PORTION_CACE:
        address_size = m[1] == PORTION ? 2 : 4;
        count = length > (size_t)(2 + address_size) ? m[2 + address_size] : 0;
        if (!update.started || (m[1] == PORTION_CACE) != (update.kind == KIND_CACE) ||
            length != 3 + address_size + count || update.received + count > update.declared ||
            (update.received > 0 && little_endian(m + 2, address_size) != update.next_address)) {
            reply(fd, NACK);
            break;
        }
        memcpy(update.image + update.received, m + 3 + address_size, count);
        update.received += count;
        update.next_address = little_endian(m + 2, address_size) + (uint32_t)count;
        reply(fd, ACK);
        break;
    case SIGNATURE_VERIFY: {
        uint8_t result[3] = { CODE_UPDATE_OPCODE, SIGNATURE_RESULT, 1 };
        SHA256(update.image, update.received, digest);
        if (update.started && update.kind == KIND_CACE && length == 2 + 64 && memcmp(m + 2, digest, 32) == 0)
            result[2] = 0;
        send_frame(fd, result, 3);
        break;
    }
    case END:
        reply(fd, update.started && update.received == update.declared ? ACK : NACK);
        update.started = 0;
        break;
    case CANCEL:
        update.started = 0;
        break;
    default:
        reply(fd, NACK);
        break;
    }
}

static void handle_message(struct connection *c, const uint8_t *m, size_t length)
{
    int i;

    for (i = 0; i < MAX_CONNECTIONS; i++)
        if (connections[i].fd >= 0 && &connections[i] != c)
            send_frame(connections[i].fd, m, length);

    if (length >= 2 && m[0] == CODE_UPDATE_OPCODE)
        handle_update(c->fd, m, length);
    else
        send_frame(c->fd, m, length);
}

/* Unframes the bytes of one connection; returns 0 when it is to be closed. */
static int receive(struct connection *c, const uint8_t *bytes, size_t count)
{
    size_t i, j;
    uint8_t sum;

    for (i = 0; i < count; i++) {
        uint8_t byte = bytes[i];
        if (byte == 0x80) {
            c->in_frame = 1; c->length = 0; c->escaped = 0;
        } else if (!c->in_frame) {
            continue;
        } else if (byte == 0x81) {
            c->in_frame = 0;
            for (sum = 0, j = 0; j < c->length; j++)
                sum += c->frame[j];
            if (c->length < 2 || sum != 0)
                continue;
            handle_message(c, c->frame, c->length - 1);
            if (hang_up_after >= 0 && ++c->messages >= hang_up_after)
                return 0;
        } else if (byte == 0x82) {
            c->escaped = 1;
        } else if (c->length < MAX_FRAME) {
            c->frame[c->length++] = c->escaped ? (uint8_t)(byte + 0x80) : byte;
            c->escaped = 0;
        }
    }
    return 1;
}

int main(int argc, char **argv)
{
    struct sockaddr_in address = { 0 };
    struct pollfd fds[MAX_CONNECTIONS + 1];
    int listener, one = 1, i;

    if (argc == 3 && strcmp(argv[1], "--hang-up-after") == 0)
        hang_up_after = atoi(argv[2]);
    update.image = malloc(MAX_IMAGE);
    for (i = 0; i < MAX_CONNECTIONS; i++)
        connections[i].fd = -1;

    listener = socket(AF_INET, SOCK_STREAM, 0);
    setsockopt(listener, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    address.sin_family = AF_INET;
    address.sin_port = htons(PORT);
    address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(listener, (struct sockaddr *)&address, sizeof address) < 0 || listen(listener, 4) < 0) {
        perror("savanna_radio");
        return 1;
    }
    printf("listening on 127.0.0.1:%d\n", PORT);
    fflush(stdout);

    for (;;) {
        fds[0].fd = listener;
        fds[0].events = POLLIN;
        for (i = 0; i < MAX_CONNECTIONS; i++) {
            fds[i + 1].fd = connections[i].fd;
            fds[i + 1].events = POLLIN;
        }
        if (poll(fds, MAX_CONNECTIONS + 1, -1) < 0)
            continue;
        if (fds[0].revents & POLLIN) {
            int fd = accept(listener, NULL, NULL);
            for (i = 0; i < MAX_CONNECTIONS && fd >= 0; i++)
                if (connections[i].fd < 0) {
                    memset(&connections[i], 0, sizeof connections[i]);
                    connections[i].fd = fd;
                    setsockopt(fd, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
                    fd = -1;
                }
            if (fd >= 0)
                close(fd);
        }
        for (i = 0; i < MAX_CONNECTIONS; i++) {
            uint8_t bytes[4096];
            ssize_t count;
            if (connections[i].fd < 0 || !(fds[i + 1].revents & (POLLIN | POLLHUP | POLLERR)))
                continue;
            count = recv(connections[i].fd, bytes, sizeof bytes, 0);
            if (count <= 0 || !receive(&connections[i], bytes, (size_t)count)) {
                close(connections[i].fd);
                connections[i].fd = -1;
            }
        }
    }
}
