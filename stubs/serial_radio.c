/*
 * Stand-in for a radio on a serial line, run on the far end of a pty pair (socat):
 *   serial_radio TTY [--log FILE] [--corrupt-first]
 * It answers RadioInterface's RS-232 packets (SLIP framed, CRC-16 CCITT 0x1021 high byte first):
 * each packet is acknowledged (ACK), or refused (NAK) when its CRC does not check out; a complete
 * message is answered, in packets the host acknowledges one by one, by the same message with its
 * context raised by 16. It also plays the bootloader for a HEX transfer: SR2 (each record asked
 * for with 0x3A 0x01, 0x3A 0x03 after the end-of-file record) and SR3 (records in batches,
 * answered with an 8-byte reply: status 0x80 and RESP_CODE_NEXT 0x10 or RESP_CODE_DONE 0x11).
 * Every record received is logged as "AAAA TT" (address, type) in FILE, every NAK as "NAK PP".
 * --corrupt-first flips a bit of the first packet, as line noise would.
 */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

#define SLIP_END 0xC0
#define SLIP_ESC 0xDB
#define SLIP_ESC_END 0xDC
#define SLIP_ESC_ESC 0xDD
#define PAYLOAD_SIZE 120

static int tty;
static FILE *record_log;
static int corrupt_next;
static uint8_t message[4096];
static size_t message_length;
static uint8_t reply[4096];
static size_t reply_length;
static int reply_packets, reply_packet;

static uint16_t crc16(const uint8_t *data, size_t length)
{
    uint16_t crc = 0;
    size_t i;
    int bit;
    for (i = 0; i < length; i++) {
        crc ^= (uint16_t)(data[i] << 8);
        for (bit = 0; bit < 8; bit++)
            crc = (crc & 0x8000) ? (uint16_t)((crc << 1) ^ 0x1021) : (uint16_t)(crc << 1);
    }
    return crc;
}

static uint8_t read_byte(void)
{
    uint8_t byte;
    if (read(tty, &byte, 1) != 1)
        exit(0);
    return byte;
}

static void write_bytes(const uint8_t *bytes, size_t length)
{
    if (write(tty, bytes, length) != (ssize_t)length)
        exit(0);
}

/* An ACK (2) or NAK (3): six header bytes and the CRC between two ENDs, not escaped. */
static void send_ack(uint8_t type, uint8_t packet, uint8_t total)
{
    uint8_t frame[10] = { SLIP_END, type, 0, 0, 8, packet, total, 0, 0, SLIP_END };
    uint16_t crc = crc16(frame + 1, 6);
    frame[7] = (uint8_t)(crc >> 8);
    frame[8] = (uint8_t)crc;
    write_bytes(frame, sizeof frame);
}

/* Sends packet number reply_packet (1-based) of the reply, SLIP framed. */
static void send_reply_packet(void)
{
    uint8_t packet[PAYLOAD_SIZE + 8], frame[2 * sizeof packet + 2];
    size_t offset = (size_t)(reply_packet - 1) * PAYLOAD_SIZE, size, n = 0, i;
    uint16_t crc;

    size = reply_length - offset < PAYLOAD_SIZE ? reply_length - offset : PAYLOAD_SIZE;
    packet[0] = 1; packet[1] = 0; packet[2] = 0;
    packet[3] = (uint8_t)(size + 8);
    packet[4] = (uint8_t)reply_packet;
    packet[5] = (uint8_t)reply_packets;
    memcpy(packet + 6, reply + offset, size);
    crc = crc16(packet, size + 6);
    packet[size + 6] = (uint8_t)(crc >> 8);
    packet[size + 7] = (uint8_t)crc;

    frame[n++] = SLIP_END;
    for (i = 0; i < size + 8; i++) {
        if (packet[i] == SLIP_END) { frame[n++] = SLIP_ESC; frame[n++] = SLIP_ESC_END; }
        else if (packet[i] == SLIP_ESC) { frame[n++] = SLIP_ESC; frame[n++] = SLIP_ESC_ESC; }
        else frame[n++] = packet[i];
    }
    frame[n++] = SLIP_END;
    write_bytes(frame, n);
}

