/*
 * Stand-in for the Windows WLAN API (wlanapi.dll), hosted-network part only.
 *
 * Pritebex.Net calls wlanapi.dll through DllImport (Pritebex.Net/Net/SafeNativeMethods.cs).
 * Linux has no such library; Mono maps the name to libwlanapi.so beside the assembly, so this
 * file, built with `gcc -shared -fPIC -pthread -o libwlanapi.so wlanapi.c`, takes its place.
 * It exports the functions the hosted-network path calls, keeps the hosted network's settings,
 * key, state and peers in memory, hands back the native buffer layouts the C# side decodes, and
 * calls each registered notification callback on state and peer changes. There is no radio:
 * peers join only through the StubWlan_PeerJoin test control at the end.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>
#include <time.h>

typedef uint32_t DWORD;
typedef int32_t BOOL;

#define ERROR_SUCCESS 0
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_BAD_CONFIGURATION 1610
#define ERROR_INVALID_STATE 5023

/* WLAN_HOSTED_NETWORK_STATE */
#define HN_IDLE 1
#define HN_ACTIVE 2

/* WLAN_HOSTED_NETWORK_REASON */
#define REASON_SUCCESS 0
#define REASON_BAD_PARAMETERS 2
#define REASON_STOP_BEFORE_START 10
#define REASON_USER_ACTION 17
#define REASON_CLIENT_ABORT 18
#define REASON_PEER_ARRIVED 20

#define SOURCE_HNWK 0x80
#define CODE_STATE_CHANGE 0x1000
#define CODE_PEER_STATE_CHANGE 0x1001

#define MAX_HANDLES 64
#define MAX_PEERS 32

typedef struct {
    DWORD source;
    DWORD code;
    uint8_t iface[16];
    DWORD size;
    void *data;
} WLAN_NOTIFICATION_DATA;

typedef void (*WLAN_NOTIFICATION_CALLBACK)(WLAN_NOTIFICATION_DATA *data, void *context);

typedef struct {
    DWORD ssidLength;
    uint8_t ssid[32];
    DWORD maxPeers;
} CONNECTION_SETTINGS;

typedef struct {
    uint8_t mac[6];
    uint8_t pad[2];
    DWORD authState;
} PEER_STATE;

typedef struct {
    DWORD oldState;
    DWORD newState;
    DWORD reason;
} STATE_CHANGE;

typedef struct {
    PEER_STATE oldState;
    PEER_STATE newState;
    DWORD reason;
} PEER_STATE_CHANGE;

typedef struct {
    uintptr_t id;
    DWORD mask;
    WLAN_NOTIFICATION_CALLBACK callback;
    void *context;
} CLIENT;

typedef struct {
    WLAN_NOTIFICATION_CALLBACK callback;
    void *context;
} TARGET;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static CLIENT clients[MAX_HANDLES];
static uintptr_t lastId;

static DWORD state = HN_IDLE;
static uintptr_t owner; /* the handle that ran StartUsing, 0 after ForceStart */
static BOOL configured;
static CONNECTION_SETTINGS settings;
static uint8_t *key;
static DWORD keyLength;
static BOOL keyIsPassPhrase;
static BOOL keyIsPersistent;
static uint8_t bssid[6];
static int seeded;
static PEER_STATE peers[MAX_PEERS];
static DWORD peerCount;

/* Called with the lock held. */
static CLIENT *find(void *handle)
{
    uintptr_t id = (uintptr_t)handle;
    int i;
    if (id == 0)
        return NULL;
    for (i = 0; i < MAX_HANDLES; i++)
        if (clients[i].id == id)
            return &clients[i];
    return NULL;
}

/* Called with the lock held: the callbacks that take hosted-network notifications. */
static int targets(TARGET *out)
{
    int i, n = 0;
    for (i = 0; i < MAX_HANDLES; i++)
    {
        if (clients[i].id != 0 && clients[i].callback != NULL && (clients[i].mask & SOURCE_HNWK) != 0)
        {
            out[n].callback = clients[i].callback;
            out[n].context = clients[i].context;
            n++;
        }
    }
    return n;
}

/* Called without the lock, so a callback may call back into this library. */
static void notify(TARGET *to, int n, DWORD code, void *data, DWORD size)
{
    int i;
    for (i = 0; i < n; i++)
    {
        WLAN_NOTIFICATION_DATA notification;
        memset(&notification, 0, sizeof(notification));
        notification.source = SOURCE_HNWK;
        notification.code = code;
        notification.size = size;
        notification.data = data;
        to[i].callback(&notification, to[i].context);
    }
}

