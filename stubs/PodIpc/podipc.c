/*
 * Stand-in for the vendor's native IPC library "PodIpc" (PodIpc.dll on Windows), which
 * Pritebex.Remoting.Ipc.SafeNativeMethods calls. Built on Linux as libPodIpc.so:
 *     gcc -shared -fPIC -O2 -pthread -o libPodIpc.so podipc.c
 *
 * Only the TCP protocol is served, on 127.0.0.1. A client connects to the port (retrying every
 * second), a server listens on it and serves every client that connects. Each message is one
 * frame: a 4-byte little-endian length, then the bytes; each frame gives one callback.
 * A callback with size 0 is a signal: data == -1 when the peer connects, data == NULL when it
 * is lost.
 */
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <pthread.h>
#include <unistd.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <sys/socket.h>

#define PROTOCAL_TCP 0

typedef void (*IpcAction)(void *data, uint32_t size, void *context);

struct conn {
    int fd;                 /* -1 once the reader has closed it */
    pthread_t thread;
    struct conn *next;
};

struct ipc {
    int is_client;
    int port;
    IpcAction action;
    void *context;

    pthread_mutex_t lock;   /* guards the sockets, the list and every send */
    pthread_cond_t wake;    /* wakes the client's retry wait on destroy */
    int stop;

    pthread_t thread;       /* client: connect/read loop; server: accept loop */
    int fd;                 /* client: the connection; server: the listening socket */
    struct conn *conns;     /* server: one reader per client */
    int open_conns;

    int free_on_exit;       /* destroyed from one of its own threads: that thread frees it */
    pthread_t destroyer;
};

static void signal_peer(struct ipc *ipc, intptr_t signal)
{
    ipc->action((void *)signal, 0, ipc->context);
}

static int read_all(int fd, void *buf, size_t len)
{
    char *p = buf;
    while (len > 0) {
        ssize_t n = recv(fd, p, len, 0);
        if (n < 0 && errno == EINTR)
            continue;
        if (n <= 0)
            return -1;
        p += n;
        len -= (size_t)n;
    }
    return 0;
}

static int write_all(int fd, const void *buf, size_t len)
{
    const char *p = buf;
    while (len > 0) {
        ssize_t n = send(fd, p, len, MSG_NOSIGNAL);
        if (n < 0 && errno == EINTR)
            continue;
        if (n <= 0)
            return -1;
        p += n;
        len -= (size_t)n;
    }
    return 0;
}

static int write_frame(int fd, const void *data, uint32_t size)
{
    unsigned char head[4];
    head[0] = size & 0xff;
    head[1] = (size >> 8) & 0xff;
    head[2] = (size >> 16) & 0xff;
    head[3] = (size >> 24) & 0xff;
    if (write_all(fd, head, 4) != 0)
        return -1;
    return write_all(fd, data, size);
}

/* Reads frames until the connection ends, one callback per non-empty frame. */
static void read_frames(struct ipc *ipc, int fd)
{
    unsigned char head[4];
    for (;;) {
        uint32_t size;
        void *buf;
        if (read_all(fd, head, 4) != 0)
            return;
        size = (uint32_t)head[0] | ((uint32_t)head[1] << 8) | ((uint32_t)head[2] << 16) | ((uint32_t)head[3] << 24);
        if (size == 0)
            continue;
        buf = malloc(size);
        if (buf == NULL)
            return;
        if (read_all(fd, buf, size) != 0) {
            free(buf);
            return;
        }
        if (!ipc->stop)
            ipc->action(buf, size, ipc->context);
        free(buf);
    }
}

static void free_ipc(struct ipc *ipc)
{
    struct conn *c = ipc->conns;
    while (c != NULL) {
        struct conn *next = c->next;
        free(c);
        c = next;
    }
    pthread_mutex_destroy(&ipc->lock);
    pthread_cond_destroy(&ipc->wake);
    free(ipc);
}

/* Run by a stub thread on its way out: frees the stub if it was destroyed from this thread. */
static void thread_exit(struct ipc *ipc)
{
    if (ipc->free_on_exit && pthread_equal(ipc->destroyer, pthread_self()))
        free_ipc(ipc);
}

