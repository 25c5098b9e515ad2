/*
 * Stand-in for the Windows API functions (user32, kernel32, setupapi) that GUIUtil and the Mirevel
 * USB layer call, built as libwin32stub.so; CommonMirevel.dll.config maps the Windows library
 * names to it under Mono. Device notifications are accepted, console calls succeed on the
 * terminal the process already has, and SetupAPI lists the radio of SAVANNA_STUB_DEVICE.
 */
#include <stdint.h>
#include <unistd.h>
#include "stub_device.h"

typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } guid_t;

typedef struct {
    int32_t cbSize;
    guid_t InterfaceClassGuid;
    int32_t Flags;
    void *Reserved;
} sp_device_interface_data;

/* The radio interface classes of USBDevice: the last byte tells them apart. */
static const guid_t RADIO_GUID_BASE = { 0x6f3c2a10, 0x4b1e, 0x4c8d, { 0x9a, 0x57, 0x3e, 0x0d, 0x1b, 0x2c, 0x4a, 0x00 } };
#define JAYHAWK_GUID_LAST 0x01
#define SAVANNA_FLASH_GUID_LAST 0x04

static intptr_t next_notification_handle = 0x100;

/* user32 */
void *RegisterDeviceNotificationW(void *recipient, void *filter, int flags)
{
    (void)recipient; (void)filter; (void)flags;
    return (void *)next_notification_handle++;
}

int UnregisterDeviceNotification(void *handle) { (void)handle; return 1; }

void *GetForegroundWindow(void) { return NULL; }

/* The foreground window is taken to be this process's own. */
uint32_t GetWindowThreadProcessId(void *window, int32_t *processId)
{
    (void)window;
    if (processId)
        *processId = (int32_t)getpid();
    return 1;
}

/* kernel32: the process keeps the terminal it was started from. */
int AllocConsole(void) { return 1; }
int FreeConsole(void) { return 1; }
int AttachConsole(int32_t processId) { (void)processId; return 1; }

/* setupapi */
struct device_info_set { guid_t guid; };

static int is_attached_class(const guid_t *guid, struct stub_device *device)
{
    guid_t base = *guid;

    *device = stub_attached_device();
    base.data4[7] = 0;
    if (device->kind == STUB_NONE || memcmp(&base, &RADIO_GUID_BASE, sizeof base) != 0)
        return 0;
    return guid->data4[7] == (device->kind == STUB_JAYHAWK ? JAYHAWK_GUID_LAST : SAVANNA_FLASH_GUID_LAST);
}

void *SetupDiGetClassDevsW(const guid_t *classGuid, const uint16_t *enumerator, void *parent, int flags)
{
    struct device_info_set *set = malloc(sizeof *set);
    (void)enumerator; (void)parent; (void)flags;
    set->guid = *classGuid;
    return set;
}

int SetupDiEnumDeviceInterfaces(void *set, void *deviceInfoData, const guid_t *interfaceGuid, int memberIndex, sp_device_interface_data *data)
{
    struct stub_device device;
    (void)set; (void)deviceInfoData;
    if (memberIndex != 0 || !is_attached_class(interfaceGuid, &device))
        return 0;
    data->InterfaceClassGuid = *interfaceGuid;
    data->Flags = 1;
    return 1;
}

int SetupDiGetDeviceInterfaceDetailW(void *set, sp_device_interface_data *data, uint8_t *detail, int detailSize, int32_t *requiredSize, void *deviceInfoData)
{
    struct stub_device device;
    char path[256];
    size_t length, i;
    int32_t needed;
    (void)set; (void)deviceInfoData;

    if (!is_attached_class(&data->InterfaceClassGuid, &device))
        return 0;
    stub_device_path(&device, path, sizeof path);
    length = strlen(path);
    needed = (int32_t)(4 + (length + 1) * 2);
    if (requiredSize)
        *requiredSize = needed;
    if (detail == NULL || detailSize < needed)
        return 0;
    /* DevicePath follows the DWORD cbSize, as UTF-16. */
    for (i = 0; i <= length; i++) {
        detail[4 + i * 2] = (uint8_t)path[i];
        detail[4 + i * 2 + 1] = 0;
    }
    return 1;
}

int SetupDiDestroyDeviceInfoList(void *set) { free(set); return 1; }
