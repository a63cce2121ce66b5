/*
 * Stand-in for the native bus library OblaZa-x86.dll (the maker's library cannot be had here).
 * Built to libOblaZa-x86.so, it exports every function that the C# wrapper imports, with the
 * structs laid out as the C# declarations (Pack = 1). A plain simulated bus stands in for the
 * sensor nodes: the nodes come from ALTAROBUS_NODES ("id:type,id:type", by default
 * "1:ALTARO AS4,2:ALTARO TM1"), what is set is what is read back, each channel has a 24-bit raw
 * reading that changes with time, and an acquisition stores a file of samples. A node that refuses
 * a command answers its response code with OP_WRONG_PARAMETERS; nothing answers (OP_TIMEOUT)
 * before s16AltaroBusInit and for a node that is not on the bus.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/time.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

#pragma pack(push, 1)
typedef struct { uint32_t major, minor, build, revision; } AltaroBusVersion;
typedef struct { uint8_t fault; uint32_t com; uint32_t generic; } OperationResult_t;
typedef struct { uint16_t ms; uint8_t sec, min, hour, day, weekday, month, year; } SystemCalendar;
typedef struct { uint16_t major, minor, revision, compatibility; } FwVersion;
typedef struct { uint32_t rawTimeStamp, startNodeID, multifileCounter; uint8_t spare[3]; } FileMarkerInfo_t;
typedef struct { float electrical, physical; } CustomCalibrationPoint_t;
typedef struct {
    uint8_t electricalType;
    CustomCalibrationPoint_t a, b;
    float displacementLength;
    uint8_t udm[5];
} CustomSensorConfiguration_t;
typedef struct {
    uint8_t channelIndex, isEnabled, cfgPreset, mode, sensorsPowerSupplyEnabled;
    uint64_t lowPeriod;
    uint8_t lowUnit;
    uint64_t highPeriod;
    uint8_t highUnit;
    float relMax, relMin, absMax, absMin;
    uint32_t preTrigger, postTrigger;
    uint8_t inverted;
    CustomSensorConfiguration_t custom;
    uint32_t zero;
    uint8_t relMaxEnabled, relMinEnabled, absMaxEnabled, absMinEnabled;
    uint8_t spare[4];
} ChannelConfiguration_t;
typedef struct {
    SystemCalendar start, stop;
    ChannelConfiguration_t ch[4];
    uint64_t sampleCount;
    FileMarkerInfo_t marker;
} FileInfo;
typedef struct { SystemCalendar start, stop; uint64_t sampleCount; FileMarkerInfo_t marker; } CompactFileInfo;
typedef struct { uint8_t channelIndex; uint32_t value; } FileContentDataRecordExtended;
typedef struct {
    float batteryVoltage;
    uint8_t batteryPercentage, usbPower, auxPower;
    float neg2V5, pos2V5, auxVolt, aux5V, internal10V;
} DiagnosticStruct;
typedef struct {
    uint32_t total, used, free;
    uint8_t erasingPercentage;
    uint32_t usedFileRecordCount, maxFileRecordCount;
} MemoryInfo_t;
typedef struct { uint8_t status, battery; MemoryInfo_t memory; } NodeStatus_AS4_t;
typedef struct { uint8_t status, battery; } NodeStatus_TM1_t;
typedef struct {
    uint8_t partNumber[15], serialNumber[15], name[15];
    uint32_t uniqueID;
    uint16_t hwVer;
    uint8_t hwCfg;
    FwVersion fwVer;
    uint8_t channelCount;
    uint8_t imei[20];
} NodeInfo;
typedef struct {
    uint8_t multifileEnabled;
    uint32_t multifilePeriod;
    uint8_t multifilePeriodUnit, terminationEnabled;
    uint8_t spare[5];
} NodeUserConfigurationParameters_AS4_t;
typedef struct {
    uint8_t spare00;
    uint32_t uploadPeriod;
    uint8_t uploadPeriodUnit, terminationEnabled, saveDistributedFiles;
    uint8_t spare[5];
} NodeUserConfigurationParameters_TM1_t;
#pragma pack(pop)

_Static_assert(sizeof(OperationResult_t) == 9, "OperationResult_t");
_Static_assert(sizeof(SystemCalendar) == 9, "SystemCalendar");
_Static_assert(sizeof(ChannelConfiguration_t) == 86, "ChannelConfiguration_t");
_Static_assert(sizeof(FileInfo) == 385, "FileInfo");
_Static_assert(sizeof(CompactFileInfo) == 41, "CompactFileInfo");
_Static_assert(sizeof(DiagnosticStruct) == 27, "DiagnosticStruct");
_Static_assert(sizeof(NodeStatus_AS4_t) == 23, "NodeStatus_AS4_t");
_Static_assert(sizeof(NodeInfo) == 81, "NodeInfo");
_Static_assert(sizeof(NodeUserConfigurationParameters_AS4_t) == 12, "AS4 configuration");
_Static_assert(sizeof(NodeUserConfigurationParameters_TM1_t) == 13, "TM1 configuration");

/* The callbacks of AltaroBusUart (Uart) and of ObmeZo.TCP.TCP_interface. */
typedef struct {
    void (*init)(void);
    uint8_t (*getByte)(uint8_t *data);
    uint8_t (*getBuffer)(uint8_t *buffer, uint8_t *length);
    void (*sendData)(uint8_t *buffer, uint32_t length);
} Uart;

