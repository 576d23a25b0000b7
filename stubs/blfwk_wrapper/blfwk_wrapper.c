/*
 * Stand-in for the native bootloader library blfwk_wrapper that 001_BlfwkDotNet (Blfwk) calls.
 * The mouse's bootloader is a device these machines lack, so this small C library simulates one:
 * it keeps a flash array, the flash security state and its lock (backdoor) key, the properties
 * that Blfwk asks for, and it calls the progress callback while flashing an Intel HEX file
 * (erasing first every sector that the file's data touches).
 * It is built by 001's project with gcc into libblfwk_wrapper.so beside the program.
 *
 * Every entry point returns 1 on success and 0 on failure (writing the reason into errorMessage),
 * as Blfwk's callers read it.
 *
 * The simulated device:
 *   - answers connect() for the bootloader's VID 0x15A2 / PID 0x0073 only;
 *   - 256 KiB of flash (0x40000), sector size 1 KiB; writing can only clear bits, as real flash;
 *   - flash config at 0x400: bytes 0..7 are the lock key, byte 12 is FSEC; the device is secured
 *     unless (FSEC & 3) == 2. Security is read from flash at connect and at reset; while secured,
 *     reads, writes and region erases are refused until unlockWithKey/unlockWithStringKey is given
 *     the key from flash (a wrong key is refused);
 *   - factory area at 0x3E000: the serial number at 0x3E00C (9 bytes); it can be read while secured,
 *     since the serial is needed to get the key.
 * Its initial state (a new device):
 *   serial number  ASCII "ZM0000042"
 *   lock key       0x3A 0x5C 0x91 0x07 0xE4 0x2B 0x6D 0xF0  (hex string "3A5C9107E42B6DF0")
 *   unique id      GetProperty(UniqueDeviceId) answers [0, 0x5A4D0042]
 *   FSEC           0xFF (secured)
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

#define FLASH_SIZE 0x40000u
#define SECTOR_SIZE 0x400u
#define FLASH_CONFIG 0x400u
#define FACTORY_AREA 0x3E000u
#define SERIAL_ADDRESS 0x3E00Cu
#define BOOTLOADER_VID 0x15A2
#define BOOTLOADER_PID 0x0073
#define UNIQUE_ID 0x5A4D0042

enum { ListProperties = 0, BootloaderVersion = 1, FlashStartAddress = 3, FlashSizeInBytes = 4,
       FlashSectorSize = 5, FlashBlockCount = 6, MaxPacketSize = 11, FlashSecurityState = 17,
       UniqueDeviceId = 18 };

typedef void (*progress_callback)(int percent, int segmentIndex, int segmentCount);

static uint8_t flash[FLASH_SIZE];
static int initialised;
static int secured;
static int connections;

static int fail(char *errorMessage, unsigned int maxLen, const char *message)
{
    if (errorMessage && maxLen > 0)
    {
        snprintf(errorMessage, maxLen, "%s", message);
    }
    return 0;
}

static void read_security(void)
{
    secured = (flash[FLASH_CONFIG + 12] & 3) != 2;
}

static void initialise(void)
{
    static const uint8_t key[8] = { 0x3A, 0x5C, 0x91, 0x07, 0xE4, 0x2B, 0x6D, 0xF0 };
    if (initialised)
    {
        return;
    }
    memset(flash, 0xFF, sizeof flash);
    memcpy(flash + FLASH_CONFIG, key, sizeof key);
    memcpy(flash + SERIAL_ADDRESS, "ZM0000042", 9);
    initialised = 1;
}

static int check_handle(void *updater, char *errorMessage, unsigned int maxLen)
{
    if (updater != (void *)flash || connections == 0)
    {
        return fail(errorMessage, maxLen, "Not connected to the bootloader");
    }
    return 1;
}

static int check_access(void *updater, uint32_t address, uint32_t length, char *errorMessage, unsigned int maxLen)
{
    if (!check_handle(updater, errorMessage, maxLen))
    {
        return 0;
    }
    if (secured)
    {
        return fail(errorMessage, maxLen, "kStatus_SecurityViolation: flash is secured");
    }
    if (address > FLASH_SIZE || length > FLASH_SIZE - address)
    {
        return fail(errorMessage, maxLen, "kStatus_FlashAddressError: outside of flash");
    }
    return 1;
}

int connect(void **updater, short vid, short pid, char *errorMessage, unsigned int maxLen)
{
    *updater = NULL;
    if ((uint16_t)vid != BOOTLOADER_VID || (uint16_t)pid != BOOTLOADER_PID)
    {
        return fail(errorMessage, maxLen, "No bootloader found with that VID/PID");
    }
    initialise();
    if (connections++ == 0)
    {
        read_security();
    }
    *updater = flash;
    return 1;
}

void disconnect(void *updater)
{
    if (updater == (void *)flash && connections > 0)
    {
        connections--;
    }
}

int getProperty(void *updater, uint32_t property, int32_t *result, int maxLen, int *actualLen,
                char *errorMessage, unsigned int maxErrorLen)
{
    int32_t value;
    *actualLen = 0;
    if (!check_handle(updater, errorMessage, maxErrorLen))
    {
        return 0;
    }
    switch (property)
    {
    case BootloaderVersion: value = 0x4B020100; break;
    case FlashStartAddress: value = 0; break;
    case FlashSizeInBytes: value = (int32_t)FLASH_SIZE; break;
    case FlashSectorSize: value = (int32_t)SECTOR_SIZE; break;
    case FlashBlockCount: value = 1; break;
    case MaxPacketSize: value = 32; break;
    case FlashSecurityState: value = secured; break;
    case UniqueDeviceId: value = UNIQUE_ID; break;
    default: return fail(errorMessage, maxErrorLen, "kStatus_UnknownProperty");
    }
    if (maxLen < 2)
    {
        return fail(errorMessage, maxErrorLen, "Result buffer too small");
    }
    result[0] = 0;
    result[1] = value;
    *actualLen = 2;
    return 1;
}

int getFlshSize(void *updater, uint32_t *flashSize, char *errorMessage, unsigned int maxLen)
{
    *flashSize = FLASH_SIZE;
    return check_handle(updater, errorMessage, maxLen);
}

int getSectorSize(void *updater, uint32_t *sectorSize, char *errorMessage, unsigned int maxLen)
{
    *sectorSize = SECTOR_SIZE;
    return check_handle(updater, errorMessage, maxLen);
}

static void program(uint32_t address, const uint8_t *data, uint32_t length)
{
    for (uint32_t i = 0; i < length; i++)
    {
        flash[address + i] &= data[i];
    }
}

int writeFlashData(void *updater, uint32_t address, const uint8_t *buffer, uint32_t length,
                   char *errorMessage, unsigned int maxLen)
{
    if (!check_access(updater, address, length, errorMessage, maxLen))
    {
        return 0;
    }
    program(address, buffer, length);
    return 1;
}

int eraseFlashRegion(void *updater, uint32_t address, uint32_t length, char *errorMessage, unsigned int maxLen)
{
    if (!check_access(updater, address, length, errorMessage, maxLen))
    {
        return 0;
    }
    memset(flash + address, 0xFF, length);
    return 1;
}

int eraseFlashAll(void *updater, uint32_t memoryId, char *errorMessage, unsigned int maxLen)
{
    if (!check_access(updater, 0, FLASH_SIZE, errorMessage, maxLen))
    {
        return 0;
    }
    if (memoryId != 0)
    {
        return fail(errorMessage, maxLen, "kStatus_InvalidArgument: unknown memory id");
    }
    memset(flash, 0xFF, FLASH_SIZE);
    return 1;
}

int eraseAllUnsecure(void *updater, char *errorMessage, unsigned int maxLen)
{
    if (!check_handle(updater, errorMessage, maxLen))
    {
        return 0;
    }
    /* Mass erase leaves the device unsecured: FSEC reads back as 0xFE. */
    memset(flash, 0xFF, FLASH_SIZE);
    flash[FLASH_CONFIG + 12] = 0xFE;
    secured = 0;
    return 1;
}

