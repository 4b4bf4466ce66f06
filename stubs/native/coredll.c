/* Stand-in for Windows CE's coredll.dll, so that JalviNor runs on Linux under Mono.
 * Windows, messages, named mutexes/events, the foreground window and timed
 * app launches are emulated with files and unix sockets kept in
 * $JALVINOR_DEVICE/.coredll/ (default /tmp/jalvinor-device/.coredll/).
 * Thread message queues are per process; the shell's file change notices
 * (SHChangeNotifyRegister) watch the device folder with inotify.
 * Strings arrive as UTF-8, C# bool as int, handles are returned as intptr_t. */
#define _GNU_SOURCE
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <poll.h>
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/inotify.h>
#include <sys/mman.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <sys/un.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183
#define WAIT_TIMEOUT 0x102u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER; /* guards the tables below */

/* ---------- files under the device folder ---------- */

static void mkdir_p(char *p)
{
    for (char *s = p + 1; *s; s++)
        if (*s == '/') { *s = 0; mkdir(p, 0777); *s = '/'; }
    mkdir(p, 0777);
}

/* buf (PATH_MAX) = <device>/.coredll/<sub>[/<leaf>]; the folder is created. */
static void path_of(char *buf, const char *sub, const char *leaf)
{
    const char *dev = getenv("JALVINOR_DEVICE");
    if (!dev || !*dev) dev = "/tmp/jalvinor-device";
    int n = snprintf(buf, PATH_MAX, "%s/.coredll/%s", dev, sub);
    mkdir_p(buf);
    if (leaf && n < PATH_MAX) snprintf(buf + n, PATH_MAX - n, "/%s", leaf);
}

static int pid_alive(int pid)
{
    return pid > 0 && (kill(pid, 0) == 0 || errno == EPERM);
}

/* ---------- windows: win/<hwnd> = "pid\nclass\ntitle\n", win/<hwnd>.sock ---------- */

#define MAXWIN 64
static struct { intptr_t hwnd; int fd, readers, dead; } g_win[MAXWIN];
static int g_wincounter;

struct wmsg { int msg, wparam, lparam; };

static int win_slot(intptr_t hwnd)
{
    for (int i = 0; i < MAXWIN; i++)
        if (hwnd && g_win[i].hwnd == hwnd) return i;
    return -1;
}

static void win_file(char *buf, intptr_t hwnd, const char *suffix)
{
    char leaf[40];
    snprintf(leaf, sizeof leaf, "%ld%s", (long)hwnd, suffix);
    path_of(buf, "win", leaf);
}

static int sock_addr(struct sockaddr_un *a, intptr_t hwnd)
{
    char p[PATH_MAX];
    win_file(p, hwnd, ".sock");
    memset(a, 0, sizeof *a);
    a->sun_family = AF_UNIX;
    if (strlen(p) >= sizeof a->sun_path) return -1; /* device path too long for a socket */
    strcpy(a->sun_path, p);
    return 0;
}

static void read_line(char *buf, int n, FILE *f)
{
    if (!fgets(buf, n, f)) buf[0] = 0;
    buf[strcspn(buf, "\n")] = 0;
}

static int read_win(intptr_t hwnd, int *pid, char *cls, char *title) /* cls, title: 256 */
{
    char p[PATH_MAX], line[32];
    win_file(p, hwnd, "");
    FILE *f = fopen(p, "r");
    if (!f) return 0;
    read_line(line, sizeof line, f);
    *pid = atoi(line);
    read_line(cls, 256, f);
    read_line(title, 256, f);
    fclose(f);
    return 1;
}

static void write_win(intptr_t hwnd, int pid, const char *cls, const char *title)
{
    char p[PATH_MAX], tmp[PATH_MAX + 32];
    win_file(p, hwnd, "");
    snprintf(tmp, sizeof tmp, "%s.tmp%d", p, (int)getpid());
    FILE *f = fopen(tmp, "w");
    if (!f) return;
    fprintf(f, "%d\n%s\n%s\n", pid, cls ? cls : "", title ? title : "");
    fclose(f);
    rename(tmp, p); /* readers never see a half-written file */
}

static void remove_win(intptr_t hwnd)
{
    char p[PATH_MAX];
    win_file(p, hwnd, "");
    unlink(p);
    win_file(p, hwnd, ".sock");
    unlink(p);
}

