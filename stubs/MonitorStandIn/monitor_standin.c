/*
 * Stand-in, not the real thing: user32's EnumDisplayDevicesW and the monitor maker's
 * Monitor_MCCS_API_x64.dll, so that ColorSyncLib runs off Windows with no monitor attached.
 *
 * The displays come from the environment variable COLORSYNC_STANDIN_DISPLAYS, read at each call:
 *     <adapter>=<monitor>,<monitor>...;<adapter>=...
 * adapter: its device name, e.g. \\.\DISPLAY1; monitor: <hardware id>:<instance>:<support bits>,
 * e.g. ACR0A01:5&1a&0&UID1:0x1FFF. The host writes each monitor's EDID to the registry under
 * Enum\DISPLAY\<hardware id>\<instance>, as Windows does.
 *
 * init_MCCS opens a monitor of that description; the opened monitor keeps its display mode, colour
 * space, gamma index and gains for the life of the process, and each getter returns what was last
 * set. Monitor_Query_SupportDisplayMode reports the monitor's support bits.
 */
#include <stdbool.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_ADAPTERS 8
#define MAX_MONITORS 8
#define MAX_STATES 32
#define MAX_TEXT 128

#define DISPLAY_DEVICE_ATTACHED_TO_DESKTOP 0x1
#define DISPLAY_DEVICE_PRIMARY_DEVICE 0x4
#define DISPLAY_DEVICE_ACTIVE 0x1
#define DISPLAY_DEVICE_ATTACHED 0x2
#define EDD_GET_DEVICE_INTERFACE_NAME 0x1

typedef struct {
    uint32_t cb;
    uint16_t DeviceName[32];
    uint16_t DeviceString[128];
    uint32_t StateFlags;
    uint16_t DeviceID[128];
    uint16_t DeviceKey[128];
} DISPLAY_DEVICEW;

typedef struct {
    char hardware_id[MAX_TEXT];
    char instance[MAX_TEXT];
    uint32_t support;
} monitor_desc;

typedef struct {
    char name[32];
    int monitor_count;
    monitor_desc monitors[MAX_MONITORS];
} adapter_desc;

typedef struct {
    char hardware_id[MAX_TEXT];
    char instance[MAX_TEXT];
    uint32_t mode, color_space, gamma, rgain, ggain, bgain, support;
} monitor_state;

static monitor_state states[MAX_STATES];
static int state_count;
static monitor_state *opened;

static void copy_text(char *dst, size_t cap, const char *src)
{
    snprintf(dst, cap, "%s", src);
}

/* Fills adapters from the environment; returns how many there are. */
static int read_layout(adapter_desc *adapters)
{
    const char *env = getenv("COLORSYNC_STANDIN_DISPLAYS");
    char *text, *adapter_save, *item;
    int count = 0;

    if (env == NULL)
        return 0;
    text = strdup(env);
    for (item = strtok_r(text, ";", &adapter_save); item != NULL && count < MAX_ADAPTERS;
         item = strtok_r(NULL, ";", &adapter_save)) {
        char *monitors = strchr(item, '='), *monitor_save, *monitor;
        adapter_desc *adapter = &adapters[count++];

        memset(adapter, 0, sizeof(*adapter));
        if (monitors != NULL)
            *monitors++ = '\0';
        copy_text(adapter->name, sizeof(adapter->name), item);
        if (monitors == NULL)
            continue;
        for (monitor = strtok_r(monitors, ",", &monitor_save); monitor != NULL && adapter->monitor_count < MAX_MONITORS;
             monitor = strtok_r(NULL, ",", &monitor_save)) {
            monitor_desc *m = &adapter->monitors[adapter->monitor_count++];
            char *instance = strchr(monitor, ':'), *support = NULL;

            if (instance != NULL) {
                *instance++ = '\0';
                support = strchr(instance, ':');
                if (support != NULL)
                    *support++ = '\0';
            }
            copy_text(m->hardware_id, sizeof(m->hardware_id), monitor);
            copy_text(m->instance, sizeof(m->instance), instance != NULL ? instance : "");
            m->support = support != NULL ? (uint32_t)strtoul(support, NULL, 0) : 0;
        }
    }
    free(text);
    return count;
}

static void put_wide(uint16_t *dst, size_t cap, const char *src)
{
    size_t i;
    for (i = 0; i + 1 < cap && src[i] != '\0'; i++)
        dst[i] = (unsigned char)src[i];
    dst[i] = 0;
}

static void get_narrow(char *dst, size_t cap, const uint16_t *src)
{
    size_t i;
    for (i = 0; i + 1 < cap && src[i] != 0; i++)
        dst[i] = (char)src[i];
    dst[i] = '\0';
}

static adapter_desc *find_adapter(adapter_desc *adapters, int count, const uint16_t *device)
{
    char name[32];
    int i;

    get_narrow(name, sizeof(name), device);
    for (i = 0; i < count; i++)
        if (strcmp(adapters[i].name, name) == 0)
            return &adapters[i];
    return NULL;
}

