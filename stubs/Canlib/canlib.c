/*
 * Stand-in for the Kvaser CANlib driver (canlib32.dll): two virtual channels on one virtual
 * bus. A frame written on a channel that is on bus is read on the other channels that are on
 * bus, and read back on the sender with the TXACK flag when transmit acknowledges are on. Each
 * handle has an event that is set while frames wait; WaitForSingleObject (which the program
 * imports from kernel32 and its config file maps here) waits on it.
 * The build puts it beside the program as libcanlib32.so, where Mono looks for canlib32.dll.
 */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <time.h>

#define canOK 0
#define canERR_PARAM (-1)
#define canERR_NOMSG (-2)
#define canERR_NOTFOUND (-3)
#define canERR_NOTINITIALIZED (-8)
#define canERR_INVHANDLE (-10)
#define canERR_TXBUFOFL (-13)
#define canERR_NOT_SUPPORTED (-19)

#define canMSG_RTR 0x0001u
#define canMSG_ERROR_FRAME 0x0020u
#define canMSG_TXACK 0x0040u
#define canFDMSG_FDF 0x010000u
#define canSTAT_ERROR_ACTIVE 0x0008u
#define canOPEN_CAN_FD 0x0400
#define canDRIVER_SILENT 1u
#define canIOCTL_SET_TIMER_SCALE 6u
#define canIOCTL_SET_TXACK 7u
#define canIOCTL_GET_EVENTHANDLE 14u

#define CHANNELS 2
#define HANDLES 16
#define QUEUE 1024
#define EVENT_BASE 5000

typedef struct { int32_t id; uint32_t dlc, flags; uint64_t time; uint8_t data[64]; } frame_t;

typedef struct {
    int used, channel, fd, on_bus, silent, txack;
    frame_t queue[QUEUE];
    int head, count;
} handle_t;

