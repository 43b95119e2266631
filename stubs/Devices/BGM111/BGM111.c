/*
 * Stands in for BGM111.dll, the BGLib host library of the Silicon Labs BGM111 Bluetooth module
 * that 010's BGM111Native.cs imports. It speaks the BGAPI binary protocol over the host's
 * Output/Input/Peek callbacks: a command goes out as a 4-byte header (message type and
 * technology, 11-bit payload length, class, index) plus payload, and the call waits for the
 * response of the same class and index; events met meanwhile are queued for ble_peek_event. Like
 * BGLib, it keeps one state per process and expects its calls one at a time.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef void (*output_fn)(uint32_t len, uint8_t *data);
typedef int32_t (*input_fn)(uint32_t len, uint8_t *data);
typedef int32_t (*peek_fn)(void);

#define MSG_TYPE_EVT 0x80
#define DEV_TYPE_BLUETOOTH 0x20
#define MAX_PAYLOAD 256
#define QUEUE_LEN 8

/* Laid out as 010's ble_cmd_packet: header, then the payload. */
struct packet {
    uint32_t header;
    uint8_t data[MAX_PAYLOAD];
};

static output_fn out_cb;
static input_fn in_cb;
static peek_fn peek_cb;
static struct packet queue[QUEUE_LEN];
static int queue_head, queue_count;
static struct packet event;
static struct packet response;
static char version[32];

int fnBGM111(void)
{
    return 0;
}

void ble_initialize_nonblock(output_fn output, input_fn input, peek_fn peek)
{
    out_cb = output;
    in_cb = input;
    peek_cb = peek;
    queue_count = 0;
}

static uint8_t msg_class(uint32_t header) { return (uint8_t)(header >> 16); }
static uint8_t msg_index(uint32_t header) { return (uint8_t)(header >> 24); }

/* Reads one whole message; -1 when the host's input fails. */
static int read_message(struct packet *p)
{
    uint8_t h[4];
    uint16_t len;
    if (in_cb(4, h) != 4)
        return -1;
    p->header = h[0] | h[1] << 8 | h[2] << 16 | (uint32_t)h[3] << 24;
    len = (uint16_t)((h[0] & 0x07) << 8 | h[1]);
    if (len > MAX_PAYLOAD)
        return -1;
    memset(p->data, 0, sizeof p->data);
    if (len > 0 && in_cb(len, p->data) != len)
        return -1;
    return 0;
}

static void enqueue(const struct packet *p)
{
    if (queue_count == QUEUE_LEN) {
        queue_head = (queue_head + 1) % QUEUE_LEN;
        queue_count--;
    }
    queue[(queue_head + queue_count++) % QUEUE_LEN] = *p;
}

/* Sends a command and, unless it has none, waits for its response; 0 when it came. */
static int command(uint8_t cls, uint8_t index, const uint8_t *payload, uint16_t len, int has_response)
{
    uint8_t buf[4 + MAX_PAYLOAD];
    struct packet p;
    if (out_cb == NULL || len > MAX_PAYLOAD)
        return -1;
    buf[0] = DEV_TYPE_BLUETOOTH | (uint8_t)(len >> 8);
    buf[1] = (uint8_t)len;
    buf[2] = cls;
    buf[3] = index;
    if (len > 0)
        memcpy(buf + 4, payload, len);
    out_cb(4u + len, buf);
    if (!has_response)
        return 0;
    for (;;) {
        if (read_message(&p) < 0)
            return -1;
        if (p.header & MSG_TYPE_EVT)
            enqueue(&p);
        else if (msg_class(p.header) == cls && msg_index(p.header) == index) {
            response = p;
            return 0;
        }
    }
}

/* A command whose response starts with a 16-bit result; true when it is 0 (success). */
static int command_ok(uint8_t cls, uint8_t index, const uint8_t *payload, uint16_t len)
{
    return command(cls, index, payload, len, 1) == 0 && response.data[0] == 0 && response.data[1] == 0;
}

/* system_reset (0x01 0x01): no response; the module answers with a system_boot event. */
void ble_cmd_system_reset(uint8_t dfu)
{
    command(0x01, 0x01, &dfu, 1, 0);
}

/* The next event, or NULL when none is queued or waiting. A system_boot event (0x01 0x00)
 * leaves its version (major, minor, patch, build) for ble_getFirmwareVersion. */