intptr_t WsCreateWindow(const char *className)
{
    struct sockaddr_un a;
    intptr_t hwnd = 0;
    pthread_mutex_lock(&g_lock);
    int slot;
    for (slot = 0; slot < MAXWIN && g_win[slot].hwnd; slot++) ;
    for (int tries = 0; slot < MAXWIN && tries < 64 && !hwnd; tries++) {
        intptr_t h = (intptr_t)getpid() * 64 + (g_wincounter++ % 64);
        if (win_slot(h) >= 0 || sock_addr(&a, h)) continue;
        unlink(a.sun_path); /* left over by a dead process that had our pid */
        int fd = socket(AF_UNIX, SOCK_DGRAM | SOCK_CLOEXEC, 0);
        if (fd < 0) break;
        if (bind(fd, (struct sockaddr *)&a, sizeof a) < 0) { close(fd); continue; }
        g_win[slot].hwnd = h;
        g_win[slot].fd = fd;
        g_win[slot].readers = g_win[slot].dead = 0;
        hwnd = h;
    }
    pthread_mutex_unlock(&g_lock);
    if (hwnd) write_win(hwnd, getpid(), className, "");
    return hwnd;
}

int WsGetMessage(intptr_t hwnd, int *msg, int *wParam, int *lParam)
{
    struct wmsg m;
    int ok = 0;
    pthread_mutex_lock(&g_lock);
    int i = win_slot(hwnd);
    if (i < 0 || g_win[i].dead) { pthread_mutex_unlock(&g_lock); return 0; }
    int fd = g_win[i].fd;
    g_win[i].readers++;
    pthread_mutex_unlock(&g_lock);
    for (;;) {
        ssize_t n = recv(fd, &m, sizeof m, 0);
        if (n < 0 && errno == EINTR) { ok = -1; break; } /* let the runtime see its signal (abort at exit) */
        pthread_mutex_lock(&g_lock);
        int dead = g_win[i].dead;
        pthread_mutex_unlock(&g_lock);
        if (dead || n < 0) break;
        if (n == sizeof m) { ok = 1; break; }
    }
    pthread_mutex_lock(&g_lock);
    if (--g_win[i].readers == 0 && g_win[i].dead) { close(fd); g_win[i].hwnd = 0; }
    pthread_mutex_unlock(&g_lock);
    if (ok) { *msg = m.msg; *wParam = m.wparam; *lParam = m.lparam; }
    return ok;
}

void WsDestroyWindow(intptr_t hwnd)
{
    struct sockaddr_un a;
    pthread_mutex_lock(&g_lock);
    int i = win_slot(hwnd);
    if (i >= 0 && !g_win[i].dead) {
        g_win[i].dead = 1;
        if (sock_addr(&a, hwnd) == 0) /* a 1-byte datagram wakes a blocked WsGetMessage */
            sendto(g_win[i].fd, "", 1, MSG_DONTWAIT, (struct sockaddr *)&a, sizeof a);
        remove_win(hwnd);
        if (g_win[i].readers == 0) { close(g_win[i].fd); g_win[i].hwnd = 0; }
    }
    pthread_mutex_unlock(&g_lock);
}

intptr_t FindWindow(const char *cls, const char *title)
{
    char dir[PATH_MAX], c[256], t[256];
    intptr_t found = 0;
    struct dirent *e;
    int pid;
    path_of(dir, "win", NULL);
    DIR *d = opendir(dir);
    if (!d) return 0;
    while (!found && (e = readdir(d))) {
        char *end;
        long h = strtol(e->d_name, &end, 10);
        if (h <= 0 || *end) continue; /* skips *.sock and temp files */
        if (!read_win(h, &pid, c, t)) continue;
        if (!pid_alive(pid)) { remove_win(h); continue; }
        if ((!cls || !strcmp(cls, c)) && (!title || !strcmp(title, t))) found = h;
    }
    closedir(d);
    return found;
}

int SetWindowText(intptr_t hwnd, const char *text)
{
    char c[256], t[256];
    int pid;
    if (!read_win(hwnd, &pid, c, t)) return 0;
    write_win(hwnd, pid, c, text);
    return 1;
}

int PostMessage(intptr_t hwnd, int msg, int wParam, int lParam)
{
    struct sockaddr_un a;
    struct wmsg m = { msg, wParam, lParam };
    ssize_t n;
    if (hwnd <= 0 || sock_addr(&a, hwnd)) return 0;
    int fd = socket(AF_UNIX, SOCK_DGRAM | SOCK_CLOEXEC, 0);
    if (fd < 0) return 0;
    do n = sendto(fd, &m, sizeof m, 0, (struct sockaddr *)&a, sizeof a);
    while (n < 0 && errno == EINTR);
    close(fd);
    return n == (ssize_t)sizeof m;
}

