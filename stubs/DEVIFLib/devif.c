/*
 * Stand-in for the DAS device's native library, Dalvetia.Dashboard.DEVIFLibWrapper.dll, with the 12
 * entry points that the DEVIF service imports. A DAS stands at each disk of this machine
 * (/sys/block/NAME with a device behind it, its device id /dev/NAME); its LEDs, standby timer,
 * capacity LED and drive test are kept in memory while the process runs. Every entry returns 0 on
 * success. Strings come as UTF-8 and bool as a 4-byte int, as Mono marshals them here.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define MAX_DEVICES 32
#define DEFAULT_STANDBY_SECONDS 1800
#define DIAGNOSTIC_MILLISECONDS 2000

/* The layout of DeviceAttributes in the DEVIF service. */
typedef struct
{
    char productID[17];
    char cPID[17];
    char serialNo[21];
    char revision[7];
    unsigned short PID;
    unsigned short VID;
    char driveLetter[101];
    unsigned char powerSupported, ledSupported, capacityLedSupported, SMARTSupported;
    unsigned char SAT, mini, raid0Supported, raid01Supported, VSPID;
} DeviceAttributes;

typedef struct
{
    char id[64];
    int ledOn;
    int standbySeconds;
    int capacityLedOn;
    int percentFilled;
    long long diagnosticStart; /* milliseconds; 0 while no drive test was sent */
    int diagnosticFlags;
} Device;

static Device devices[MAX_DEVICES];
static int deviceCount;
static Device *selected;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000LL + ts.tv_nsec / 1000000;
}

/* The disk's folder under /sys/block, for a device id /dev/NAME; 0 when there is no such disk. */
static int disk_folder(const char *deviceId, char *folder, size_t size)
{
    struct stat st;
    char device[300];
    const char *name = deviceId ? strrchr(deviceId, '/') : NULL;
    if (name == NULL || strncmp(deviceId, "/dev/", 5) != 0 || strlen(deviceId) >= sizeof(devices[0].id))
    {
        return 0;
    }
    snprintf(folder, size, "/sys/block/%s", name + 1);
    snprintf(device, sizeof device, "%s/device", folder);
    return stat(device, &st) == 0;
}

/* The device of the id, taken into the table the first time a disk is asked for; NULL when none. */
static Device *find_device(const char *deviceId)
{
    char folder[200];
    int i;
    for (i = 0; i < deviceCount; i++)
    {
        if (strcmp(devices[i].id, deviceId) == 0)
        {
            return &devices[i];
        }
    }
    if (deviceCount == MAX_DEVICES || !disk_folder(deviceId, folder, sizeof folder))
    {
        return NULL;
    }
    Device *device = &devices[deviceCount++];
    memset(device, 0, sizeof *device);
    strcpy(device->id, deviceId);
    device->ledOn = 1;
    device->standbySeconds = DEFAULT_STANDBY_SECONDS;
    device->capacityLedOn = 1;
    return device;
}

/* The first line of a file under the folder, without its line end; empty when it can't be read. */
static void read_value(const char *folder, const char *file, char *value, size_t size)
{
    char path[300];
    snprintf(path, sizeof path, "%s/%s", folder, file);
    value[0] = '\0';
    FILE *f = fopen(path, "r");
    if (f != NULL)
    {
        if (fgets(value, (int)size, f) == NULL)
        {
            value[0] = '\0';
        }
        value[strcspn(value, "\n")] = '\0';
        fclose(f);
    }
}

/* The mount points of the disk and its partitions, space-separated, or UNKNOWN when none. */
static void mount_points(const char *deviceId, char *letters, size_t size)
{
    char source[256], target[256];
    size_t length = strlen(deviceId);
    letters[0] = '\0';
    FILE *mounts = fopen("/proc/mounts", "r");
    while (mounts != NULL && fscanf(mounts, "%255s %255s %*[^\n]", source, target) == 2)
    {
        if (strncmp(source, deviceId, length) == 0 && strlen(letters) + strlen(target) + 2 < size)
        {
            if (letters[0] != '\0')
            {
                strcat(letters, " ");
            }
            strcat(letters, target);
        }
    }
    if (mounts != NULL)
    {
        fclose(mounts);
    }
    if (letters[0] == '\0')
    {
        snprintf(letters, size, "UNKNOWN");
    }
}

static int diagnostic_flags(int isSAT, int isRaid0Supported, int isRaid01Supported)
{
    return (isSAT ? 1 : 0) | (isRaid0Supported ? 2 : 0) | (isRaid01Supported ? 4 : 0);
}

int SetSelectedDevice(const char *deviceId)
{
    pthread_mutex_lock(&lock);
    Device *device = find_device(deviceId);
    if (device != NULL)
    {
        selected = device;
    }
    pthread_mutex_unlock(&lock);
    return device != NULL ? 0 : 1;
}