static handle_t handles[HANDLES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t arrived = PTHREAD_COND_INITIALIZER;
static struct timespec start;

static uint64_t now_us(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    if (start.tv_sec == 0 && start.tv_nsec == 0)
        start = t;
    return (uint64_t)(t.tv_sec - start.tv_sec) * 1000000u + (t.tv_nsec - start.tv_nsec) / 1000;
}

static handle_t *get(int h)
{
    return h >= 0 && h < HANDLES && handles[h].used ? &handles[h] : 0;
}

int32_t canGetNumberOfChannels(int32_t *count)
{
    *count = CHANNELS;
    return canOK;
}

/* Items: 1 capabilities, 6 channel on card, 7 serial, 11 EAN, 26 description. */
int32_t canGetChannelData(int32_t channel, int32_t item, void *buffer, int32_t size)
{
    uint64_t value;
    if (channel < 0 || channel >= CHANNELS)
        return canERR_NOTFOUND;
    switch (item) {
    case 26: {
        const char *text = "Kvaser Virtual CAN";
        if (size <= 0)
            return canERR_PARAM;
        strncpy((char *)buffer, text, (size_t)size - 1);
        ((char *)buffer)[size - 1] = 0;
        return canOK;
    }
    case 1: value = 0x10000; break;          /* silent mode */
    case 6: value = (uint64_t)channel + 1; break;
    case 7: value = 20002; break;
    case 11: value = 7330130000156ull; break; /* an EAN without the hybrid limits */
    default: return canERR_NOT_SUPPORTED;
    }
    if (size >= 8)
        *(uint64_t *)buffer = value;
    else if (size >= 4)
        *(uint32_t *)buffer = (uint32_t)value;
    else
        return canERR_PARAM;
    return canOK;
}

int32_t canOpenChannel(int32_t channel, int32_t flags)
{
    int h;
    if (channel < 0 || channel >= CHANNELS)
        return canERR_NOTFOUND;
    pthread_mutex_lock(&lock);
    for (h = 0; h < HANDLES && handles[h].used; h++)
        ;
    if (h == HANDLES) {
        pthread_mutex_unlock(&lock);
        return canERR_NOTFOUND;
    }
    memset(&handles[h], 0, sizeof(handle_t));
    handles[h].used = 1;
    handles[h].channel = channel;
    handles[h].fd = (flags & canOPEN_CAN_FD) != 0;
    pthread_mutex_unlock(&lock);
    now_us();
    return h;
}

int32_t canClose(int32_t h)
{
    int result = canERR_INVHANDLE;
    pthread_mutex_lock(&lock);
    if (get(h)) {
        handles[h].used = 0;
        result = canOK;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

static int32_t with_handle(int32_t h)
{
    int result;
    pthread_mutex_lock(&lock);
    result = get(h) ? canOK : canERR_INVHANDLE;
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t canAccept(int32_t h, int32_t envelope, int32_t flag)
{
    (void)envelope; (void)flag;
    return with_handle(h);
}

int32_t canSetBusParams(int32_t h, int32_t freq, uint32_t tseg1, uint32_t tseg2, uint32_t sjw, uint32_t nosamp, uint32_t syncmode)
{
    (void)syncmode;
    if (freq <= 0 || tseg1 == 0 || tseg2 == 0 || sjw == 0 || nosamp == 0)
        return canERR_PARAM;
    return with_handle(h);
}

int32_t canSetBusParamsFd(int32_t h, int32_t freq, uint32_t tseg1, uint32_t tseg2, uint32_t sjw)
{
    handle_t *handle;
    int result = canERR_INVHANDLE;
    if (freq <= 0 || tseg1 == 0 || tseg2 == 0 || sjw == 0)
        return canERR_PARAM;
    pthread_mutex_lock(&lock);
    handle = get(h);
    if (handle)
        result = handle->fd ? canOK : canERR_NOT_SUPPORTED;
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t canSetBusOutputControl(int32_t h, uint32_t drivertype)
{
    handle_t *handle;
    int result = canERR_INVHANDLE;
    pthread_mutex_lock(&lock);
    handle = get(h);
    if (handle) {
        handle->silent = drivertype == canDRIVER_SILENT;
        result = canOK;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t canIoCtl(int32_t h, uint32_t func, void *buffer, int32_t size)
{
    handle_t *handle;
    int result = canOK;
    pthread_mutex_lock(&lock);
    handle = get(h);
    if (!handle)
        result = canERR_INVHANDLE;
    else if (func == canIOCTL_SET_TXACK && size >= 4)
        handle->txack = *(uint32_t *)buffer != 0;
    else if (func == canIOCTL_GET_EVENTHANDLE && size >= 4)
        *(uint32_t *)buffer = EVENT_BASE + (uint32_t)h;
    pthread_mutex_unlock(&lock);
    return result;
}

static int32_t set_bus(int32_t h, int on)
{
    handle_t *handle;
    int result = canERR_INVHANDLE;
    pthread_mutex_lock(&lock);
    handle = get(h);
    if (handle) {
        handle->on_bus = on;
        result = canOK;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t canBusOn(int32_t h) { return set_bus(h, 1); }
int32_t canBusOff(int32_t h) { return set_bus(h, 0); }

int32_t canFlushReceiveQueue(int32_t h)
{
    handle_t *handle;
    int result = canERR_INVHANDLE;
    pthread_mutex_lock(&lock);
    handle = get(h);
    if (handle) {
        handle->count = 0;
        result = canOK;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

static void put(handle_t *handle, const frame_t *frame)
{
    if (handle->count < QUEUE) {
        handle->queue[(handle->head + handle->count) % QUEUE] = *frame;
        handle->count++;
    }
}

int32_t canWrite(int32_t h, int32_t id, const uint8_t *msg, uint32_t dlc, uint32_t flags)
{
    handle_t *handle;
    frame_t frame;
    int i, result = canOK;
    uint32_t length = dlc;
    pthread_mutex_lock(&lock);
    handle = get(h);
    if (!handle)
        result = canERR_INVHANDLE;
    else if (!handle->on_bus)
        result = canERR_NOTINITIALIZED;
    else if (handle->silent)
        result = canERR_TXBUFOFL;
    else if ((flags & canFDMSG_FDF) && !handle->fd)
        result = canERR_PARAM;
    else if (length > ((flags & canFDMSG_FDF) ? 64u : 8u))
        result = canERR_PARAM;
    if (result != canOK) {
        pthread_mutex_unlock(&lock);
        return result;
    }
    memset(&frame, 0, sizeof(frame));
    frame.id = id;
    frame.dlc = length;
    frame.flags = flags;
    frame.time = now_us();
    if (!(flags & (canMSG_RTR | canMSG_ERROR_FRAME)) && msg)
        memcpy(frame.data, msg, length);
    for (i = 0; i < HANDLES; i++) {
        handle_t *other = &handles[i];
        if (!other->used || !other->on_bus)
            continue;
        if (other == handle) {
            if (handle->txack) {
                frame_t ack = frame;
                ack.flags |= canMSG_TXACK;
                put(other, &ack);
            }
        } else if (other->channel != handle->channel && (!(flags & canFDMSG_FDF) || other->fd)) {
            put(other, &frame);
        }
    }
    pthread_cond_broadcast(&arrived);
    pthread_mutex_unlock(&lock);
    return canOK;
}

int32_t canRead(int32_t h, int32_t *id, uint8_t *msg, uint32_t *dlc, uint32_t *flags, uint64_t *time)
{
    handle_t *handle;
    int result = canERR_NOMSG;
    pthread_mutex_lock(&lock);
    handle = get(h);
    if (!handle)
        result = canERR_INVHANDLE;
    else if (handle->count > 0) {
        frame_t *frame = &handle->queue[handle->head];
        *id = frame->id;
        *dlc = frame->dlc;
        *flags = frame->flags;
        *time = frame->time;
        if (msg)
            memcpy(msg, frame->data, frame->dlc);
        handle->head = (handle->head + 1) % QUEUE;
        handle->count--;
        result = canOK;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t canReadStatus(int32_t h, uint32_t *flags)
{
    handle_t *handle;
    int result = canERR_INVHANDLE;
    pthread_mutex_lock(&lock);
    handle = get(h);
    if (handle) {
        *flags = handle->on_bus ? canSTAT_ERROR_ACTIVE : 0;
        result = canOK;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* kernel32: 0 when frames wait on the event's handle, 0x102 after timeout_ms without. */
int32_t WaitForSingleObject(int32_t event, int32_t timeout_ms)
{
    struct timespec until;
    int h = event - EVENT_BASE, result;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += timeout_ms / 1000;
    until.tv_nsec += (long)(timeout_ms % 1000) * 1000000L;
    if (until.tv_nsec >= 1000000000L) {
        until.tv_sec++;
        until.tv_nsec -= 1000000000L;
    }
    pthread_mutex_lock(&lock);
    if (!get(h)) {
        pthread_mutex_unlock(&lock);
        return -1;
    }
    while (handles[h].used && handles[h].count == 0)
        if (pthread_cond_timedwait(&arrived, &lock, &until) != 0)
            break;
    result = handles[h].used && handles[h].count > 0 ? 0 : 0x102;
    pthread_mutex_unlock(&lock);
    return result;
}
