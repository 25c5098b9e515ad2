/*
 * Stand-in for the attached radio, shared by the USB driver and Windows API stand-ins.
 * SAVANNA_STUB_DEVICE names what is plugged in:
 *   unset or "none"                no radio
 *   "flash[:TYPE[:SERIAL]]"        a Savanna in flash mode; TYPE is the driver's raw radio type
 *                                  (default 0, a negative type cannot be read), SERIAL tells one
 *                                  radio from the next (default 1)
 *   "jayhawk"                      a Jayhawk
 */
#ifndef STUB_DEVICE_H
#define STUB_DEVICE_H

#include <stdlib.h>
#include <string.h>
#include <stdio.h>

enum stub_device_kind { STUB_NONE, STUB_FLASH, STUB_JAYHAWK };

struct stub_device {
    enum stub_device_kind kind;
    int radio_type;
    char serial[64];
};

/* Vendor and product ids, as USBDevice reads them from a device path. */
#define STUB_JAYHAWK_PID "pid_0101"
#define STUB_FLASH_PID "pid_0104"

static inline struct stub_device stub_attached_device(void)
{
    struct stub_device device = { STUB_NONE, 0, "1" };
    const char *value = getenv("SAVANNA_STUB_DEVICE");

    if (value == NULL)
        return device;
    if (strcmp(value, "jayhawk") == 0) {
        device.kind = STUB_JAYHAWK;
    } else if (strncmp(value, "flash", 5) == 0) {
        device.kind = STUB_FLASH;
        if (value[5] == ':') {
            char *end;
            device.radio_type = (int)strtol(value + 6, &end, 10);
            if (*end == ':')
                snprintf(device.serial, sizeof device.serial, "%s", end + 1);
        }
    }
    return device;
}

/* The device path Windows would report for the attached radio. */
static inline void stub_device_path(const struct stub_device *device, char *path, size_t size)
{
    const char *pid = device->kind == STUB_JAYHAWK ? STUB_JAYHAWK_PID : STUB_FLASH_PID;
    snprintf(path, size, "\\\\?\\usb#vid_2b5e&%s#%s#{6f3c2a10-4b1e-4c8d-9a57-3e0d1b2c4a0%c}",
             pid, device->serial, device->kind == STUB_JAYHAWK ? '1' : '4');
}

#endif