/* Only posts: there is no reply, the result is always 0. */
int SendMessage(intptr_t hwnd, int msg, int wParam, int lParam)
{
    PostMessage(hwnd, msg, wParam, lParam);
    return 0;
}

int SetForegroundWindow(intptr_t hwnd)
{
    char p[PATH_MAX];
    path_of(p, "", "foreground");
    FILE *f = fopen(p, "w");
    if (!f) return 0;
    fprintf(f, "%ld\n", (long)hwnd);
    fclose(f);
    return 1;
}

intptr_t GetForegroundWindow(void)
{
    char p[PATH_MAX], c[256], t[256];
    long h = 0;
    int pid;
    path_of(p, "", "foreground");
    FILE *f = fopen(p, "r");
    if (!f) return 0;
    if (fscanf(f, "%ld", &h) != 1) h = 0;
    fclose(f);
    return h > 0 && read_win(h, &pid, c, t) && pid_alive(pid) ? h : 0;
}

int ShowWindow(intptr_t hwnd, int cmd) { (void)hwnd; (void)cmd; return 1; }
int SetWindowPos(intptr_t hwnd, intptr_t after, int x, int y, int cx, int cy, int flags) { (void)hwnd; (void)after; (void)x; (void)y; (void)cx; (void)cy; (void)flags; return 1; }

/* ---------- mutexes and events ----------
 * A named object is two files in sync/: "<m|e>.<name>" holds its state and is
 * flock'ed exclusively around every change; "<...>.open" is flock'ed shared
 * by every handle open on it, so "nobody has it open" = an exclusive lock works.
 * Unnamed objects keep their state in the table only. */

enum { K_FREE, K_MUTEX, K_EVENT };
struct syncstate { int signalled, manual, pulses, owner_pid, owner_tid, count; };

#define MAXH 256
static struct { int kind, lockfd, openfd; struct syncstate st; } g_h[MAXH];

static int h_index(intptr_t h, int kind) /* with g_lock held; -1 if not a live handle */
{
    int i = (int)h - 1;
    if (h <= 0 || h > MAXH || !g_h[i].kind || (kind && g_h[i].kind != kind)) return -1;
    return i;
}

static struct syncstate *st_begin(int i)
{
    if (g_h[i].lockfd >= 0) {
        flock(g_h[i].lockfd, LOCK_EX);
        if (pread(g_h[i].lockfd, &g_h[i].st, sizeof g_h[i].st, 0) != sizeof g_h[i].st)
            memset(&g_h[i].st, 0, sizeof g_h[i].st);
    }
    return &g_h[i].st;
}

static void st_end(int i)
{
    if (g_h[i].lockfd >= 0) {
        pwrite(g_h[i].lockfd, &g_h[i].st, sizeof g_h[i].st, 0);
        flock(g_h[i].lockfd, LOCK_UN);
    }
}

/* Opens the two files of a named object into g_h[i]. Returns 0 on failure.
 * *existed = it was already open somewhere; with create == 0 only then is it opened. */