enum { OP_EXE_OK = 0x0001, OP_TIMEOUT = 0x0F02, OP_WRONG_PARAMETERS = 0x0F04 };
enum {
    RESP_OK = 1, RESP_ERR_ACQ_RUNNING = 3, RESP_WRONG_PARAM = 4, RESP_FILE_NOT_FOUND = 5,
    RESP_DATA_RECORD_NOT_FOUND = 6, RESP_ERR_ACQ_IDLE = 8, RESP_UNSUPPORTED_COMMAND = 0xF001
};
enum { STATUS_IDLE = 1, STATUS_RUNNING = 2 };
enum { TYPE_AS4, TYPE_TM1 };
enum { CFG_LINEAR_POSITION_25MM = 2, CH_MODE_VOLT1 = 2 };
enum { SAMPLING_HZ = 1, SAMPLING_MS, SAMPLING_S, SAMPLING_MIN, SAMPLING_HOUR };
enum { PERIOD_MIN = 1 };

#define MAX_NODES 32
#define MAX_SAMPLES 10000
#define NO_ZERO 0xff000000u
#define NOT_DISTRIBUTED 0xFFFFFFFFu
#define TOTAL_MEMORY (8u * 1024u * 1024u)
#define MAX_FILES 1000u

typedef struct {
    int64_t startMs, stopMs;
    ChannelConfiguration_t ch[4];
    FileMarkerInfo_t marker;
    uint64_t sampleCount;
    uint32_t *samples; /* sampleCount rows of 4 raw values */
    int open;
} StoredFile;

typedef struct {
    uint32_t id;
    int type;
    char partNumber[16];
    uint8_t name[16], serial[16], channelNames[4][16];
    ChannelConfiguration_t ch[4];
    uint32_t previousZero[4];
    NodeUserConfigurationParameters_AS4_t as4;
    NodeUserConfigurationParameters_TM1_t tm1;
    int64_t clockOffsetMs;
    int running, uploading, bootloader;
    StoredFile *files;
    uint32_t fileCount;
} Node;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Node nodes[MAX_NODES];
static int nodeCount;
static int nodesBuilt;
static int initialized;
static int tcpMode;
static Uart tcpInterface;

static int64_t nowMs(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return (int64_t)tv.tv_sec * 1000 + tv.tv_usec / 1000;
}

static void fixedText(uint8_t *target, const char *text)
{
    size_t n = strlen(text);
    memset(target, ' ', 15);
    memcpy(target, text, n > 15 ? 15 : n);
    target[15] = 0;
}

static void defaultChannels(Node *node)
{
    for (int c = 0; c < 4; c++) {
        ChannelConfiguration_t *ch = &node->ch[c];
        char name[16];
        memset(ch, 0, sizeof *ch);
        ch->channelIndex = (uint8_t)(c + 1);
        ch->isEnabled = 1;
        ch->cfgPreset = CFG_LINEAR_POSITION_25MM;
        ch->mode = CH_MODE_VOLT1;
        ch->lowPeriod = 100;
        ch->lowUnit = SAMPLING_MS;
        ch->highUnit = SAMPLING_MS;
        ch->custom.electricalType = 1;
        memset(ch->custom.udm, ' ', 5);
        ch->zero = NO_ZERO;
        node->previousZero[c] = NO_ZERO;
        snprintf(name, sizeof name, "Channel %d", c + 1);
        fixedText(node->channelNames[c], name);
    }
}