static int connect_loopback(int port)
{
    struct sockaddr_in addr;
    int fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0)
        return -1;
    memset(&addr, 0, sizeof(addr));
    addr.sin_family = AF_INET;
    addr.sin_port = htons((uint16_t)port);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (connect(fd, (struct sockaddr *)&addr, sizeof(addr)) != 0) {
        close(fd);
        return -1;
    }
    return fd;
}

static void *client_thread(void *arg)
{
    struct ipc *ipc = arg;
    for (;;) {
        struct timespec until;
        int fd = connect_loopback(ipc->port);
        if (fd >= 0) {
            pthread_mutex_lock(&ipc->lock);
            if (ipc->stop) {
                pthread_mutex_unlock(&ipc->lock);
                close(fd);
                break;
            }
            ipc->fd = fd;
            pthread_mutex_unlock(&ipc->lock);

            signal_peer(ipc, -1);
            read_frames(ipc, fd);

            pthread_mutex_lock(&ipc->lock);
            close(fd);
            ipc->fd = -1;
            pthread_mutex_unlock(&ipc->lock);
            if (!ipc->stop)
                signal_peer(ipc, 0);
        }

        /* Try again in a second, unless the stub is destroyed meanwhile. */
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_sec += 1;
        pthread_mutex_lock(&ipc->lock);
        while (!ipc->stop && pthread_cond_timedwait(&ipc->wake, &ipc->lock, &until) != ETIMEDOUT)
            ;
        if (ipc->stop) {
            pthread_mutex_unlock(&ipc->lock);
            break;
        }
        pthread_mutex_unlock(&ipc->lock);
    }
    thread_exit(ipc);
    return NULL;
}

struct reader_arg {
    struct ipc *ipc;
    struct conn *conn;
};

static void *server_reader_thread(void *arg)
{
    struct ipc *ipc = ((struct reader_arg *)arg)->ipc;
    struct conn *conn = ((struct reader_arg *)arg)->conn;
    int last;
    free(arg);

    if (!ipc->stop)
        signal_peer(ipc, -1);
    read_frames(ipc, conn->fd);

    pthread_mutex_lock(&ipc->lock);
    close(conn->fd);
    conn->fd = -1;
    last = --ipc->open_conns == 0;
    pthread_mutex_unlock(&ipc->lock);
    if (last && !ipc->stop)
        signal_peer(ipc, 0);

    thread_exit(ipc);
    return NULL;
}

/* Joins and frees the readers whose clients have left; called by the accept loop. */
static void reap_readers(struct ipc *ipc)
{
    struct conn *done = NULL;
    struct conn **link;
    pthread_mutex_lock(&ipc->lock);
    link = &ipc->conns;
    while (*link != NULL) {
        struct conn *c = *link;
        if (c->fd < 0) {
            *link = c->next;
            c->next = done;
            done = c;
        } else {
            link = &c->next;
        }
    }
    pthread_mutex_unlock(&ipc->lock);
    while (done != NULL) {
        struct conn *next = done->next;
        pthread_join(done->thread, NULL);
        free(done);
        done = next;
    }
}

static void *server_thread(void *arg)
{
    struct ipc *ipc = arg;
    for (;;) {
        struct conn *conn;
        struct reader_arg *ra;
        int fd = accept(ipc->fd, NULL, NULL);
        if (fd < 0) {
            if (ipc->stop)
                break;
            if (errno == EINTR || errno == ECONNABORTED)
                continue;
            usleep(100000);
            continue;
        }
        reap_readers(ipc);

        conn = calloc(1, sizeof(*conn));
        ra = malloc(sizeof(*ra));
        pthread_mutex_lock(&ipc->lock);
        if (ipc->stop || conn == NULL || ra == NULL) {
            pthread_mutex_unlock(&ipc->lock);
            close(fd);
            free(conn);
            free(ra);
            if (ipc->stop)
                break;
            continue;
        }
        conn->fd = fd;
        ra->ipc = ipc;
        ra->conn = conn;
        if (pthread_create(&conn->thread, NULL, server_reader_thread, ra) != 0) {
            pthread_mutex_unlock(&ipc->lock);
            close(fd);
            free(conn);
            free(ra);
            continue;
        }
        conn->next = ipc->conns;
        ipc->conns = conn;
        ipc->open_conns++;
        pthread_mutex_unlock(&ipc->lock);
    }
    thread_exit(ipc);
    return NULL;
}