int EnumDisplayDevicesW(const uint16_t *device, uint32_t index, DISPLAY_DEVICEW *dd, uint32_t flags)
{
    adapter_desc adapters[MAX_ADAPTERS], *adapter;
    int count = read_layout(adapters);
    char text[MAX_TEXT * 3];

    memset((char *)dd + sizeof(dd->cb), 0, sizeof(*dd) - sizeof(dd->cb));
    if (device == NULL) {
        if (index >= (uint32_t)count)
            return 0;
        put_wide(dd->DeviceName, 32, adapters[index].name);
        put_wide(dd->DeviceString, 128, "Stand-in display adapter");
        dd->StateFlags = DISPLAY_DEVICE_ATTACHED_TO_DESKTOP | (index == 0 ? DISPLAY_DEVICE_PRIMARY_DEVICE : 0);
        return 1;
    }

    adapter = find_adapter(adapters, count, device);
    if (adapter == NULL || index >= (uint32_t)adapter->monitor_count)
        return 0;
    snprintf(text, sizeof(text), "%s\\Monitor%u", adapter->name, index);
    put_wide(dd->DeviceName, 32, text);
    put_wide(dd->DeviceString, 128, "Generic PnP Monitor");
    dd->StateFlags = DISPLAY_DEVICE_ACTIVE | DISPLAY_DEVICE_ATTACHED;
    /* ColorSyncLib asks monitors for their interface names only. */
    if (flags & EDD_GET_DEVICE_INTERFACE_NAME) {
        snprintf(text, sizeof(text), "\\\\?\\DISPLAY#%s#%s#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}",
                 adapter->monitors[index].hardware_id, adapter->monitors[index].instance);
        put_wide(dd->DeviceID, 128, text);
    }
    return 1;
}

static monitor_state *state_of(const monitor_desc *m)
{
    int i;

    for (i = 0; i < state_count; i++)
        if (strcmp(states[i].hardware_id, m->hardware_id) == 0 && strcmp(states[i].instance, m->instance) == 0)
            return &states[i];
    if (state_count == MAX_STATES)
        return NULL;
    copy_text(states[state_count].hardware_id, MAX_TEXT, m->hardware_id);
    copy_text(states[state_count].instance, MAX_TEXT, m->instance);
    return &states[state_count++];
}

/* Opens the monitor that the adapter drives; with a clone, the clone_index-th of them. */
bool init_MCCS(int monitor_index, const uint16_t *device_name, int is_clone, int clone_index)
{
    adapter_desc adapters[MAX_ADAPTERS], *adapter;
    int count = read_layout(adapters), pick = is_clone ? clone_index : 0;

    (void)monitor_index;
    opened = NULL;
    adapter = device_name != NULL ? find_adapter(adapters, count, device_name) : NULL;
    if (adapter == NULL || pick < 0 || pick >= adapter->monitor_count)
        return false;
    opened = state_of(&adapter->monitors[pick]);
    if (opened == NULL)
        return false;
    opened->support = adapter->monitors[pick].support;
    return true;
}

void FreePhysicalMonitor(void)
{
    opened = NULL;
}

int64_t GetCurrentProfile(void)
{
    return opened != NULL ? (int64_t)opened->mode : -1;
}

/* Sets the opened monitor's uint32_t field at that offset; false when no monitor is open. */
static bool set_value(size_t field, uint32_t value)
{
    if (opened == NULL)
        return false;
    *(uint32_t *)((char *)opened + field) = value;
    return true;
}

int64_t SetProfile(uint32_t color_profile) { return set_value(offsetof(monitor_state, mode), color_profile) ? 0 : -1; }
bool Monitor_Set_ColorSpace(uint32_t color_space) { return set_value(offsetof(monitor_state, color_space), color_space); }
bool Monitor_Set_Gamma(uint32_t gamma_index) { return set_value(offsetof(monitor_state, gamma), gamma_index); }
bool Monitor_SET_Rgain(uint32_t gain) { return set_value(offsetof(monitor_state, rgain), gain); }
bool Monitor_SET_Ggain(uint32_t gain) { return set_value(offsetof(monitor_state, ggain), gain); }
bool Monitor_SET_Bgain(uint32_t gain) { return set_value(offsetof(monitor_state, bgain), gain); }

/* Reads the opened monitor's field at that offset with its range; false when no monitor is open. */
static bool get_value(size_t field, uint32_t *min, uint32_t *cur, uint32_t *max, uint32_t max_value)
{
    if (opened == NULL)
        return false;
    if (min != NULL)
        *min = 0;
    *cur = *(uint32_t *)((char *)opened + field);
    *max = max_value;
    return true;
}

bool Monitor_GET_ColorSpace(uint32_t *cur, uint32_t *max) { return get_value(offsetof(monitor_state, color_space), NULL, cur, max, 6); }
bool Monitor_GET_Gamma(uint32_t *cur, uint32_t *max) { return get_value(offsetof(monitor_state, gamma), NULL, cur, max, 4); }
bool Monitor_GET_Rgain(uint32_t *min, uint32_t *cur, uint32_t *max) { return get_value(offsetof(monitor_state, rgain), min, cur, max, 100); }
bool Monitor_GET_Ggain(uint32_t *min, uint32_t *cur, uint32_t *max) { return get_value(offsetof(monitor_state, ggain), min, cur, max, 100); }
bool Monitor_GET_Bgain(uint32_t *min, uint32_t *cur, uint32_t *max) { return get_value(offsetof(monitor_state, bgain), min, cur, max, 100); }
bool Monitor_Query_SupportDisplayMode(uint32_t *cur, uint32_t *max) { return get_value(offsetof(monitor_state, support), NULL, cur, max, 0x1FFF); }