/* Called with the lock held: moves to a new state and collects whom to tell. */
static int change(DWORD newState, DWORD reason, STATE_CHANGE *change, TARGET *to)
{
    change->oldState = state;
    change->newState = newState;
    change->reason = reason;
    state = newState;
    if (newState != HN_ACTIVE)
    {
        owner = 0;
        peerCount = 0;
        memset(peers, 0, sizeof(peers));
    }
    return targets(to);
}

static void setReason(int *reason, int value)
{
    if (reason != NULL)
        *reason = value;
}

DWORD WlanOpenHandle(DWORD clientVersion, void *reserved, DWORD *negotiatedVersion, void **handle)
{
    int i;
    (void)clientVersion;
    (void)reserved;
    if (negotiatedVersion == NULL || handle == NULL)
        return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_HANDLES; i++)
    {
        if (clients[i].id == 0)
        {
            memset(&clients[i], 0, sizeof(CLIENT));
            /* Handles are never reused, so a late close of an old one cannot hit a new client. */
            clients[i].id = ++lastId;
            *handle = (void *)clients[i].id;
            *negotiatedVersion = 2;
            pthread_mutex_unlock(&lock);
            return ERROR_SUCCESS;
        }
    }
    pthread_mutex_unlock(&lock);
    return ERROR_NOT_SUPPORTED;
}