void *ble_peek_event(void)
{
    void *result = NULL;
    struct packet p;
    if (queue_count > 0) {
        event = queue[queue_head];
        queue_head = (queue_head + 1) % QUEUE_LEN;
        queue_count--;
        result = &event;
    } else {
        while (peek_cb != NULL && peek_cb() > 0 && read_message(&p) == 0) {
            if (p.header & MSG_TYPE_EVT) {
                event = p;
                result = &event;
                break;
            }
        }
    }
    if (result != NULL && msg_class(event.header) == 0x01 && msg_index(event.header) == 0x00) {
        uint8_t *d = event.data;
        snprintf(version, sizeof version, "%u.%u.%u.%u", d[0] | d[1] << 8, d[2] | d[3] << 8,
                 d[4] | d[5] << 8, d[6] | d[7] << 8);
    }
    return result;
}

/* system_get_bt_address (0x01 0x03): the response is the 6-byte address. */
int ble_getAddress(uint8_t *addr, uint8_t addrLen)
{
    if (command(0x01, 0x03, NULL, 0, 1) != 0)
        return 0;
    memcpy(addr, response.data, addrLen < 6 ? addrLen : 6);
    return 1;
}

/* The version of the last boot event; false before any boot. */
int ble_getFirmwareVersion(char *versions, int length)
{
    if (version[0] == '\0' || length <= 0)
        return 0;
    snprintf(versions, (size_t)length, "%s", version);
    return 1;
}

/* gatt_server_send_characteristic_notification (0x0a 0x05): connection, characteristic,
 * value (uint8array). */
int ble_sendData(uint8_t connection, uint16_t attribute, const uint8_t *data, uint8_t dataLength)
{
    uint8_t p[4 + 255];
    p[0] = connection;
    p[1] = (uint8_t)attribute;
    p[2] = (uint8_t)(attribute >> 8);
    p[3] = dataLength;
    memcpy(p + 4, data, dataLength);
    return command_ok(0x0a, 0x05, p, (uint16_t)(4 + dataLength));
}

/* Advertises handle 0: the flags and the manufacturer data (company id = vid, pid, address) in
 * the advertising packet and the complete local name in the scan response
 * (le_gap_bt5_set_adv_data 0x03 0x0c), then le_gap_start_advertising (0x03 0x14) with user data,
 * connectable and scannable. */
int ble_startBroadcast(const char *bleName, uint16_t vid, uint16_t pid, const uint8_t *btAddr, uint8_t btAddrSize)
{
    uint8_t adv[3 + 31] = { 0, 0, 0 };
    uint8_t rsp[3 + 31] = { 0, 1, 0 };
    uint8_t start[3] = { 0, 4, 2 };
    size_t name = strlen(bleName);
    int n = 3;
    if (btAddrSize > 6 || name > 29)
        return 0;
    adv[n++] = 2; adv[n++] = 0x01; adv[n++] = 0x06;
    adv[n++] = (uint8_t)(5 + btAddrSize); adv[n++] = 0xFF;
    adv[n++] = (uint8_t)vid; adv[n++] = (uint8_t)(vid >> 8);
    adv[n++] = (uint8_t)pid; adv[n++] = (uint8_t)(pid >> 8);
    memcpy(adv + n, btAddr, btAddrSize);
    n += btAddrSize;
    adv[2] = (uint8_t)(n - 3);
    rsp[2] = (uint8_t)(2 + name);
    rsp[3] = (uint8_t)(1 + name);
    rsp[4] = 0x09;
    memcpy(rsp + 5, bleName, name);
    return command_ok(0x03, 0x0c, adv, (uint16_t)n)
        && command_ok(0x03, 0x0c, rsp, (uint16_t)(5 + name))
        && command_ok(0x03, 0x14, start, 3);
}

/* le_gap_stop_advertising (0x03 0x15). */
int ble_stopBroadcast(uint8_t connectionHandle)
{
    return command_ok(0x03, 0x15, &connectionHandle, 1);
}

/* le_connection_close (0x08 0x04): the module reports le_connection_closed once it is done. */
int ble_stopConnection(uint8_t connection)
{
    return command_ok(0x08, 0x04, &connection, 1);
}