static void defaultSettings(Node *node)
{
    char text[32];
    defaultChannels(node);
    snprintf(text, sizeof text, "Node %u", node->id);
    fixedText(node->name, text);
    memset(&node->as4, 0, sizeof node->as4);
    node->as4.multifilePeriodUnit = PERIOD_MIN;
    memset(&node->tm1, 0, sizeof node->tm1);
    node->tm1.uploadPeriod = 60;
    node->tm1.uploadPeriodUnit = PERIOD_MIN;
}

static void addNode(uint32_t id, const char *type)
{
    char text[32];
    Node *node;
    if (nodeCount >= MAX_NODES)
        return;
    node = &nodes[nodeCount++];
    memset(node, 0, sizeof *node);
    node->id = id;
    snprintf(node->partNumber, sizeof node->partNumber, "%s", type);
    node->type = strstr(type, "TM1") ? TYPE_TM1 : TYPE_AS4;
    snprintf(text, sizeof text, "SN%08u", id);
    fixedText(node->serial, text);
    defaultSettings(node);
}

/* Reads ALTAROBUS_NODES once, when the library is first initialised. */
static void buildNodes(void)
{
    const char *spec = getenv("ALTAROBUS_NODES");
    char buffer[1024];
    if (nodesBuilt)
        return;
    nodesBuilt = 1;
    snprintf(buffer, sizeof buffer, "%s", spec && *spec ? spec : "1:ALTARO AS4,2:ALTARO TM1");
    for (char *save = NULL, *item = strtok_r(buffer, ",", &save); item; item = strtok_r(NULL, ",", &save)) {
        char *colon = strchr(item, ':');
        if (!colon)
            continue;
        *colon = 0;
        while (*++colon == ' ')
            ;
        addNode((uint32_t)strtoul(item, NULL, 10), colon);
    }
}

static Node *findNode(uint32_t id)
{
    for (int i = 0; i < nodeCount; i++)
        if (nodes[i].id == id)
            return &nodes[i];
    return NULL;
}

/* A node's answer; a refusal is a fault whose operation did not execute. */
static OperationResult_t answer(uint32_t generic)
{
    OperationResult_t r = { generic != RESP_OK, generic == RESP_OK ? OP_EXE_OK : OP_WRONG_PARAMETERS, generic };
    return r;
}

static OperationResult_t noAnswer(void)
{
    OperationResult_t r = { 1, OP_TIMEOUT, 0 };
    return r;
}

/* The node that answers a command, or NULL when nothing answers on the bus. */
static Node *reach(uint32_t id)
{
    Node *node;
    if (!initialized)
        return NULL;
    node = findNode(id);
    return node && !node->bootloader ? node : NULL;
}

/* A 24-bit raw reading that follows a slow triangle wave, different for each node and channel. */
static uint32_t reading(const Node *node, int channel, int64_t ms)
{
    int64_t phase = (ms / 10 + node->id * 1700 + channel * 2500) % 20000;
    if (phase < 0)
        phase += 20000;
    return (0x300000u + (uint32_t)(phase < 10000 ? phase : 20000 - phase) * 100u) & 0x00ffffffu;
}

static int64_t samplingMs(const ChannelConfiguration_t *ch)
{
    uint64_t p = ch->lowPeriod;
    switch (ch->lowUnit) {
    case SAMPLING_HZ: return p ? (int64_t)(1000 / p) : 1000;
    case SAMPLING_S: return (int64_t)p * 1000;
    case SAMPLING_MIN: return (int64_t)p * 60000;
    case SAMPLING_HOUR: return (int64_t)p * 3600000;
    default: return (int64_t)p;
    }
}

static int firstEnabled(const ChannelConfiguration_t *ch)
{
    for (int c = 0; c < 4; c++)
        if (ch[c].isEnabled)
            return c;
    return -1;
}

static int enabledCount(const ChannelConfiguration_t *ch)
{
    int n = 0;
    for (int c = 0; c < 4; c++)
        n += ch[c].isEnabled ? 1 : 0;
    return n;
}

static void calendar(int64_t ms, SystemCalendar *cal)
{
    time_t seconds = (time_t)(ms / 1000);
    struct tm tm;
    localtime_r(&seconds, &tm);
    cal->ms = (uint16_t)(ms % 1000);
    cal->sec = (uint8_t)tm.tm_sec;
    cal->min = (uint8_t)tm.tm_min;
    cal->hour = (uint8_t)tm.tm_hour;
    cal->day = (uint8_t)tm.tm_mday;
    cal->weekday = (uint8_t)(tm.tm_wday == 0 ? 7 : tm.tm_wday);
    cal->month = (uint8_t)(tm.tm_mon + 1);
    cal->year = (uint8_t)tm.tm_year; /* years since 1900 */
}