int GetDeviceAttributes(const char *deviceId, unsigned char *isValid, DeviceAttributes *attributes)
{
    char folder[200], value[128];
    pthread_mutex_lock(&lock);
    Device *device = find_device(deviceId);
    pthread_mutex_unlock(&lock);
    *isValid = 0;
    if (device == NULL || !disk_folder(deviceId, folder, sizeof folder))
    {
        return 1;
    }
    memset(attributes, 0, sizeof *attributes);
    read_value(folder, "device/model", value, sizeof value);
    snprintf(attributes->productID, sizeof attributes->productID, "%s", value[0] ? value : "DAS");
    snprintf(attributes->cPID, sizeof attributes->cPID, "%s", attributes->productID);
    read_value(folder, "serial", value, sizeof value);
    snprintf(attributes->serialNo, sizeof attributes->serialNo, "%s", value[0] ? value : strrchr(deviceId, '/') + 1);
    read_value(folder, "device/rev", value, sizeof value);
    snprintf(attributes->revision, sizeof attributes->revision, "%s", value[0] ? value : "1.0");
    read_value(folder, "device/device", value, sizeof value);
    attributes->PID = (unsigned short)strtol(value, NULL, 16);
    read_value(folder, "device/vendor", value, sizeof value);
    attributes->VID = (unsigned short)strtol(value, NULL, 16);
    mount_points(deviceId, attributes->driveLetter, sizeof attributes->driveLetter);
    attributes->powerSupported = attributes->ledSupported = attributes->capacityLedSupported = 1;
    attributes->SMARTSupported = attributes->SAT = 1;
    *isValid = 1;
    return 0;
}

int GetDevicePowerSettings(const char *deviceId, int *seconds, int getDefaultValue)
{
    pthread_mutex_lock(&lock);
    Device *device = find_device(deviceId);
    if (device != NULL)
    {
        *seconds = getDefaultValue ? DEFAULT_STANDBY_SECONDS : device->standbySeconds;
    }
    pthread_mutex_unlock(&lock);
    return device != NULL ? 0 : 1;
}

int GetSelectedDevicePowerSettings(int *seconds, int getDefaultValue)
{
    pthread_mutex_lock(&lock);
    if (selected != NULL)
    {
        *seconds = getDefaultValue ? DEFAULT_STANDBY_SECONDS : selected->standbySeconds;
    }
    pthread_mutex_unlock(&lock);
    return selected != NULL ? 0 : 1;
}

/* Takes the standby timer in seconds, or -1 for never. */
int SetSelectedDevicePowerSettings(int seconds)
{
    int ret = 1;
    pthread_mutex_lock(&lock);
    if (selected != NULL && (seconds > 0 || seconds == -1))
    {
        selected->standbySeconds = seconds;
        ret = 0;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

/* Starts the drive test of the selected device. */
int SendSelectedDeviceDiagnostic(int isSAT, int isMini, int isRaid0Supported, int isRaid01Supported)
{
    pthread_mutex_lock(&lock);
    if (selected != NULL)
    {
        selected->diagnosticStart = now_ms();
        selected->diagnosticFlags = diagnostic_flags(isSAT, isRaid0Supported, isRaid01Supported);
    }
    pthread_mutex_unlock(&lock);
    return selected != NULL ? 0 : 1;
}

/* The drive test's progress: 0 before any test, then up to 100 when it has passed (status 0). */
int PullSelectedDeviceDiagnosticStatus(int *percent, int *status, int isSAT, int isRaid0Supported, int isRaid01Supported)
{
    int ret = 1;
    pthread_mutex_lock(&lock);
    if (selected != NULL && selected->diagnosticStart == 0)
    {
        *percent = 0;
        *status = 0;
        ret = 0;
    }
    else if (selected != NULL && selected->diagnosticFlags == diagnostic_flags(isSAT, isRaid0Supported, isRaid01Supported))
    {
        long long elapsed = now_ms() - selected->diagnosticStart;
        *percent = elapsed >= DIAGNOSTIC_MILLISECONDS ? 100 : (int)(elapsed * 100 / DIAGNOSTIC_MILLISECONDS);
        *status = 0;
        ret = 0;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int GetSelectedDeviceLedStatus(int *ledOn)
{
    pthread_mutex_lock(&lock);
    if (selected != NULL)
    {
        *ledOn = selected->ledOn;
    }
    pthread_mutex_unlock(&lock);
    return selected != NULL ? 0 : 1;
}

int SetSelectedDeviceLedStatus(int ledOn)
{
    pthread_mutex_lock(&lock);
    if (selected != NULL)
    {
        selected->ledOn = ledOn != 0;
    }
    pthread_mutex_unlock(&lock);
    return selected != NULL ? 0 : 1;
}

int GetSelectedDeviceCapacityLedStatus(int *ledOn)
{
    pthread_mutex_lock(&lock);
    if (selected != NULL)
    {
        *ledOn = selected->capacityLedOn;
    }
    pthread_mutex_unlock(&lock);
    return selected != NULL ? 0 : 1;
}

/* Lights the capacity LED of the selected device for the share filled, 0 to 100. */
int SetSelectedDeviceCapacityLedStatus(int ledOn, int percentFilled)
{
    int ret = 1;
    pthread_mutex_lock(&lock);
    if (selected != NULL && percentFilled >= 0 && percentFilled <= 100)
    {
        selected->capacityLedOn = ledOn != 0;
        selected->percentFilled = percentFilled;
        ret = 0;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int RefreshSelectedDeviceCapacityLedStatus(const char *deviceId, int percentFilled)
{
    int ret = 1;
    pthread_mutex_lock(&lock);
    Device *device = find_device(deviceId);
    if (device != NULL && percentFilled >= 0 && percentFilled <= 100)
    {
        device->percentFilled = percentFilled;
        ret = 0;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}