static int listen_loopback(int port)
{
    struct sockaddr_in addr;
    int one = 1;
    int fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0)
        return -1;
    setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof(one));
    memset(&addr, 0, sizeof(addr));
    addr.sin_family = AF_INET;
    addr.sin_port = htons((uint16_t)port);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(fd, (struct sockaddr *)&addr, sizeof(addr)) != 0 || listen(fd, 16) != 0) {
        close(fd);
        return -1;
    }
    return fd;
}

void *CreateIpcStub(int protocol, int isClient, IpcAction action, void *context, int port)
{
    struct ipc *ipc;
    if (protocol != PROTOCAL_TCP || action == NULL)
        return NULL;

    ipc = calloc(1, sizeof(*ipc));
    if (ipc == NULL)
        return NULL;
    ipc->is_client = isClient != 0;
    ipc->port = port;
    ipc->action = action;
    ipc->context = context;
    ipc->fd = -1;
    pthread_mutex_init(&ipc->lock, NULL);
    pthread_cond_init(&ipc->wake, NULL);

    if (!ipc->is_client) {
        ipc->fd = listen_loopback(port);
        if (ipc->fd < 0) {
            free_ipc(ipc);
            return NULL;
        }
    }
    if (pthread_create(&ipc->thread, NULL, ipc->is_client ? client_thread : server_thread, ipc) != 0) {
        if (ipc->fd >= 0)
            close(ipc->fd);
        free_ipc(ipc);
        return NULL;
    }
    return ipc;
}

/* Sends one frame before returning: to the server, or to every client. 1 if any peer got it. */
int SendIpcData(void *handle, void *data, uint32_t size)
{
    struct ipc *ipc = handle;
    int sent = 0;
    if (ipc == NULL || (data == NULL && size > 0))
        return 0;

    pthread_mutex_lock(&ipc->lock);
    if (ipc->is_client) {
        if (ipc->fd >= 0) {
            if (write_frame(ipc->fd, data, size) == 0)
                sent = 1;
            else
                shutdown(ipc->fd, SHUT_RDWR);
        }
    } else {
        struct conn *c;
        for (c = ipc->conns; c != NULL; c = c->next) {
            if (c->fd < 0)
                continue;
            if (write_frame(c->fd, data, size) == 0)
                sent = 1;
            else
                shutdown(c->fd, SHUT_RDWR);
        }
    }
    pthread_mutex_unlock(&ipc->lock);
    return sent;
}

/* Closes the sockets and waits for the stub's threads; no callback comes after it returns. */
void DestroyIpcStub(void *handle)
{
    struct ipc *ipc = handle;
    pthread_t self = pthread_self();
    int from_own_thread = 0;
    struct conn *c;
    if (ipc == NULL)
        return;

    pthread_mutex_lock(&ipc->lock);
    ipc->stop = 1;
    if (ipc->fd >= 0)
        shutdown(ipc->fd, SHUT_RDWR);
    for (c = ipc->conns; c != NULL; c = c->next) {
        if (c->fd >= 0)
            shutdown(c->fd, SHUT_RDWR);
    }
    pthread_cond_broadcast(&ipc->wake);
    pthread_mutex_unlock(&ipc->lock);

    if (pthread_equal(ipc->thread, self))
        from_own_thread = 1;
    else
        pthread_join(ipc->thread, NULL);
    /* The accept loop has ended: the list no longer grows. */
    for (c = ipc->conns; c != NULL; c = c->next) {
        if (pthread_equal(c->thread, self))
            from_own_thread = 1;
        else
            pthread_join(c->thread, NULL);
    }

    if (!ipc->is_client && ipc->fd >= 0)
        close(ipc->fd);
    ipc->fd = -1;
    if (from_own_thread) {
        /* Called from a callback: this thread ends when it returns and frees the stub then. */
        pthread_detach(self);
        ipc->destroyer = self;
        ipc->free_on_exit = 1;
        return;
    }
    free_ipc(ipc);
}
