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

/* SHA-256 (FIPS 180-4) */
static const uint32_t K[64] = {
    0x428a2f98,0x71374491,0xb5c0fbcf,0xe9b5dba5,0x3956c25b,0x59f111f1,0x923f82a4,0xab1c5ed5,0xd807aa98,0x12835b01,
    0x243185be,0x550c7dc3,0x72be5d74,0x80deb1fe,0x9bdc06a7,0xc19bf174,0xe49b69c1,0xefbe4786,0x0fc19dc6,0x240ca1cc,
    0x2de92c6f,0x4a7484aa,0x5cb0a9dc,0x76f988da,0x983e5152,0xa831c66d,0xb00327c8,0xbf597fc7,0xc6e00bf3,0xd5a79147,
    0x06ca6351,0x14292967,0x27b70a85,0x2e1b2138,0x4d2c6dfc,0x53380d13,0x650a7354,0x766a0abb,0x81c2c92e,0x92722c85,
    0xa2bfe8a1,0xa81a664b,0xc24b8b70,0xc76c51a3,0xd192e819,0xd6990624,0xf40e3585,0x106aa070,0x19a4c116,0x1e376c08,
    0x2748774c,0x34b0bcb5,0x391c0cb3,0x4ed8aa4a,0x5b9cca4f,0x682e6ff3,0x748f82ee,0x78a5636f,0x84c87814,0x8cc70208,
    0x90befffa,0xa4506ceb,0xbef9a3f7,0xc67178f2 };
#define ROR(x, n) (((x) >> (n)) | ((x) << (32 - (n))))

static void sha256_block(uint32_t h[8], const uint8_t *p)
{
    uint32_t w[64], a, b, c, d, e, f, g, k, t1, t2;
    int i;
    for (i = 0; i < 16; i++)
        w[i] = (uint32_t)p[i * 4] << 24 | (uint32_t)p[i * 4 + 1] << 16 | (uint32_t)p[i * 4 + 2] << 8 | p[i * 4 + 3];
    for (; i < 64; i++)
        w[i] = w[i - 16] + (ROR(w[i - 15], 7) ^ ROR(w[i - 15], 18) ^ (w[i - 15] >> 3)) + w[i - 7] +
               (ROR(w[i - 2], 17) ^ ROR(w[i - 2], 19) ^ (w[i - 2] >> 10));
    a = h[0]; b = h[1]; c = h[2]; d = h[3]; e = h[4]; f = h[5]; g = h[6]; k = h[7];
    for (i = 0; i < 64; i++) {
        t1 = k + (ROR(e, 6) ^ ROR(e, 11) ^ ROR(e, 25)) + ((e & f) ^ (~e & g)) + K[i] + w[i];
        t2 = (ROR(a, 2) ^ ROR(a, 13) ^ ROR(a, 22)) + ((a & b) ^ (a & c) ^ (b & c));
        k = g; g = f; f = e; e = d + t1; d = c; c = b; b = a; a = t1 + t2;
    }
    h[0] += a; h[1] += b; h[2] += c; h[3] += d; h[4] += e; h[5] += f; h[6] += g; h[7] += k;
}

static void sha256(const uint8_t *data, size_t length, uint8_t digest[32])
{
    uint32_t h[8] = { 0x6a09e667, 0xbb67ae85, 0x3c6ef372, 0xa54ff53a, 0x510e527f, 0x9b05688c, 0x1f83d9ab, 0x5be0cd19 };
    uint8_t tail[128] = { 0 };
    size_t i, rest = length % 64, tail_length = rest < 56 ? 64 : 128;
    uint64_t bits = (uint64_t)length * 8;

    for (i = 0; i + 64 <= length; i += 64)
        sha256_block(h, data + i);
    memcpy(tail, data + i, rest);
    tail[rest] = 0x80;
    for (i = 0; i < 8; i++)
        tail[tail_length - 1 - i] = (uint8_t)(bits >> (8 * i));
    for (i = 0; i < tail_length; i += 64)
        sha256_block(h, tail + i);
    for (i = 0; i < 32; i++)
        digest[i] = (uint8_t)(h[i / 4] >> (24 - 8 * (i % 4)));
}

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
        sha256(update.image, update.received, digest);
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