static void handle_packet(uint8_t *packet, size_t length)
{
    uint16_t crc;

    if (length < 8 || packet[0] != 1)
        return;
    if (corrupt_next) {
        packet[6] ^= 0x01;
        corrupt_next = 0;
    }
    crc = (uint16_t)(packet[length - 2] << 8 | packet[length - 1]);
    if (crc16(packet, length - 2) != crc) {
        if (record_log) {
            fprintf(record_log, "NAK %02X\n", packet[4]);
            fflush(record_log);
        }
        send_ack(3, packet[4], packet[5]);
        return;
    }
    send_ack(2, packet[4], packet[5]);

    if (packet[4] == 1)
        message_length = 0;
    if (message_length + length - 8 <= sizeof message) {
        memcpy(message + message_length, packet + 6, length - 8);
        message_length += length - 8;
    }
    if (packet[4] == packet[5]) {
        /* The answer: the message with its context raised by 16. */
        memcpy(reply, message, message_length);
        reply_length = message_length;
        if (reply_length > 2)
            reply[2] += 16;
        reply_packets = (int)((reply_length + PAYLOAD_SIZE - 1) / PAYLOAD_SIZE);
        reply_packet = 1;
        usleep(20000);
        send_reply_packet();
    }
}

/* A frame that began with END: the host's ACK/NAK, or a SLIP-encoded data packet. */
static void read_frame(void)
{
    uint8_t packet[512], byte = read_byte();
    size_t length = 0;
    int i;

    while (byte == SLIP_END)
        byte = read_byte();
    if (byte == 2 || byte == 3) {
        /* The rest of the 10 bytes: 0, 0, 8, packet, total, the CRC and END. */
        for (i = 0; i < 8; i++)
            read_byte();
        if (byte == 2 && reply_packet > 0 && reply_packet < reply_packets) {
            reply_packet++;
            send_reply_packet();
        } else if (byte == 3 && reply_packet > 0) {
            send_reply_packet();
        }
        return;
    }
    for (;;) {
        if (byte == SLIP_END)
            break;
        if (byte == SLIP_ESC)
            byte = read_byte() == SLIP_ESC_END ? SLIP_END : SLIP_ESC;
        if (length < sizeof packet)
            packet[length++] = byte;
        byte = read_byte();
    }
    handle_packet(packet, length);
}

/* Reads the rest of a HEX record that began with ':' (0x3A) into record; returns its length. */
static size_t read_record(uint8_t *record)
{
    size_t length = 2, i;
    record[0] = 0x3A;
    record[1] = read_byte();
    for (i = 0; i < (size_t)record[1] + 4; i++)
        record[length++] = read_byte();
    return length;
}

/* Checks and logs one record; returns its type, or -1 when its checksum does not check out. */
static int take_record(const uint8_t *record, size_t length)
{
    uint8_t sum = 0;
    size_t i;
    for (i = 1; i < length; i++)
        sum += record[i];
    if (sum != 0)
        return -1;
    if (record_log) {
        fprintf(record_log, "%02X%02X %02X\n", record[2], record[3], record[4]);
        fflush(record_log);
    }
    return record[4];
}

static void read_sr2_record(void)
{
    uint8_t record[300], answer[2] = { 0x3A, 0x01 };
    int type = take_record(record, read_record(record));
    if (type == 1)
        answer[1] = 0x03;
    else if (type < 0)
        answer[1] = 0x05;
    write_bytes(answer, 2);
}

static void read_sr3_message(void)
{
    uint8_t header[8], body[8192], answer[8] = { 1, 0x80, 0, 0, 0, 0, 0, 0x10 };
    size_t length, offset = 0, i;
    int type = 0;

    header[0] = 1;
    for (i = 1; i < 8; i++)
        header[i] = read_byte();
    length = (size_t)(header[4] | header[5] << 8);
    for (i = 8; i < length && i - 8 < sizeof body; i++)
        body[i - 8] = read_byte();
    for (i = 0; i < header[3] && offset + 6 <= length - 8 && type != 1; i++) {
        size_t record_length = (size_t)body[offset + 1] + 6;
        type = take_record(body + offset, record_length);
        if (type < 0)
            answer[1] = 0x11;
        offset += record_length;
    }
    if (type == 1)
        answer[7] = 0x11;
    write_bytes(answer, 8);
}

int main(int argc, char **argv)
{
    struct termios settings;
    int i;

    if (argc < 2) {
        fprintf(stderr, "usage: serial_radio TTY [--log FILE] [--corrupt-first]\n");
        return 2;
    }
    for (i = 2; i < argc; i++) {
        if (strcmp(argv[i], "--log") == 0 && i + 1 < argc)
            record_log = fopen(argv[++i], "w");
        else if (strcmp(argv[i], "--corrupt-first") == 0)
            corrupt_next = 1;
    }
    tty = open(argv[1], O_RDWR | O_NOCTTY);
    if (tty < 0) {
        perror(argv[1]);
        return 1;
    }
    tcgetattr(tty, &settings);
    cfmakeraw(&settings);
    tcsetattr(tty, TCSANOW, &settings);
    printf("ready\n");
    fflush(stdout);

    for (;;) {
        uint8_t byte = read_byte();
        if (byte == SLIP_END)
            read_frame();
        else if (byte == 0x3A)
            read_sr2_record();
        else if (byte == 0x01)
            read_sr3_message();
    }
}
