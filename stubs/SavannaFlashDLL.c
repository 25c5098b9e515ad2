/*
 * Stand-in for the Mirevel USB flash driver (SavannaFlashDLL) and the radio on the cable, built as
 * libSavannaFlashDLL.so for Mono. The attached radio comes from SAVANNA_STUB_DEVICE (stub_device.h).
 * A flash-mode radio greets an opened link with the 7-byte boot packet, takes flash images and
 * writes the bytes it received to the folder SAVANNA_STUB_OUT, and after a reset leaves flash mode
 * until another radio (another serial) is attached. A Jayhawk answers reads with what was written.
 */
#include <stdint.h>
#include <unistd.h>
#include "stub_device.h"

typedef void (*progress_callback)(int value);

static const uint8_t BOOT_PACKET[7] = { 0x05, 0x01, 0x05, 0x01, 0x24, 0x30, 0x07 };

static struct stub_device opened_device;
static int is_open;
static int is_flash_initialised;
static char reset_serial[64];
static uint8_t pending[65536];
static size_t pending_length;
static int progress_max, progress_value;

static void queue_bytes(const uint8_t *bytes, size_t length)
{
    if (length > sizeof pending - pending_length)
        length = sizeof pending - pending_length;
    memcpy(pending + pending_length, bytes, length);
    pending_length += length;
}

static int is_flash_open(void)
{
    return is_open && opened_device.kind == STUB_FLASH;
}

int Test(void) { return 1; }

int SavannaOpen(const char *usbPath)
{
    struct stub_device device = stub_attached_device();
    char path[256];

    is_open = 0;
    pending_length = 0;
    is_flash_initialised = 0;
    if (device.kind == STUB_NONE || usbPath == NULL)
        return 0;
    stub_device_path(&device, path, sizeof path);
    if (strcmp(path, usbPath) != 0)
        return 0;
    /* A radio that was reset has rebooted out of flash mode. */
    if (device.kind == STUB_FLASH && strcmp(reset_serial, device.serial) == 0)
        return 0;

    opened_device = device;
    is_open = 1;
    if (device.kind == STUB_FLASH)
        queue_bytes(BOOT_PACKET, sizeof BOOT_PACKET);
    return 1;
}

void SavannaClose(void)
{
    is_open = 0;
    is_flash_initialised = 0;
    pending_length = 0;
}

int64_t SavannaRead(uint8_t *buffer, uint32_t size, uint32_t timeoutMS)
{
    size_t count;

    if (!is_open)
        return -1;
    if (pending_length == 0) {
        usleep(timeoutMS > 10 ? 10000 : timeoutMS * 1000);
        return 0;
    }
    count = pending_length < size ? pending_length : size;
    memcpy(buffer, pending, count);
    memmove(pending, pending + count, pending_length - count);
    pending_length -= count;
    return (int64_t)count;
}

int64_t SavannaWrite(const uint8_t *buffer, uint32_t size)
{
    if (!is_open)
        return -1;
    if (opened_device.kind == STUB_JAYHAWK)
        queue_bytes(buffer, size);
    return size;
}

int32_t SavannaInit(void)
{
    if (!is_flash_open())
        return 0;
    pending_length = 0;
    is_flash_initialised = 1;
    return 1;
}

int32_t SavannaFlashFileWCB(const char *name, progress_callback getProgressMax, progress_callback getProgressValue)
{
    FILE *input, *output;
    const char *outFolder = getenv("SAVANNA_STUB_OUT");
    const char *baseName;
    char outPath[1024];
    uint8_t chunk[4096];
    size_t count;
    long length;

    if (!is_flash_open() || !is_flash_initialised || name == NULL)
        return 0;
    input = fopen(name, "rb");
    if (input == NULL)
        return 0;
    fseek(input, 0, SEEK_END);
    length = ftell(input);
    fseek(input, 0, SEEK_SET);

    baseName = strrchr(name, '/');
    baseName = baseName ? baseName + 1 : name;
    snprintf(outPath, sizeof outPath, "%s/%s", outFolder ? outFolder : ".", baseName);
    output = fopen(outPath, "wb");
    if (output == NULL) {
        fclose(input);
        return 0;
    }

    progress_max = (int)length;
    progress_value = 0;
    if (getProgressMax)
        getProgressMax(progress_max);
    while ((count = fread(chunk, 1, sizeof chunk, input)) > 0) {
        fwrite(chunk, 1, count, output);
        progress_value += (int)count;
        if (getProgressValue)
            getProgressValue(progress_value);
    }
    fclose(input);
    fclose(output);
    return 1;
}

int32_t SavannaFlashFile(const char *name)
{
    return SavannaFlashFileWCB(name, NULL, NULL);
}

int32_t SavannaGetFlashProgressMax(void) { return progress_max; }
int32_t SavannaGetFlashProgressValue(void) { return progress_value; }

int SavannaDeviceReset(void)
{
    if (!is_flash_open())
        return 0;
    snprintf(reset_serial, sizeof reset_serial, "%s", opened_device.serial);
    is_flash_initialised = 0;
    pending_length = 0;
    return 1;
}

int32_t SavannaGetRadioType(void)
{
    return is_flash_open() ? opened_device.radio_type : -1;
}

/* Raw types 0 to 3 are the four original kinds; later kinds carry their own values. */
int32_t SavannaIsRadioPortable(int32_t radioType) { return radioType == 0; }
int32_t SavannaIsRadioMobile(int32_t radioType) { return radioType == 1; }
int32_t SavannaIsRadioControlHead(int32_t radioType) { return radioType == 2; }
int32_t SavannaIsRadioHandHeldControlHead(int32_t radioType) { return radioType == 3; }