static uint32_t usedMemory(const Node *node)
{
    uint64_t used = 0;
    for (uint32_t f = 0; f < node->fileCount; f++)
        used += 512 + node->files[f].sampleCount * (uint64_t)enabledCount(node->files[f].ch) * 4;
    return used > TOTAL_MEMORY ? TOTAL_MEMORY : (uint32_t)used;
}

static void memoryInfo(const Node *node, MemoryInfo_t *m)
{
    m->total = TOTAL_MEMORY;
    m->used = usedMemory(node);
    m->free = TOTAL_MEMORY - m->used;
    m->erasingPercentage = 0;
    m->usedFileRecordCount = node->fileCount;
    m->maxFileRecordCount = MAX_FILES;
}

static uint8_t battery(const Node *node)
{
    return (uint8_t)(100 - node->id % 10 * 3);
}

static int validChannel(uint8_t channel)
{
    return channel >= 1 && channel <= 4;
}

#define BEGIN(id)                 \
    OperationResult_t result;     \
    Node *node;                   \
    pthread_mutex_lock(&lock);    \
    node = reach(id);             \
    if (!node) {                  \
        result = noAnswer();      \
        goto done;                \
    }
#define END          \
    done:            \
    pthread_mutex_unlock(&lock); \
    return result;
#define REPLY(code)           \
    do {                      \
        result = answer(code); \
        goto done;            \
    } while (0)

/* ---- Library, driver and protocol ---- */

EXPORT AltaroBusVersion GetOblaZa_x86_Version(void)
{
    AltaroBusVersion v = { 1, 0, 0, 0 };
    return v;
}

EXPORT int16_t s16AltaroBusInit(void)
{
    pthread_mutex_lock(&lock);
    buildNodes();
    initialized = 1;
    pthread_mutex_unlock(&lock);
    return 0;
}

EXPORT int16_t s16AltaroBusRun(void)
{
    return 0;
}

EXPORT int16_t SerialDriverInit(void)
{
    pthread_mutex_lock(&lock);
    tcpMode = 0;
    pthread_mutex_unlock(&lock);
    return 0;
}

EXPORT int16_t SerialDriverSetTCPmode(Uart *tcp)
{
    pthread_mutex_lock(&lock);
    tcpInterface = *tcp;
    tcpMode = 1;
    pthread_mutex_unlock(&lock);
    if (tcpInterface.init)
        tcpInterface.init();
    return 0;
}

/* Drains what has arrived; the simulated nodes answer each command directly. */
EXPORT int16_t SerialDriverRun(Uart *uart)
{
    Uart link;
    uint8_t buffer[256];
    uint8_t length = 0;
    pthread_mutex_lock(&lock);
    link = tcpMode ? tcpInterface : *uart;
    pthread_mutex_unlock(&lock);
    if (!link.getBuffer)
        return 0;
    for (int i = 0; i < 64 && link.getBuffer(buffer, &length); i++)
        ;
    return 0;
}

/* ---- Discovery and node data ---- */