static int open_named(int i, int kind, const char *name, int create,
                      const struct syncstate *init, int *existed)
{
    char leaf[300], p[PATH_MAX + 8];
    snprintf(leaf, sizeof leaf, "%c.%s", kind == K_MUTEX ? 'm' : 'e', name);
    for (char *s = leaf; *s; s++) if (*s == '/') *s = '_';
    path_of(p, "sync", leaf);
    int lfd = open(p, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    strcat(p, ".open");
    int ofd = open(p, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    if (lfd >= 0 && ofd >= 0) {
        flock(lfd, LOCK_EX); /* serialises the test below across processes */
        *existed = flock(ofd, LOCK_EX | LOCK_NB) != 0;
        if (*existed || create) {
            flock(ofd, LOCK_SH);
            if (!*existed) pwrite(lfd, init, sizeof *init, 0); /* new or reopened after all closed */
            flock(lfd, LOCK_UN);
            g_h[i].lockfd = lfd;
            g_h[i].openfd = ofd;
            return 1;
        }
    }
    if (lfd >= 0) close(lfd); /* closing drops the locks too */
    if (ofd >= 0) close(ofd);
    return 0;
}

/* Returns a handle (index + 1) or 0. */
static intptr_t sync_open(int kind, const char *name, int create,
                          const struct syncstate *init, int *existed)
{
    int i;
    *existed = 0;
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < MAXH && g_h[i].kind; i++) ;
    if (i < MAXH) {
        g_h[i].lockfd = g_h[i].openfd = -1;
        if (name ? open_named(i, kind, name, create, init, existed) : create) {
            if (!name) g_h[i].st = *init;
            g_h[i].kind = kind;
            pthread_mutex_unlock(&g_lock);
            return i + 1;
        }
    }
    pthread_mutex_unlock(&g_lock);
    return 0;
}

intptr_t CreateMutex(intptr_t attr, int initialOwner, const char *name)
{
    struct syncstate init = { 0 };
    int existed;
    (void)attr;
    if (initialOwner) { init.owner_pid = getpid(); init.owner_tid = gettid(); init.count = 1; }
    intptr_t h = sync_open(K_MUTEX, name, 1, &init, &existed);
    errno = existed ? ERROR_ALREADY_EXISTS : 0; /* read by Marshal.GetLastWin32Error */
    return h;
}

int ReleaseMutex(intptr_t h)
{
    int ok = 0;
    pthread_mutex_lock(&g_lock);
    int i = h_index(h, K_MUTEX);
    if (i >= 0) {
        struct syncstate *s = st_begin(i);
        if (s->count > 0 && s->owner_pid == getpid() && s->owner_tid == gettid()) {
            if (--s->count == 0) s->owner_pid = s->owner_tid = 0;
            ok = 1;
        }
        st_end(i);
    }
    pthread_mutex_unlock(&g_lock);
    return ok;
}

intptr_t CreateEvent(intptr_t attr, int manualReset, int initialState, const char *name)
{
    struct syncstate init = { 0 };
    int existed;
    (void)attr;
    init.manual = manualReset != 0;
    init.signalled = initialState != 0;
    intptr_t h = sync_open(K_EVENT, name, 1, &init, &existed);
    errno = existed ? ERROR_ALREADY_EXISTS : 0;
    return h;
}

intptr_t OpenEvent(int access, int inherit, const char *name)
{
    int existed;
    (void)access; (void)inherit;
    intptr_t h = sync_open(K_EVENT, name, 0, NULL, &existed);
    errno = h ? 0 : 2; /* ERROR_FILE_NOT_FOUND */
    return h;
}

/* func: 1 = pulse, 2 = reset, 3 = set (EVENT_PULSE/RESET/SET) */
int EventModify(intptr_t h, int func)
{
    pthread_mutex_lock(&g_lock);
    int i = h_index(h, K_EVENT);
    if (i >= 0) {
        struct syncstate *s = st_begin(i);
        if (func == 1) { s->pulses++; s->signalled = 0; } /* wakes whoever is waiting now */
        else s->signalled = func == 3;
        st_end(i);
    }
    pthread_mutex_unlock(&g_lock);
    return i >= 0;
}

int SetEvent(intptr_t h) { return EventModify(h, 3); }
int ResetEvent(intptr_t h) { return EventModify(h, 2); }

unsigned WaitForSingleObject(intptr_t h, unsigned ms)
{
    struct timespec t0, now;
    int pulses = -1, pid = getpid(), tid = gettid();
    clock_gettime(CLOCK_MONOTONIC, &t0);
    for (;;) {
        int got = 0;
        pthread_mutex_lock(&g_lock);
        int i = h_index(h, 0);
        if (i < 0) { pthread_mutex_unlock(&g_lock); return WAIT_FAILED; }
        struct syncstate *s = st_begin(i);
        if (g_h[i].kind == K_EVENT) {
            if (pulses < 0) pulses = s->pulses;
            if (s->signalled || s->pulses != pulses) {
                got = 1;
                if (!s->manual) s->signalled = 0;
            }
        } else {
            int mine = s->count > 0 && s->owner_pid == pid && s->owner_tid == tid;
            if (s->count == 0 || mine || !pid_alive(s->owner_pid)) { /* free, recursive or abandoned */
                if (!mine) s->count = 0;
                s->owner_pid = pid; s->owner_tid = tid; s->count++;
                got = 1;
            }
        }
        st_end(i);
        pthread_mutex_unlock(&g_lock);
        if (got) return 0;
        clock_gettime(CLOCK_MONOTONIC, &now);
        long elapsed = (now.tv_sec - t0.tv_sec) * 1000 + (now.tv_nsec - t0.tv_nsec) / 1000000;
        if (ms != INFINITE && elapsed >= (long)ms) return WAIT_TIMEOUT;
        usleep(20000);
    }
}

int CloseHandle(intptr_t h)
{
    pthread_mutex_lock(&g_lock);
    int i = h_index(h, 0);
    if (i >= 0) {
        if (g_h[i].lockfd >= 0) close(g_h[i].lockfd);
        if (g_h[i].openfd >= 0) close(g_h[i].openfd);
        g_h[i].kind = K_FREE;
    }
    pthread_mutex_unlock(&g_lock);
    return i >= 0;
}

/* ---------- power, keyboard, input panel: nothing to do on Linux ---------- */

int PowerPolicyNotify(int msg, int flags) { (void)msg; (void)flags; return 1; }
/* The idle timer: .coredll/idle is touched at each reset (its time = the last activity). */
void SystemIdleTimerReset(void)
{
    char p[PATH_MAX];
    path_of(p, "", "idle");
    int fd = open(p, O_WRONLY | O_CREAT | O_CLOEXEC, 0666);
    if (fd >= 0) { futimens(fd, NULL); close(fd); }
}
void keybd_event(unsigned char vk, unsigned char scan, int flags, int extra)
{
    (void)vk; (void)scan; (void)flags; (void)extra;
}
int SipShowIM(int flags) { (void)flags; return 1; }

/* ---------- memory below 2 GiB: the app passes pointers through a 32-bit lParam ---------- */

intptr_t LocalAlloc(int flags, int size)
{
    size_t n = (size_t)(size < 0 ? 0 : size) + 16;
    (void)flags; /* fresh anonymous pages are always zeroed (LMEM_ZEROINIT) */
    char *p = mmap(NULL, n, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
    if (p == MAP_FAILED) return 0;
    *(size_t *)p = n;
    return (intptr_t)(p + 16);
}

intptr_t LocalFree(intptr_t mem)
{
    if (mem) {
        char *p = (char *)mem - 16;
        munmap(p, *(size_t *)p);
    }
    return 0;
}

/* ---------- CeRunAppAtTime: a detached child sleeps, then runs "mono <app> AppRunAtTime" ----------
 * runat/<app name> holds "<pid> <sid>" of the pending child. */

/* "<pid> <sid>\n" into buf without stdio (used after fork). Returns the length. */
static int pid_line(char *buf, long pid, long sid)
{
    char tmp[48];
    int n = 0, k = 0;
    long v[2] = { pid, sid };
    for (int j = 0; j < 2; j++) {
        do tmp[k++] = (char)('0' + v[j] % 10); while ((v[j] /= 10) > 0);
        while (k) buf[n++] = tmp[--k];
        buf[n++] = j ? '\n' : ' ';
    }
    return n;
}

/* argv[1] of this mono process (its main assembly), made absolute; 0 if none. */
static int main_assembly(char *out)
{
    char buf[8192];
    int fd = open("/proc/self/cmdline", O_RDONLY), n;
    if (fd < 0) return 0;
    n = (int)read(fd, buf, sizeof buf - 1);
    close(fd);
    if (n <= 0) return 0;
    buf[n] = 0;
    for (char *a = buf + strlen(buf) + 1; a < buf + n; a += strlen(a) + 1)
        if (a[0] != '-') return realpath(a, out) != NULL; /* skip mono's own --options */
    return 0;
}

int CeRunAppAtTime(const char *app, const unsigned short *st)
{
    char pidfile[PATH_MAX], prog[PATH_MAX];
    const char *base = app;
    int pid = 0, sid = 0;
    if (!app || !*app) return 0;
    for (const char *s = app; *s; s++) if (*s == '/' || *s == '\\') base = s + 1;
    path_of(pidfile, "runat", base);

    FILE *f = fopen(pidfile, "r"); /* cancel what was scheduled before */
    if (f) {
        if (fscanf(f, "%d %d", &pid, &sid) == 2 && pid > 0 && pid != getpid() && getsid(pid) == sid)
            kill(pid, SIGKILL);
        fclose(f);
    }
    unlink(pidfile);
    if (!st) return 1;

    struct tm tm = { 0 };
    tm.tm_year = st[0] - 1900; tm.tm_mon = st[1] - 1; tm.tm_mday = st[3];
    tm.tm_hour = st[4]; tm.tm_min = st[5]; tm.tm_sec = st[6]; tm.tm_isdst = -1;
    struct timespec when = { mktime(&tm), 0 };
    if (!realpath(app, prog) && !main_assembly(prog)) return 0;
    char *argv[] = { "mono", prog, "AppRunAtTime", NULL };
    long maxfd = sysconf(_SC_OPEN_MAX);

    /* Only async-signal-safe calls after fork: the parent is a multi-threaded mono. */
    pid_t c = fork();
    if (c < 0) return 0;
    if (c == 0) {
        setsid();
        pid_t g = fork();
        if (g == 0) {
            char line[64], old[64];
            if (syscall(SYS_close_range, 3, ~0U, 0) != 0)
                for (long fd = 3; fd < maxfd; fd++) close(fd);
            int nul = open("/dev/null", O_RDWR); /* hold no pipe of the caller's */
            if (nul >= 0) { dup2(nul, 0); dup2(nul, 1); dup2(nul, 2); if (nul > 2) close(nul); }
            while (clock_nanosleep(CLOCK_REALTIME, TIMER_ABSTIME, &when, NULL) == EINTR) ;
            /* forget our pid file so the app may schedule its next run without killing itself */
            int len = pid_line(line, getpid(), getsid(0)), fd = open(pidfile, O_RDONLY);
            if (fd >= 0) {
                if (read(fd, old, sizeof old) == len && !memcmp(old, line, len)) unlink(pidfile);
                close(fd);
            }
            execvp("mono", argv);
            _exit(127);
        }
        if (g > 0) {
            char line[64];
            int len = pid_line(line, g, getpid()), fd = open(pidfile, O_WRONLY | O_CREAT | O_TRUNC, 0666);
            if (fd >= 0) { write(fd, line, len); close(fd); }
        }
        _exit(0);
    }
    waitpid(c, NULL, 0);
    return 1;
}

/* ---------- thread messages: a queue per thread id, within this process ----------
 * The id of a thread is what the app's Win32.GetCurrentThread gave it (WsSetThreadId), else its tid. */

#define WM_QUIT 0x0012
#define MAXQ 16
#define QLEN 64
struct tmsg { intptr_t hwnd; int message, wParam, lParam, time, x, y; };
static struct { int tid, head, count; struct tmsg q[QLEN]; } g_tq[MAXQ];
static pthread_cond_t g_tcond = PTHREAD_COND_INITIALIZER;
static __thread int t_id;

void WsSetThreadId(int id) { t_id = id; }
int GetCurrentThreadId(void) { return t_id ? t_id : (int)gettid(); }

static int tq_slot(int tid) /* with g_lock held; makes the queue if need be */
{
    int empty = -1;
    for (int i = 0; i < MAXQ; i++) {
        if (g_tq[i].tid == tid) return i;
        if (!g_tq[i].tid && empty < 0) empty = i;
    }
    if (empty >= 0) { g_tq[empty].tid = tid; g_tq[empty].head = g_tq[empty].count = 0; }
    return empty;
}

int PostThreadMessage(int tid, int msg, int wParam, int lParam)
{
    int ok = 0;
    pthread_mutex_lock(&g_lock);
    int i = tq_slot(tid);
    if (i >= 0 && g_tq[i].count < QLEN) {
        struct tmsg *m = &g_tq[i].q[(g_tq[i].head + g_tq[i].count++) % QLEN];
        memset(m, 0, sizeof *m);
        m->message = msg; m->wParam = wParam; m->lParam = lParam; m->time = (int)time(NULL);
        pthread_cond_broadcast(&g_tcond);
        ok = 1;
    }
    pthread_mutex_unlock(&g_lock);
    return ok;
}

/* Waits for the next message of the calling thread; 0 when it is WM_QUIT. */
int GetMessage(struct tmsg *out, intptr_t hwnd, int min, int max)
{
    (void)hwnd; (void)min; (void)max;
    pthread_mutex_lock(&g_lock);
    int i = tq_slot(GetCurrentThreadId());
    while (i >= 0 && g_tq[i].count == 0) pthread_cond_wait(&g_tcond, &g_lock);
    if (i >= 0) {
        *out = g_tq[i].q[g_tq[i].head];
        g_tq[i].head = (g_tq[i].head + 1) % QLEN;
        g_tq[i].count--;
    }
    pthread_mutex_unlock(&g_lock);
    return i >= 0 && out->message != WM_QUIT;
}

/* Takes the calling thread's next message if there is one (PM_REMOVE); 0 when there is none. */
int PeekMessage(struct tmsg *out, intptr_t hwnd, int min, int max, int remove)
{
    (void)hwnd; (void)min; (void)max;
    pthread_mutex_lock(&g_lock);
    int i = tq_slot(GetCurrentThreadId()), got = i >= 0 && g_tq[i].count > 0;
    if (got) {
        *out = g_tq[i].q[g_tq[i].head];
        if (remove) { g_tq[i].head = (g_tq[i].head + 1) % QLEN; g_tq[i].count--; }
    }
    pthread_mutex_unlock(&g_lock);
    return got;
}

/* The threads have no windows: nothing to translate or dispatch to. */
int TranslateMessage(struct tmsg *m) { (void)m; return 0; }
intptr_t DispatchMessage(struct tmsg *m) { (void)m; return 0; }

/* ---------- special folders of the device ---------- */

int SHGetSpecialFolderPath(intptr_t hwnd, char *buf, int csidl, int create)
{
    const char *dev = getenv("JALVINOR_DEVICE"), *name;
    (void)hwnd;
    if (!dev || !*dev) dev = "/tmp/jalvinor-device";
    switch (csidl) {
    case 0x24: name = "Windows"; break;       /* CSIDL_WINDOWS */
    case 0x26: name = "Program Files"; break; /* CSIDL_PROGRAM_FILES */
    default: return 0;
    }
    snprintf(buf, 260, "%s/%s", dev, name); /* MAX_PATH */
    if (create) mkdir_p(buf);
    return 1;
}

/* ---------- SHChangeNotifyRegister: files created, renamed or deleted under the device ----------
 * An inotify thread per registered window watches the device folder (without its hidden
 * folders) and posts WM_FILECHANGEINFO with a FILECHANGENOTIFY from LocalAlloc,
 * freed by SHChangeNotifyFree. Paths are UTF-16, "/" separated. */

#define WM_FILECHANGEINFO 0x8101
#define SHCNE_RENAMEITEM 0x1
#define SHCNE_CREATE 0x2
#define SHCNE_DELETE 0x4
#define MAXWD 1024
#define MAXPENDING 32

struct filechangenotify {
    uint32_t dwRefCount, cbSize;
    int32_t wEventId;
    uint32_t uFlags, dwItem1, dwItem2, dwAttributes, ftLow, ftHigh, nFileSize;
};

struct shcn {
    intptr_t hwnd;
    int fd, mask, nwd;
    volatile int stop;
    pthread_t th;
    int wd[MAXWD];
    char *dir[MAXWD];
    char pending[MAXPENDING][PATH_MAX]; /* created, not yet closed after writing */
};
static struct shcn *g_shcn[MAXWIN];

/* UTF-8 to UTF-16 (with surrogates) into out; returns the units written, with the 0. */
static int utf16(uint16_t *out, const char *s)
{
    const unsigned char *u = (const unsigned char *)s;
    int n = 0;
    while (*u) {
        unsigned c = *u++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- && (*u & 0xC0) == 0x80) c = (c << 6) | (*u++ & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; out[n++] = 0xD800 | (c >> 10); c = 0xDC00 | (c & 0x3FF); }
        out[n++] = (uint16_t)c;
    }
    out[n++] = 0;
    return n;
}

static void shcn_post(struct shcn *w, int event, const char *p1, const char *p2)
{
    struct stat st;
    if (!(w->mask & event)) return;
    size_t need = sizeof(struct filechangenotify) + 2 * (strlen(p1) + strlen(p2) + 2) * sizeof(uint16_t);
    struct filechangenotify *f = (void *)LocalAlloc(0, (int)need);
    if (!f) return;
    uint16_t *s1 = (uint16_t *)(f + 1), *s2 = s1 + utf16(s1, p1);
    utf16(s2, p2);
    f->dwRefCount = 1;
    f->cbSize = sizeof *f - sizeof f->dwRefCount;
    f->wEventId = event;
    f->uFlags = 1; /* SHCNF_PATH */
    f->dwItem1 = (uint32_t)(uintptr_t)s1;
    f->dwItem2 = *p2 ? (uint32_t)(uintptr_t)s2 : 0;
    if (stat(*p2 ? p2 : p1, &st) == 0) {
        uint64_t ft = ((uint64_t)st.st_mtime + 11644473600ULL) * 10000000ULL; /* FILETIME */
        f->ftLow = (uint32_t)ft; f->ftHigh = (uint32_t)(ft >> 32);
        f->nFileSize = (uint32_t)st.st_size;
    }
    if (!PostMessage(w->hwnd, WM_FILECHANGEINFO, 0, (int)(intptr_t)f)) LocalFree((intptr_t)f);
}

static void shcn_add_tree(struct shcn *w, const char *dir)
{
    struct dirent *e;
    if (w->nwd >= MAXWD) return;
    int wd = inotify_add_watch(w->fd, dir, IN_CREATE | IN_CLOSE_WRITE | IN_DELETE | IN_MOVED_FROM | IN_MOVED_TO | IN_ONLYDIR);
    if (wd < 0) return;
    w->wd[w->nwd] = wd;
    w->dir[w->nwd++] = strdup(dir);
    DIR *d = opendir(dir);
    if (!d) return;
    while ((e = readdir(d))) {
        char sub[PATH_MAX];
        if (e->d_name[0] == '.' || e->d_type != DT_DIR) continue; /* hidden: .coredll and the like */
        snprintf(sub, sizeof sub, "%s/%s", dir, e->d_name);
        shcn_add_tree(w, sub);
    }
    closedir(d);
}

static int shcn_pending(struct shcn *w, const char *path, int add) /* add, or take: 1 if it was there */
{
    int empty = -1;
    for (int i = 0; i < MAXPENDING; i++) {
        if (!strcmp(w->pending[i], path)) { if (!add) w->pending[i][0] = 0; return 1; }
        if (!w->pending[i][0] && empty < 0) empty = i;
    }
    if (add && empty >= 0) strcpy(w->pending[empty], path);
    return 0;
}

static void *shcn_thread(void *arg)
{
    struct shcn *w = arg;
    char buf[16384] __attribute__((aligned(8)));
    while (!w->stop) {
        struct pollfd pfd = { w->fd, POLLIN, 0 };
        if (poll(&pfd, 1, 300) <= 0) continue;
        ssize_t n = read(w->fd, buf, sizeof buf);
        char from[PATH_MAX] = "";
        uint32_t cookie = 0;
        for (char *q = buf; n > 0 && q < buf + n; ) {
            struct inotify_event *e = (struct inotify_event *)q;
            char path[PATH_MAX];
            const char *dir = NULL;
            q += sizeof *e + e->len;
            for (int i = 0; i < w->nwd; i++) if (w->wd[i] == e->wd) dir = w->dir[i];
            if (!dir || !e->len || e->name[0] == '.') continue;
            snprintf(path, sizeof path, "%s/%s", dir, e->name);
            if (e->mask & IN_ISDIR) {
                if (e->mask & (IN_CREATE | IN_MOVED_TO)) shcn_add_tree(w, path);
                continue;
            }
            if ((e->mask & IN_MOVED_TO) && from[0] && e->cookie == cookie) {
                shcn_post(w, SHCNE_RENAMEITEM, from, path);
                from[0] = 0;
                continue;
            }
            if (from[0]) { shcn_post(w, SHCNE_DELETE, from, ""); from[0] = 0; } /* moved out */
            if (e->mask & IN_MOVED_FROM) { strcpy(from, path); cookie = e->cookie; }
            else if (e->mask & IN_CREATE) shcn_pending(w, path, 1);
            else if (e->mask & IN_CLOSE_WRITE) { if (shcn_pending(w, path, 0)) shcn_post(w, SHCNE_CREATE, path, ""); }
            else if (e->mask & IN_MOVED_TO) shcn_post(w, SHCNE_CREATE, path, "");
            else if (e->mask & IN_DELETE) shcn_post(w, SHCNE_DELETE, path, "");
        }
        if (from[0]) shcn_post(w, SHCNE_DELETE, from, "");
    }
    close(w->fd);
    for (int i = 0; i < w->nwd; i++) free(w->dir[i]);
    free(w);
    return NULL;
}

/* entry: SHCHANGENOTIFYENTRY { DWORD dwEventMask; LPTSTR pszWatchDir; BOOL fRecursive; } */
struct shchangenotifyentry { int mask; const uint16_t *dir; int recursive; };

int SHChangeNotifyRegister(intptr_t hwnd, const struct shchangenotifyentry *entry)
{
    const char *dev = getenv("JALVINOR_DEVICE");
    if (!dev || !*dev) dev = "/tmp/jalvinor-device";
    struct shcn *w = calloc(1, sizeof *w);
    if (!w) return 0;
    w->hwnd = hwnd;
    w->mask = entry->mask;
    w->fd = inotify_init1(IN_CLOEXEC);
    pthread_mutex_lock(&g_lock);
    int i;
    for (i = 0; i < MAXWIN && g_shcn[i]; i++) ;
    if (i < MAXWIN && w->fd >= 0) g_shcn[i] = w;
    pthread_mutex_unlock(&g_lock);
    if (i == MAXWIN || w->fd < 0) { if (w->fd >= 0) close(w->fd); free(w); return 0; }
    shcn_add_tree(w, dev); /* the whole device: pszWatchDir NULL */
    pthread_create(&w->th, NULL, shcn_thread, w);
    pthread_detach(w->th);
    return 1;
}

int SHChangeNotifyDeregister(intptr_t hwnd)
{
    int found = 0;
    pthread_mutex_lock(&g_lock);
    for (int i = 0; i < MAXWIN; i++)
        if (g_shcn[i] && g_shcn[i]->hwnd == hwnd) { g_shcn[i]->stop = 1; g_shcn[i] = NULL; found = 1; }
    pthread_mutex_unlock(&g_lock);
    return found; /* the thread frees itself */
}

int SHChangeNotifyFree(intptr_t notify)
{
    LocalFree(notify);
    return 1;
}
