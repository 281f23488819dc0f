/*
 * Stand-in for a Jalvavik amplifier on USB: a small libhidapi.so that answers the hidapi calls of
 * HidApiInteropCommLayer and of the UsbLibrary stand-in as one amp would. It presents one amp with
 * Jalvavik's vendor id and the product id in the environment variable JALVAVIK_AMP_PID (default 0x0016,
 * a Mustang V2 III/IV/V). It acknowledges every packet that asks for an ack with a handshake for that
 * command, answers a version request with a version, keeps the presets it is sent (the current one, the
 * slots saved with a preset save, the effect presets saved under a knob), sends a slot back as current
 * on a preset load and sends everything back on a sync request.
 * A real amp needs the real hidapi library instead of this one.
 */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <wchar.h>

#define VENDOR_ID 0x1ED8
#define PACKET 64
#define QUEUE 8192
#define MAX_PACKETS 24
#define SLOTS 100
#define KNOB_PRESETS 64

#define CMD_HANDSHAKE 0x00
#define CMD_VERSION_RESPONSE 0x01
#define CMD_PRESET_INFO 0x08
#define CMD_PRESET_SAVE 0x09
#define CMD_PRESET_LOAD 0x13
#define CMD_VERSION_REQUEST 0x1A
#define CMD_PRESET_DATA 0x1C
#define CMD_SYNC 0xFF
#define FLAG_DOACK 0x02
#define DATA_COMPLETE 0
#define DATA_NAME 4

typedef struct hid_device_ { int open; } hid_device;

/* A preset as the packets that carried it, header first and the data complete packet last. */
typedef struct {
    int count;
    unsigned char packets[MAX_PACKETS][PACKET];
} record;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t ready = PTHREAD_COND_INITIALIZER;
static unsigned char queue[QUEUE][PACKET];
static int head, tail;

static record incoming, current, slots[SLOTS];
static record knob_presets[KNOB_PRESETS];
static int knob_count;

static unsigned short amp_pid(void)
{
    const char *pid = getenv("JALVAVIK_AMP_PID");
    return pid && *pid ? (unsigned short)strtol(pid, NULL, 0) : 0x0016;
}

/* Called with the lock held. */
static void reply(const unsigned char *packet)
{
    memcpy(queue[tail], packet, PACKET);
    tail = (tail + 1) % QUEUE;
    pthread_cond_signal(&ready);
}

static void send_record(const record *r, int is_current, int slot)
{
    for (int i = 0; i < r->count; i++) {
        unsigned char packet[PACKET];
        memcpy(packet, r->packets[i], PACKET);
        if (packet[0] == CMD_PRESET_INFO) {
            packet[2] = (unsigned char)(slot >> 8); /* preset info: number high byte first */
            packet[3] = (unsigned char)slot;
            packet[36] = (unsigned char)is_current;
        } else if (packet[2] != DATA_COMPLETE && slot >= 0) {
            packet[4] = (unsigned char)slot;        /* preset data: position low byte first */
            packet[5] = (unsigned char)(slot >> 8);
            packet[6] = (unsigned char)is_current;
        }
        packet[1] = 0xC1;
        reply(packet);
    }
}

static void store_knob_preset(const record *r)
{
    const unsigned char *header = r->packets[0];
    for (int i = 0; i < knob_count; i++) {
        const unsigned char *other = knob_presets[i].packets[0];
        if (other[3] == header[3] && other[4] == header[4] && other[5] == header[5]) {
            knob_presets[i] = *r;
            return;
        }
    }
    if (knob_count < KNOB_PRESETS)
        knob_presets[knob_count++] = *r;
}

static void preset_packet(const unsigned char *packet)
{
    int header = packet[0] == CMD_PRESET_INFO || (packet[0] == CMD_PRESET_DATA && packet[2] == DATA_NAME);
    if (header)
        incoming.count = 0;
    else if (incoming.count == 0)
        return; /* system settings and other packets outside a preset */
    if (incoming.count < MAX_PACKETS)
        memcpy(incoming.packets[incoming.count++], packet, PACKET);
    if (packet[0] == CMD_PRESET_INFO && packet[37]) {
        incoming.count = 0; /* name only */
    } else if (packet[0] == CMD_PRESET_DATA && packet[2] == DATA_COMPLETE) {
        if (incoming.packets[0][0] == CMD_PRESET_INFO)
            current = incoming;
        else
            store_knob_preset(&incoming);
        incoming.count = 0;
    }
}