int reset(void *updater, char *errorMessage, unsigned int maxLen)
{
    if (!check_handle(updater, errorMessage, maxLen))
    {
        return 0;
    }
    read_security();
    return 1;
}

int unlockWithKey(void *updater, const uint8_t *key, char *errorMessage, unsigned int maxLen)
{
    if (!check_handle(updater, errorMessage, maxLen))
    {
        return 0;
    }
    if (memcmp(key, flash + FLASH_CONFIG, 8) != 0)
    {
        return fail(errorMessage, maxLen, "kStatus_SecurityViolation: wrong backdoor key");
    }
    secured = 0;
    return 1;
}

static int hex_value(const char *text, int digits, uint32_t *value)
{
    *value = 0;
    for (int i = 0; i < digits; i++)
    {
        if (!isxdigit((unsigned char)text[i]))
        {
            return 0;
        }
        *value = (*value << 4) | (uint32_t)(isdigit((unsigned char)text[i]) ? text[i] - '0' : (toupper((unsigned char)text[i]) - 'A' + 10));
    }
    return 1;
}

int unlockWithStringKey(void *updater, const char *key, char *errorMessage, unsigned int maxLen)
{
    uint8_t bytes[8];
    uint32_t value;
    if (key == NULL || strlen(key) != 16)
    {
        return fail(errorMessage, maxLen, "The key must be 16 hex digits");
    }
    for (int i = 0; i < 8; i++)
    {
        if (!hex_value(key + 2 * i, 2, &value))
        {
            return fail(errorMessage, maxLen, "The key must be 16 hex digits");
        }
        bytes[i] = (uint8_t)value;
    }
    return unlockWithKey(updater, bytes, errorMessage, maxLen);
}