DWORD WlanCloseHandle(void *handle, void *reserved)
{
    TARGET to[MAX_HANDLES];
    STATE_CHANGE data;
    int n = 0;
    CLIENT *client;
    (void)reserved;
    pthread_mutex_lock(&lock);
    client = find(handle);
    if (client == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    memset(client, 0, sizeof(CLIENT));
    /* A network started with StartUsing lasts only as long as the handle that started it. */
    if (state == HN_ACTIVE && owner == (uintptr_t)handle)
        n = change(HN_IDLE, REASON_CLIENT_ABORT, &data, to);
    pthread_mutex_unlock(&lock);
    notify(to, n, CODE_STATE_CHANGE, &data, sizeof(data));
    return ERROR_SUCCESS;
}

DWORD WlanRegisterNotification(void *handle, DWORD notifSource, BOOL ignoreDuplicate,
    WLAN_NOTIFICATION_CALLBACK callback, void *context, void *reserved, DWORD *prevNotifSource)
{
    CLIENT *client;
    (void)ignoreDuplicate;
    (void)reserved;
    pthread_mutex_lock(&lock);
    client = find(handle);
    if (client == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    if (prevNotifSource != NULL)
        *prevNotifSource = client->mask;
    if (notifSource == 0 || callback == NULL)
    {
        client->mask = 0;
        client->callback = NULL;
        client->context = NULL;
    }
    else
    {
        client->mask = notifSource;
        client->callback = callback;
        client->context = context;
    }
    pthread_mutex_unlock(&lock);
    return ERROR_SUCCESS;
}

void WlanFreeMemory(void *memory)
{
    free(memory);
}

DWORD WlanHostedNetworkInitSettings(void *handle, int *failReason, void *reserved)
{
    DWORD error = ERROR_SUCCESS;
    (void)reserved;
    pthread_mutex_lock(&lock);
    if (find(handle) == NULL)
        error = ERROR_INVALID_HANDLE;
    pthread_mutex_unlock(&lock);
    setReason(failReason, REASON_SUCCESS);
    return error;
}

DWORD WlanHostedNetworkQueryStatus(void *handle, void **status, void *reserved)
{
    uint8_t *buffer;
    size_t size;
    DWORD i;
    (void)reserved;
    if (status == NULL)
        return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    if (find(handle) == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    size = 40 + 12 * (peerCount > 0 ? peerCount : 1);
    buffer = calloc(1, size);
    if (buffer == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_NOT_SUPPORTED;
    }
    memcpy(buffer + 0, &state, 4);
    if (state == HN_ACTIVE)
    {
        DWORD phyType = 7; /* dot11_phy_type_ht */
        DWORD frequency = 2437000; /* channel 6, in kHz */
        memcpy(buffer + 20, bssid, 6);
        memcpy(buffer + 28, &phyType, 4);
        memcpy(buffer + 32, &frequency, 4);
    }
    memcpy(buffer + 36, &peerCount, 4);
    for (i = 0; i < peerCount; i++)
        memcpy(buffer + 40 + 12 * i, &peers[i], 12);
    pthread_mutex_unlock(&lock);
    *status = buffer;
    return ERROR_SUCCESS;
}

DWORD WlanHostedNetworkQueryProperty(void *handle, int opCode, DWORD *dataSize, void **data,
    int *valueType, void *reserved)
{
    CONNECTION_SETTINGS *copy;
    (void)reserved;
    if (dataSize == NULL || data == NULL)
        return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    if (find(handle) == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    if (opCode != 0)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_NOT_SUPPORTED;
    }
    copy = malloc(sizeof(CONNECTION_SETTINGS));
    if (copy == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_NOT_SUPPORTED;
    }
    memcpy(copy, &settings, sizeof(CONNECTION_SETTINGS));
    pthread_mutex_unlock(&lock);
    *dataSize = sizeof(CONNECTION_SETTINGS);
    *data = copy;
    if (valueType != NULL)
        *valueType = 2; /* wlan_opcode_value_type_set_by_user */
    return ERROR_SUCCESS;
}

DWORD WlanHostedNetworkSetProperty(void *handle, int opCode, DWORD dataSize, void *data,
    int *failReason, void *reserved)
{
    const CONNECTION_SETTINGS *value = data;
    (void)reserved;
    pthread_mutex_lock(&lock);
    if (find(handle) == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    if (opCode != 0 || dataSize != sizeof(CONNECTION_SETTINGS) || value == NULL ||
        value->ssidLength < 1 || value->ssidLength > 32)
    {
        pthread_mutex_unlock(&lock);
        setReason(failReason, REASON_BAD_PARAMETERS);
        return ERROR_INVALID_PARAMETER;
    }
    memcpy(&settings, value, sizeof(CONNECTION_SETTINGS));
    configured = 1;
    pthread_mutex_unlock(&lock);
    setReason(failReason, REASON_SUCCESS);
    return ERROR_SUCCESS;
}

DWORD WlanHostedNetworkQuerySecondaryKey(void *handle, DWORD *keyLengthOut, uint8_t **keyData,
    BOOL *isPassPhrase, BOOL *persistent, int *failReason, void *reserved)
{
    (void)reserved;
    if (keyLengthOut == NULL || keyData == NULL || isPassPhrase == NULL || persistent == NULL)
    {
        setReason(failReason, REASON_BAD_PARAMETERS);
        return ERROR_INVALID_PARAMETER;
    }
    pthread_mutex_lock(&lock);
    if (find(handle) == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    *keyData = NULL;
    if (keyLength > 0)
    {
        *keyData = malloc(keyLength);
        if (*keyData == NULL)
        {
            pthread_mutex_unlock(&lock);
            return ERROR_NOT_SUPPORTED;
        }
        memcpy(*keyData, key, keyLength);
    }
    *keyLengthOut = keyLength;
    *isPassPhrase = keyIsPassPhrase;
    *persistent = keyIsPersistent;
    pthread_mutex_unlock(&lock);
    setReason(failReason, REASON_SUCCESS);
    return ERROR_SUCCESS;
}

DWORD WlanHostedNetworkSetSecondaryKey(void *handle, DWORD keyLengthIn, uint8_t *keyData,
    BOOL isPassPhrase, BOOL persistent, int *failReason, void *reserved)
{
    uint8_t *copy;
    int valid;
    (void)reserved;
    /* A passphrase is 8 to 63 characters and its terminating NUL; a binary key is 32 bytes. */
    if (isPassPhrase)
        valid = keyData != NULL && keyLengthIn >= 9 && keyLengthIn <= 64 && keyData[keyLengthIn - 1] == 0;
    else
        valid = keyData != NULL && keyLengthIn == 32;
    pthread_mutex_lock(&lock);
    if (find(handle) == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    if (!valid || (copy = malloc(keyLengthIn)) == NULL)
    {
        pthread_mutex_unlock(&lock);
        setReason(failReason, REASON_BAD_PARAMETERS);
        return ERROR_INVALID_PARAMETER;
    }
    memcpy(copy, keyData, keyLengthIn);
    free(key);
    key = copy;
    keyLength = keyLengthIn;
    keyIsPassPhrase = isPassPhrase != 0;
    keyIsPersistent = persistent != 0;
    pthread_mutex_unlock(&lock);
    setReason(failReason, REASON_SUCCESS);
    return ERROR_SUCCESS;
}

static DWORD start(void *handle, int *failReason, int tie)
{
    TARGET to[MAX_HANDLES];
    STATE_CHANGE data;
    int i, n;
    pthread_mutex_lock(&lock);
    if (find(handle) == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    if (!configured || keyLength == 0)
    {
        pthread_mutex_unlock(&lock);
        setReason(failReason, REASON_BAD_PARAMETERS);
        return ERROR_BAD_CONFIGURATION;
    }
    if (state == HN_ACTIVE)
    {
        pthread_mutex_unlock(&lock);
        setReason(failReason, REASON_SUCCESS);
        return ERROR_SUCCESS;
    }
    if (!seeded)
    {
        srand((unsigned)time(NULL));
        seeded = 1;
    }
    /* A locally administered unicast address, as a virtual adapter has. */
    bssid[0] = 0x02;
    for (i = 1; i < 6; i++)
        bssid[i] = (uint8_t)(rand() & 0xff);
    n = change(HN_ACTIVE, REASON_USER_ACTION, &data, to);
    owner = tie ? (uintptr_t)handle : 0;
    pthread_mutex_unlock(&lock);
    setReason(failReason, REASON_SUCCESS);
    notify(to, n, CODE_STATE_CHANGE, &data, sizeof(data));
    return ERROR_SUCCESS;
}

static DWORD stop(void *handle, int *failReason)
{
    TARGET to[MAX_HANDLES];
    STATE_CHANGE data;
    int n;
    pthread_mutex_lock(&lock);
    if (find(handle) == NULL)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_HANDLE;
    }
    if (state != HN_ACTIVE)
    {
        pthread_mutex_unlock(&lock);
        setReason(failReason, REASON_STOP_BEFORE_START);
        return ERROR_INVALID_STATE;
    }
    n = change(HN_IDLE, REASON_USER_ACTION, &data, to);
    pthread_mutex_unlock(&lock);
    setReason(failReason, REASON_SUCCESS);
    notify(to, n, CODE_STATE_CHANGE, &data, sizeof(data));
    return ERROR_SUCCESS;
}

DWORD WlanHostedNetworkStartUsing(void *handle, int *failReason, void *reserved)
{
    (void)reserved;
    return start(handle, failReason, 1);
}

DWORD WlanHostedNetworkForceStart(void *handle, int *failReason, void *reserved)
{
    (void)reserved;
    return start(handle, failReason, 0);
}

DWORD WlanHostedNetworkStopUsing(void *handle, int *failReason, void *reserved)
{
    (void)reserved;
    return stop(handle, failReason);
}

DWORD WlanHostedNetworkForceStop(void *handle, int *failReason, void *reserved)
{
    (void)reserved;
    return stop(handle, failReason);
}

/* Test controls: not part of the WLAN API. */

/* Back to an unconfigured, idle hosted network with no key and no peers. Open handles
 * and their registrations stay. */
void StubWlan_Reset(void)
{
    pthread_mutex_lock(&lock);
    state = HN_IDLE;
    owner = 0;
    configured = 0;
    memset(&settings, 0, sizeof(settings));
    free(key);
    key = NULL;
    keyLength = 0;
    keyIsPassPhrase = 0;
    keyIsPersistent = 0;
    memset(bssid, 0, sizeof(bssid));
    memset(peers, 0, sizeof(peers));
    peerCount = 0;
    pthread_mutex_unlock(&lock);
}

/* A station joins the active network and is authenticated. */
DWORD StubWlan_PeerJoin(const uint8_t *mac)
{
    TARGET to[MAX_HANDLES];
    PEER_STATE_CHANGE data;
    DWORD i;
    int n;
    if (mac == NULL)
        return ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    if (state != HN_ACTIVE)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_STATE;
    }
    for (i = 0; i < peerCount; i++)
    {
        if (memcmp(peers[i].mac, mac, 6) == 0)
        {
            pthread_mutex_unlock(&lock);
            return ERROR_SUCCESS;
        }
    }
    if (peerCount >= MAX_PEERS || peerCount >= settings.maxPeers)
    {
        pthread_mutex_unlock(&lock);
        return ERROR_INVALID_STATE;
    }
    memset(&data, 0, sizeof(data));
    memcpy(data.oldState.mac, mac, 6);
    memcpy(data.newState.mac, mac, 6);
    data.newState.authState = 1; /* wlan_hosted_network_peer_state_authenticated */
    data.reason = REASON_PEER_ARRIVED;
    peers[peerCount++] = data.newState;
    n = targets(to);
    pthread_mutex_unlock(&lock);
    notify(to, n, CODE_PEER_STATE_CHANGE, &data, sizeof(data));
    return ERROR_SUCCESS;
}