static void handle(const unsigned char *packet)
{
    unsigned char answer[PACKET] = {0};
    int slot;
    switch (packet[0]) {
    case CMD_VERSION_REQUEST:
        answer[0] = CMD_VERSION_RESPONSE;
        answer[1] = 0xC1;
        answer[2] = 2;  /* major */
        answer[3] = 10; /* minor */
        memcpy(answer + 4, "2026-12-11", 10);
        answer[20] = 7; /* build */
        reply(answer);
        break;
    case CMD_PRESET_INFO:
    case CMD_PRESET_DATA:
        preset_packet(packet);
        break;
    case CMD_PRESET_SAVE:
        slot = packet[2] | (packet[3] << 8);
        if (slot < SLOTS && current.count > 0) {
            slots[slot] = current;
            memset(slots[slot].packets[0] + 4, 0, 32);
            memcpy(slots[slot].packets[0] + 4, packet + 4, 32);
        }
        break;
    case CMD_PRESET_LOAD:
        slot = packet[2];
        if (slot < SLOTS && slots[slot].count > 0) {
            current = slots[slot];
            send_record(&current, 1, slot);
        }
        break;
    case CMD_SYNC:
        answer[0] = CMD_SYNC;
        answer[1] = 0xC1;
        reply(answer);
        for (slot = 0; slot < SLOTS; slot++)
            if (slots[slot].count > 0)
                send_record(&slots[slot], 0, slot);
        for (int i = 0; i < knob_count; i++)
            send_record(&knob_presets[i], 0, -1);
        if (current.count > 0) {
            const unsigned char *info = current.packets[0];
            send_record(&current, 1, info[0] == CMD_PRESET_INFO ? (info[2] << 8) | info[3] : 0);
        } else {
            static record empty; /* no preset yet: a nameless header and a data complete packet */
            empty.count = 2;
            empty.packets[0][0] = CMD_PRESET_INFO;
            empty.packets[1][0] = CMD_PRESET_DATA;
            send_record(&empty, 1, 0);
        }
        break;
    }
    if (packet[1] & FLAG_DOACK) {
        memset(answer, 0, PACKET);
        answer[0] = CMD_HANDSHAKE;
        answer[1] = 0xC1;
        answer[2] = packet[0];
        answer[3] = 0; /* OK */
        reply(answer);
    }
}

int hid_exit(void) { return 0; }

hid_device *hid_open(unsigned short vendor_id, unsigned short product_id, const wchar_t *serial)
{
    (void)serial;
    if (vendor_id != VENDOR_ID || product_id != amp_pid())
        return NULL;
    hid_device *device = calloc(1, sizeof(hid_device));
    device->open = 1;
    return device;
}

void hid_close(hid_device *device) { free(device); }

int hid_write(hid_device *device, const unsigned char *data, size_t length)
{
    unsigned char packet[PACKET] = {0};
    if (!device || length < 2)
        return -1;
    memcpy(packet, data + 1, length - 1 < PACKET ? length - 1 : PACKET); /* data[0] is the report id */
    pthread_mutex_lock(&lock);
    handle(packet);
    pthread_mutex_unlock(&lock);
    return (int)length;
}

int hid_read_timeout(hid_device *device, unsigned char *data, size_t length, int milliseconds)
{
    struct timespec until;
    int read = 0;
    if (!device)
        return -1;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_nsec += (long)milliseconds * 1000000L;
    until.tv_sec += until.tv_nsec / 1000000000L;
    until.tv_nsec %= 1000000000L;
    pthread_mutex_lock(&lock);
    while (head == tail && milliseconds > 0)
        if (pthread_cond_timedwait(&ready, &lock, &until) != 0)
            break;
    if (head != tail) {
        read = length < PACKET ? (int)length : PACKET;
        memcpy(data, queue[head], read);
        head = (head + 1) % QUEUE;
    }
    pthread_mutex_unlock(&lock);
    return read;
}

/* The serial number, written as UTF-16 as the C# caller decodes it. */
int hid_get_serial_number_string(hid_device *device, wchar_t *string, size_t maxlen)
{
    static const char serial[] = "JALV0001";
    unsigned short *out = (unsigned short *)string;
    size_t i;
    if (!device)
        return -1;
    for (i = 0; i < sizeof(serial) - 1 && i + 1 < maxlen; i++)
        out[i] = (unsigned short)serial[i];
    out[i] = 0;
    return 0;
}

const wchar_t *hid_error(hid_device *device)
{
    (void)device;
    return NULL;
}