/* One Intel HEX data record: its absolute address and bytes. */
typedef struct { uint32_t address; uint32_t length; uint8_t data[255]; int segment; } record;

int flashFirmwareWithProgressCallback(void *updater, const char *fileName, uint32_t baseAddress,
                                      progress_callback callback, char *errorMessage, unsigned int maxLen)
{
    if (!check_access(updater, 0, 0, errorMessage, maxLen))
    {
        return 0;
    }
    FILE *file = fopen(fileName, "r");
    if (file == NULL)
    {
        return fail(errorMessage, maxLen, "Cannot open the firmware file");
    }
    record *records = NULL;
    size_t count = 0, capacity = 0;
    uint32_t upper = 0, total = 0;
    int segments = 0, ok = 1, ended = 0;
    char line[600];
    while (ok && !ended && fgets(line, sizeof line, file))
    {
        uint32_t length, offset, type, value, sum = 0;
        size_t textLength = strcspn(line, "\r\n");
        if (textLength == 0)
        {
            continue;
        }
        if (line[0] != ':' || textLength < 11 || !hex_value(line + 1, 2, &length) || textLength != 11 + 2 * length
            || !hex_value(line + 3, 4, &offset) || !hex_value(line + 7, 2, &type))
        {
            ok = 0;
            break;
        }
        for (size_t i = 1; i + 1 < textLength && ok; i += 2)
        {
            ok = hex_value(line + i, 2, &value);
            sum += value;
        }
        if (!ok || (sum & 0xFF) != 0)
        {
            ok = 0;
            break;
        }
        switch (type)
        {
        case 0:
            if (count == capacity)
            {
                capacity = capacity ? capacity * 2 : 256;
                records = realloc(records, capacity * sizeof *records);
            }
            records[count].address = baseAddress + upper + offset;
            records[count].length = length;
            records[count].segment = segments == 0 ? 1 : segments;
            for (uint32_t i = 0; i < length; i++)
            {
                hex_value(line + 9 + 2 * i, 2, &value);
                records[count].data[i] = (uint8_t)value;
            }
            if (records[count].address > FLASH_SIZE || length > FLASH_SIZE - records[count].address)
            {
                ok = 0;
            }
            total += length;
            count++;
            break;
        case 1: ended = 1; break;
        case 2: hex_value(line + 9, 4, &value); upper = value << 4; segments++; break;
        case 4: hex_value(line + 9, 4, &value); upper = value << 16; segments++; break;
        default: break; /* start address records carry no data */
        }
    }
    fclose(file);
    if (!ok)
    {
        free(records);
        return fail(errorMessage, maxLen, "The firmware file is not valid Intel HEX within flash");
    }
    if (segments == 0)
    {
        segments = 1;
    }
    for (size_t i = 0; i < count; i++)
    {
        /* Every sector that the file's data touches is erased before any of it is programmed. */
        uint32_t first = records[i].address / SECTOR_SIZE * SECTOR_SIZE;
        uint32_t end = (records[i].address + records[i].length + SECTOR_SIZE - 1) / SECTOR_SIZE * SECTOR_SIZE;
        if (records[i].length > 0)
        {
            memset(flash + first, 0xFF, end - first);
        }
    }
    uint32_t written = 0;
    for (size_t i = 0; i < count; i++)
    {
        program(records[i].address, records[i].data, records[i].length);
        written += records[i].length;
        if (callback)
        {
            callback((int)(written * 100ull / total), records[i].segment, segments);
        }
    }
    free(records);
    return 1;
}

int readFlash(void *updater, uint32_t address, int length, uint8_t *result, char *errorMessage, unsigned int maxLen)
{
    if (length < 0 || (address >= FACTORY_AREA && address <= FLASH_SIZE && (uint32_t)length <= FLASH_SIZE - address
                       ? !check_handle(updater, errorMessage, maxLen)
                       : !check_access(updater, address, (uint32_t)length, errorMessage, maxLen)))
    {
        return 0;
    }
    memcpy(result, flash + address, (size_t)length);
    return 1;
}