EXPORT OperationResult_t SendGetSystemNodeCountCmd(uint32_t index, int mode, uint8_t *count)
{
    OperationResult_t result = noAnswer();
    pthread_mutex_lock(&lock);
    if (initialized) {
        *count = (uint8_t)nodeCount;
        result = answer(RESP_OK);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT OperationResult_t SendGetSystemNodeListCmd(uint32_t index, int mode, uint8_t count, uint32_t *list)
{
    OperationResult_t result = noAnswer();
    pthread_mutex_lock(&lock);
    if (initialized) {
        for (int i = 0; i < count && i < nodeCount; i++)
            list[i] = nodes[i].id;
        result = answer(RESP_OK);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT OperationResult_t SendGetNodeInfoCmd(uint32_t id, int mode, NodeInfo *info)
{
    BEGIN(id)
    memset(info, 0, sizeof *info);
    memcpy(info->partNumber, node->partNumber, strlen(node->partNumber));
    memcpy(info->serialNumber, node->serial, 15);
    memcpy(info->name, node->name, 15);
    info->uniqueID = 0x10000000u + node->id;
    info->hwVer = 2;
    info->hwCfg = 1;
    info->fwVer.major = 1;
    info->fwVer.minor = 2;
    info->fwVer.revision = 3;
    info->fwVer.compatibility = 1;
    info->channelCount = 4;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendSetNodeNameStringCmd(uint32_t id, int mode, const uint8_t *name)
{
    BEGIN(id)
    memcpy(node->name, name, 15);
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendSetNodeSerialNumberStringCmd(uint32_t id, int mode, const uint8_t *serial)
{
    BEGIN(id)
    memcpy(node->serial, serial, 15);
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendSetDateTime(uint32_t id, int mode, SystemCalendar cal)
{
    struct tm tm = { 0 };
    BEGIN(id)
    tm.tm_sec = cal.sec;
    tm.tm_min = cal.min;
    tm.tm_hour = cal.hour;
    tm.tm_mday = cal.day;
    tm.tm_mon = cal.month - 1;
    tm.tm_year = cal.year;
    tm.tm_isdst = -1;
    if (cal.month < 1 || cal.month > 12 || cal.day < 1 || cal.day > 31)
        REPLY(RESP_WRONG_PARAM);
    node->clockOffsetMs = (int64_t)mktime(&tm) * 1000 + cal.ms - nowMs();
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetDateTime(uint32_t id, int mode, SystemCalendar *cal)
{
    BEGIN(id)
    calendar(nowMs() + node->clockOffsetMs, cal);
    REPLY(RESP_OK);
    END
}

/* ---- Channels ---- */

EXPORT OperationResult_t SendSetChannelConfigurationCmd(uint32_t id, int mode, ChannelConfiguration_t cfg)
{
    BEGIN(id)
    if (!validChannel(cfg.channelIndex))
        REPLY(RESP_WRONG_PARAM);
    cfg.zero = node->ch[cfg.channelIndex - 1].zero;
    node->ch[cfg.channelIndex - 1] = cfg;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetChannelConfigurationCmd(uint32_t id, uint8_t channel, int mode, ChannelConfiguration_t *cfg)
{
    BEGIN(id)
    if (!validChannel(channel))
        REPLY(RESP_WRONG_PARAM);
    *cfg = node->ch[channel - 1];
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendSetChannelNameStringCmd(uint32_t id, int mode, uint8_t channel, const uint8_t *name)
{
    BEGIN(id)
    if (!validChannel(channel))
        REPLY(RESP_WRONG_PARAM);
    memcpy(node->channelNames[channel - 1], name, 15);
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetChannelNameStringCmd(uint32_t id, int mode, uint8_t channel, uint8_t *name)
{
    BEGIN(id)
    if (!validChannel(channel))
        REPLY(RESP_WRONG_PARAM);
    memcpy(name, node->channelNames[channel - 1], 15);
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendSetZeroCmd(uint32_t id, int mode, uint8_t channel)
{
    BEGIN(id)
    if (!validChannel(channel))
        REPLY(RESP_WRONG_PARAM);
    node->previousZero[channel - 1] = node->ch[channel - 1].zero;
    node->ch[channel - 1].zero = reading(node, channel - 1, nowMs());
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendRemoveZeroCmd(uint32_t id, int mode, uint8_t channel)
{
    BEGIN(id)
    if (!validChannel(channel))
        REPLY(RESP_WRONG_PARAM);
    node->ch[channel - 1].zero = node->previousZero[channel - 1];
    node->previousZero[channel - 1] = NO_ZERO;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetLastValuesCmd(uint32_t id, int mode, uint32_t *values)
{
    BEGIN(id)
    int64_t now = nowMs();
    for (int c = 0; c < 4; c++)
        values[c] = reading(node, c, now);
    REPLY(RESP_OK);
    END
}

/* ---- Acquisition and files ---- */

static int startFile(Node *node, FileMarkerInfo_t marker)
{
    StoredFile *files = realloc(node->files, (node->fileCount + 1) * sizeof *files);
    StoredFile *file;
    if (!files)
        return 0;
    node->files = files;
    file = &files[node->fileCount++];
    memset(file, 0, sizeof *file);
    file->startMs = file->stopMs = nowMs() + node->clockOffsetMs;
    memcpy(file->ch, node->ch, sizeof file->ch);
    if (!marker.rawTimeStamp && !marker.startNodeID && !marker.multifileCounter)
        marker.startNodeID = NOT_DISTRIBUTED;
    file->marker = marker;
    file->open = 1;
    node->running = 1;
    return 1;
}

/* Whether a node that answers is acquiring: a broadcast start or erase then changes nothing. */
static int anyRunning(void)
{
    for (int i = 0; i < nodeCount; i++)
        if (!nodes[i].bootloader && nodes[i].running)
            return 1;
    return 0;
}

/* The time between samples: the low-frequency period of the first enabled channel. */
static int64_t filePeriodMs(const StoredFile *file)
{
    int first = firstEnabled(file->ch);
    int64_t period = first < 0 ? 1000 : samplingMs(&file->ch[first]);
    return period > 0 ? period : 1;
}

static void closeFile(Node *node)
{
    StoredFile *file = &node->files[node->fileCount - 1];
    int64_t period = filePeriodMs(file);
    int64_t count;
    file->stopMs = nowMs() + node->clockOffsetMs;
    count = (file->stopMs - file->startMs) / period;
    count = count < 1 ? 1 : count > MAX_SAMPLES ? MAX_SAMPLES : count;
    file->samples = calloc((size_t)count * 4, sizeof(uint32_t));
    if (file->samples) {
        for (int64_t i = 0; i < count; i++)
            for (int c = 0; c < 4; c++)
                if (file->ch[c].isEnabled)
                    file->samples[i * 4 + c] = reading(node, c, file->startMs - node->clockOffsetMs + i * period);
        file->sampleCount = (uint64_t)count;
    }
    file->open = 0;
    node->running = 0;
}

EXPORT OperationResult_t SendStartAcquisitionCmd(uint32_t id, FileMarkerInfo_t marker, int mode)
{
    OperationResult_t result = noAnswer();
    pthread_mutex_lock(&lock);
    if (id == 0 && initialized) {
        result = answer(anyRunning() ? RESP_ERR_ACQ_RUNNING : RESP_OK);
        for (int i = 0; i < nodeCount && result.generic == RESP_OK; i++)
            if (!nodes[i].bootloader)
                startFile(&nodes[i], marker);
    } else {
        Node *node = reach(id);
        if (node)
            result = answer(node->running ? RESP_ERR_ACQ_RUNNING : startFile(node, marker) ? RESP_OK : RESP_WRONG_PARAM);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT OperationResult_t SendStopAcquisitionCmd(uint32_t id, int mode)
{
    OperationResult_t result = noAnswer();
    pthread_mutex_lock(&lock);
    if (id == 0 && initialized) {
        result = answer(RESP_ERR_ACQ_IDLE);
        for (int i = 0; i < nodeCount; i++)
            if (!nodes[i].bootloader && nodes[i].running) {
                closeFile(&nodes[i]);
                result = answer(RESP_OK);
            }
    } else {
        Node *node = reach(id);
        if (node && !node->running)
            result = answer(RESP_ERR_ACQ_IDLE);
        else if (node) {
            closeFile(node);
            result = answer(RESP_OK);
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT OperationResult_t SendGetFileRecordCountCmd(uint32_t id, int mode, uint32_t *count)
{
    BEGIN(id)
    *count = node->fileCount;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetFileRecordInfoCmd(uint32_t id, uint32_t index, int mode, FileInfo *info)
{
    BEGIN(id)
    if (index >= node->fileCount)
        REPLY(RESP_FILE_NOT_FOUND);
    StoredFile *file = &node->files[index];
    calendar(file->startMs, &info->start);
    calendar(file->stopMs, &info->stop);
    memcpy(info->ch, file->ch, sizeof info->ch);
    info->sampleCount = file->sampleCount;
    info->marker = file->marker;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetFileRecordCompactInfoCmd(uint32_t id, uint32_t index, int mode, CompactFileInfo *info)
{
    BEGIN(id)
    if (index >= node->fileCount)
        REPLY(RESP_FILE_NOT_FOUND);
    StoredFile *file = &node->files[index];
    calendar(file->startMs, &info->start);
    calendar(file->stopMs, &info->stop);
    info->sampleCount = file->sampleCount;
    info->marker = file->marker;
    REPLY(RESP_OK);
    END
}

/* Record n is channel n % k of sample n / k, for the k enabled channels in index order. */
EXPORT OperationResult_t SendGetFileRecordContentCmd(uint32_t id, uint32_t index, uint64_t start, uint8_t count, int mode,
                                                     FileContentDataRecordExtended *records)
{
    BEGIN(id)
    if (index >= node->fileCount)
        REPLY(RESP_FILE_NOT_FOUND);
    StoredFile *file = &node->files[index];
    int channels[4], k = 0;
    for (int c = 0; c < 4; c++)
        if (file->ch[c].isEnabled)
            channels[k++] = c;
    uint64_t total = file->sampleCount * (uint64_t)k;
    if (start >= total)
        REPLY(RESP_DATA_RECORD_NOT_FOUND);
    for (uint64_t i = 0; i < count; i++) {
        uint64_t n = start + i;
        records[i].channelIndex = n < total ? (uint8_t)(channels[n % k] + 1) : 0;
        records[i].value = n < total ? file->samples[n / k * 4 + channels[n % k]] : 0;
    }
    REPLY(RESP_OK);
    END
}

static void eraseFiles(Node *node)
{
    for (uint32_t f = 0; f < node->fileCount; f++)
        free(node->files[f].samples);
    free(node->files);
    node->files = NULL;
    node->fileCount = 0;
}

EXPORT OperationResult_t SendEraseDataMemoryCmd(uint32_t id, int mode)
{
    OperationResult_t result = noAnswer();
    pthread_mutex_lock(&lock);
    if (id == 0 && initialized) {
        result = answer(anyRunning() ? RESP_ERR_ACQ_RUNNING : RESP_OK);
        for (int i = 0; i < nodeCount && result.generic == RESP_OK; i++)
            if (!nodes[i].bootloader)
                eraseFiles(&nodes[i]);
    } else {
        Node *node = reach(id);
        if (node && node->running)
            result = answer(RESP_ERR_ACQ_RUNNING);
        else if (node) {
            eraseFiles(node);
            result = answer(RESP_OK);
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* ---- Status, configuration and maintenance ---- */

EXPORT OperationResult_t SendGetMemoryStatusCmd(uint32_t id, int mode, MemoryInfo_t *memory)
{
    BEGIN(id)
    memoryInfo(node, memory);
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetNodeDiagnosticCmd(uint32_t id, int mode, DiagnosticStruct *d)
{
    BEGIN(id)
    memset(d, 0, sizeof *d);
    d->batteryPercentage = battery(node);
    d->batteryVoltage = 3.0f + 1.2f * d->batteryPercentage / 100.0f;
    d->usbPower = 1;
    d->neg2V5 = -2.5f;
    d->pos2V5 = 2.5f;
    d->internal10V = 10.0f;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetNodeStatusAS4Cmd(uint32_t id, int mode, NodeStatus_AS4_t *status)
{
    BEGIN(id)
    if (node->type != TYPE_AS4)
        REPLY(RESP_UNSUPPORTED_COMMAND);
    status->status = node->running ? STATUS_RUNNING : STATUS_IDLE;
    status->battery = battery(node);
    memoryInfo(node, &status->memory);
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetNodeStatusTM1Cmd(uint32_t id, int mode, NodeStatus_TM1_t *status)
{
    BEGIN(id)
    if (node->type != TYPE_TM1)
        REPLY(RESP_UNSUPPORTED_COMMAND);
    status->status = node->running || node->uploading ? STATUS_RUNNING : STATUS_IDLE;
    status->battery = battery(node);
    REPLY(RESP_OK);
    END
}

/* Mono passes these packed by-value structs in two integer registers: take two 64-bit words. */
EXPORT OperationResult_t SendSetNodeConfigurationAS4Cmd(uint32_t id, int mode, uint64_t word0, uint64_t word1)
{
    uint64_t words[2] = { word0, word1 };
    BEGIN(id)
    if (node->type != TYPE_AS4)
        REPLY(RESP_UNSUPPORTED_COMMAND);
    memcpy(&node->as4, words, sizeof node->as4);
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetNodeConfigurationAS4Cmd(uint32_t id, int mode, NodeUserConfigurationParameters_AS4_t *cfg)
{
    BEGIN(id)
    if (node->type != TYPE_AS4)
        REPLY(RESP_UNSUPPORTED_COMMAND);
    *cfg = node->as4;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendSetNodeConfigurationTM1Cmd(uint32_t id, int mode, uint64_t word0, uint64_t word1)
{
    uint64_t words[2] = { word0, word1 };
    BEGIN(id)
    if (node->type != TYPE_TM1)
        REPLY(RESP_UNSUPPORTED_COMMAND);
    memcpy(&node->tm1, words, sizeof node->tm1);
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendGetNodeConfigurationTM1Cmd(uint32_t id, int mode, NodeUserConfigurationParameters_TM1_t *cfg)
{
    BEGIN(id)
    if (node->type != TYPE_TM1)
        REPLY(RESP_UNSUPPORTED_COMMAND);
    *cfg = node->tm1;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendStartUploadCmd(uint32_t id, int mode)
{
    BEGIN(id)
    if (node->type != TYPE_TM1)
        REPLY(RESP_UNSUPPORTED_COMMAND);
    node->uploading = 1;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendStopUploadCmd(uint32_t id, int mode)
{
    BEGIN(id)
    if (node->type != TYPE_TM1)
        REPLY(RESP_UNSUPPORTED_COMMAND);
    node->uploading = 0;
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendNodeIdentifyCmd(uint32_t id, int mode)
{
    BEGIN(id)
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendNopCmd(uint32_t id, int mode)
{
    BEGIN(id)
    REPLY(RESP_OK);
    END
}

EXPORT OperationResult_t SendResetFactoryConfigurationCmd(uint32_t id, int mode)
{
    BEGIN(id)
    if (node->running)
        REPLY(RESP_ERR_ACQ_RUNNING);
    defaultSettings(node);
    REPLY(RESP_OK);
    END
}

/* The node restarts in its boot loader and answers nothing until the library is loaded again. */
EXPORT OperationResult_t SendStartLegacyFwUpdate(uint32_t id, int mode)
{
    BEGIN(id)
    node->bootloader = 1;
    node->running = 0;
    REPLY(RESP_OK);
    END
}

/* ---- Export ---- */

static void trimmedName(const uint8_t *fixed, char *out)
{
    int n = 15;
    memcpy(out, fixed, 15);
    while (n > 0 && (out[n - 1] == ' ' || out[n - 1] == 0))
        n--;
    out[n] = 0;
}

static int sameMarker(const FileMarkerInfo_t *a, const FileMarkerInfo_t *b)
{
    return a->rawTimeStamp == b->rawTimeStamp && a->startNodeID == b->startNodeID &&
           a->multifileCounter == b->multifileCounter;
}

/*
 * Writes a stored file as a semicolon-separated CSV: "DateTime" and the enabled channels' names,
 * then a row a sample. With checkOtherNodes set, the files of other nodes that carry the same
 * distributed marker add their channels as further columns. 0 on success, -1 when the node or
 * the file is not there, -2 when the file cannot be written.
 */
EXPORT int16_t ExportFileContentToFile_C(uint32_t id, uint32_t index, const char *path, uint8_t checkOtherNodes)
{
    const Node *owners[MAX_NODES];
    const StoredFile *parts[MAX_NODES];
    int partCount = 0;
    int16_t status = 0;
    char name[16];
    FILE *out;
    pthread_mutex_lock(&lock);
    Node *node = reach(id);
    if (!node || index >= node->fileCount || node->files[index].open) {
        status = -1;
        goto done;
    }
    owners[0] = node;
    parts[partCount++] = &node->files[index];
    if (checkOtherNodes && parts[0]->marker.startNodeID != NOT_DISTRIBUTED)
        for (int i = 0; i < nodeCount; i++)
            for (uint32_t f = 0; &nodes[i] != node && f < nodes[i].fileCount; f++)
                if (!nodes[i].files[f].open && sameMarker(&nodes[i].files[f].marker, &parts[0]->marker)) {
                    owners[partCount] = &nodes[i];
                    parts[partCount++] = &nodes[i].files[f];
                    break;
                }
    out = fopen(path, "w");
    if (!out) {
        status = -2;
        goto done;
    }
    fputs("DateTime", out);
    for (int p = 0; p < partCount; p++)
        for (int c = 0; c < 4; c++)
            if (parts[p]->ch[c].isEnabled) {
                trimmedName(owners[p]->channelNames[c], name);
                if (p == 0)
                    fprintf(out, ";%s", name);
                else
                    fprintf(out, ";Node %u %s", owners[p]->id, name);
            }
    fputs("\n", out);
    int64_t period = filePeriodMs(parts[0]);
    for (uint64_t i = 0; i < parts[0]->sampleCount; i++) {
        SystemCalendar at;
        calendar(parts[0]->startMs + (int64_t)i * period, &at);
        fprintf(out, "%04d-%02d-%02d %02d:%02d:%02d.%03d", at.year + 1900, at.month, at.day, at.hour, at.min, at.sec,
                at.ms);
        for (int p = 0; p < partCount; p++)
            for (int c = 0; c < 4; c++)
                if (parts[p]->ch[c].isEnabled) {
                    if (i < parts[p]->sampleCount)
                        fprintf(out, ";%u", parts[p]->samples[i * 4 + c]);
                    else
                        fputs(";", out);
                }
        fputs("\n", out);
    }
    if (fclose(out) != 0)
        status = -2;
done:
    pthread_mutex_unlock(&lock);
    return status;
}
