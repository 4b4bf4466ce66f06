/* Stand-in for the product's native wscore.dll (WsCore.dll), so that JalviNor runs on Linux under Mono.
 * Strings arrive as UTF-8; strings handed back are BSTRs (UTF-16 with their length before them). */
#define _GNU_SOURCE
#include <dirent.h>
#include <iconv.h>
#include <limits.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/inotify.h>
#include <sys/stat.h>
#include <unistd.h>

/* ==================== Licence manager (LM) ====================
 * A licence manager that holds no licence and sells none.
 * StartLM starts it, LMGetLicenseState answers that the purchase failed and no licence
 * is held, LMKillLicense drops the licence (there is none), DeInitializeLCS stops it.
 * No key, setting or date changes its answer. */

/* OpenbitPayment.PaymentResponse and OpenbitPayment.LicenseType */
#define LM_UNLOADED 3
#define LM_PAYMENT_FAILED 12
#define LM_LICENSE_NONE (-1)

typedef struct { int day, month, year, hour, minute; } TLMTime;

static int lm_started;

void StartLM(void) { lm_started = 1; }

void LMKillLicense(void) { }

void DeInitializeLCS(void) { lm_started = 0; }

int LMGetLicenseState(int *type, int *periodic_days, int *periodic_days_left,
                      int *trial_minutes, int *trial_minutes_left, TLMTime *expiration)
{
    *type = LM_LICENSE_NONE;
    *periodic_days = *periodic_days_left = *trial_minutes = *trial_minutes_left = 0;
    expiration->day = expiration->month = expiration->year = expiration->hour = expiration->minute = 0;
    return lm_started ? LM_PAYMENT_FAILED : LM_UNLOADED;
}

/* ==================== POOM and SMS: the phone's contacts, appointments and SMS ====================
 * They live in plain files of the device folder ($JALVINOR_DEVICE, else /tmp/jalvinor-device),
 * one folder per kind: contacts/<id>.txt, appointments/<id>.txt, sms/<id>.txt. A file holds
 * "Key: value" lines, an empty line, then its body (a contact's notes, an appointment's
 * description, an SMS's text). Keys: the Contact property names (FirstName, Email1Address,
 * Birthday: yyyy-mm-dd ...); Subject, Location, Start, End (yyyy-mm-dd hh:mm:ss) of an appointment;
 * Folder (Inbox, Sent, Drafts, Outbox, Trash), From, To, Time of an SMS.
 * Changes to these folders are noticed with inotify: POOM notices are posted to the window
 * given to SetPOOMNotifyWindow, SMS notices to the thread that called SmsChangeNotifyRegister
 * (both through libcoredll.so). An SMS's entry id is its file name without ".txt". */

extern int PostMessage(intptr_t hwnd, int msg, int wParam, int lParam);
extern int PostThreadMessage(int tid, int msg, int wParam, int lParam);
extern int GetCurrentThreadId(void);
extern intptr_t LocalAlloc(int flags, int size);
extern intptr_t LocalFree(intptr_t mem);

#define PIM_ITEM_DELETED_LOCAL 0x8101
#define PIM_ITEM_CHANGED_LOCAL 0x8102
#define OL_FOLDER_CALENDAR 9
#define OL_FOLDER_CONTACTS 10
#define SMS_CHANGED 0x8102
#define SMS_DELETED 0x8103
#define FNEV_OBJECT_CREATED 0x04
#define FNEV_OBJECT_DELETED 0x08
#define FNEV_OBJECT_MOVED 0x20

/* buf (PATH_MAX) = <device>/<kind>[/<name>.txt]; the folder is created. */
static void data_path(char *buf, const char *kind, const char *name)
{
    const char *dev = getenv("JALVINOR_DEVICE");
    if (!dev || !*dev) dev = "/tmp/jalvinor-device";
    snprintf(buf, PATH_MAX, "%s/%s", dev, kind);
    mkdir(dev, 0777);
    mkdir(buf, 0777);
    if (name) snprintf(buf + strlen(buf), PATH_MAX - strlen(buf), "/%s.txt", name);
}

/* ---------- items: one file each ---------- */

#define MAXPROP 48
struct item { int id, n; char *buf; const char *key[MAXPROP], *val[MAXPROP], *body; };

/* A missing file gives an item without properties. */
static struct item *item_load(const char *kind, const char *name, int id)
{
    char p[PATH_MAX];
    struct item *it = calloc(1, sizeof *it);
    it->id = id;
    it->body = "";
    data_path(p, kind, name);
    FILE *f = fopen(p, "r");
    if (!f) return it;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    rewind(f);
    it->buf = malloc(len + 1);
    it->buf[fread(it->buf, 1, len, f)] = 0;
    fclose(f);
    for (char *line = it->buf, *end; line && *line; line = end ? end + 1 : NULL) {
        end = strchr(line, '\n');
        if (end) *end = 0;
        line[strcspn(line, "\r")] = 0;
        if (!*line) { /* the body follows the empty line */
            char *b = end ? end + 1 : line;
            size_t n = strlen(b);
            while (n && (b[n - 1] == '\n' || b[n - 1] == '\r')) b[--n] = 0;
            it->body = b;
            break;
        }
        char *colon = strchr(line, ':');
        if (!colon || it->n == MAXPROP) continue;
        *colon = 0;
        it->key[it->n] = line;
        it->val[it->n++] = colon + (colon[1] == ' ' ? 2 : 1);
    }
    return it;
}

static const char *item_get(struct item *it, const char *key)
{
    if (!it) return "";
    if (!strcasecmp(key, "Body")) return it->body;
    for (int i = 0; i < it->n; i++)
        if (!strcasecmp(it->key[i], key)) return it->val[i];
    return "";
}

void CloseItem(struct item *it)
{
    if (!it) return;
    free(it->buf);
    free(it);
}

/* *out = a new BSTR of s */
static void put_bstr(void **out, const char *s)
{
    size_t in = strlen(s), left = in * 2;
    uint32_t *p = calloc(1, 4 + left + 2);
    char *src = (char *)s, *dst = (char *)(p + 1);
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    if (cd != (iconv_t)-1) { iconv(cd, &src, &in, &dst, &left); iconv_close(cd); }
    p[0] = (uint32_t)(dst - (char *)(p + 1));
    if (out) *out = p + 1;
}

void GetItemProperty(struct item *it, const char *name, void **out) { put_bstr(out, item_get(it, name)); }

/* ---------- POOM ---------- */

static int g_app = 1;
void *InitPOOM(void) { return &g_app; }

struct item *GetContact(void *app, int id)
{
    char name[16];
    (void)app;
    snprintf(name, sizeof name, "%d", id);
    return item_load("contacts", name, id);
}

void CloseContact(struct item *it) { CloseItem(it); }
int Get_Contact_ID(struct item *it) { return it ? it->id : 0; }

#define CONTACT_GET(fn, key) \
    void Get_Contact_##fn(struct item *it, void **out) { put_bstr(out, item_get(it, key)); }
CONTACT_GET(FirstName, "FirstName")
CONTACT_GET(MiddleName, "MiddleName")
CONTACT_GET(LastName, "LastName")
CONTACT_GET(Suffix, "Suffix")
CONTACT_GET(JobTitle, "JobTitle")
CONTACT_GET(Body, "Body")
CONTACT_GET(WebPage, "WebPage")
CONTACT_GET(Email1, "Email1Address")
CONTACT_GET(Email2, "Email2Address")
CONTACT_GET(Email3, "Email3Address")
CONTACT_GET(CompanyName, "CompanyName")
CONTACT_GET(Department, "Department")
CONTACT_GET(BusinessAddressStreet, "BusinessAddressStreet")
CONTACT_GET(BusinessAddressCity, "BusinessAddressCity")
CONTACT_GET(BusinessAddressState, "BusinessAddressState")
CONTACT_GET(BusinessAddressPostalCode, "BusinessAddressPostalCode")
CONTACT_GET(BusinessAddressCountry, "BusinessAddressCountry")
CONTACT_GET(HomeAddressStreet, "HomeAddressStreet")
CONTACT_GET(HomeAddressCity, "HomeAddressCity")
CONTACT_GET(HomeAddressState, "HomeAddressState")
CONTACT_GET(HomeAddressPostalCode, "HomeAddressPostalCode")
CONTACT_GET(HomeAddressCountry, "HomeAddressCountry")
CONTACT_GET(Business2TelephoneNumber, "Business2TelephoneNumber")
CONTACT_GET(BusinessFaxNumber, "BusinessFaxNumber")
CONTACT_GET(BusinessTelephoneNumber, "BusinessTelephoneNumber")
CONTACT_GET(CarTelephoneNumber, "CarTelephoneNumber")
CONTACT_GET(Home2TelephoneNumber, "Home2TelephoneNumber")
CONTACT_GET(HomeFaxNumber, "HomeFaxNumber")
CONTACT_GET(HomeTelephoneNumber, "HomeTelephoneNumber")
CONTACT_GET(MobileTelephoneNumber, "MobileTelephoneNumber")
CONTACT_GET(PagerNumber, "PagerNumber")

/* st: SYSTEMTIME; no birthday is POOM's "no date", 1 Jan 4501 */
void Get_Contact_Birthday(struct item *it, unsigned short *st)
{
    int y = 4501, m = 1, d = 1;
    if (sscanf(item_get(it, "Birthday"), "%d-%d-%d", &y, &m, &d) != 3) { y = 4501; m = d = 1; }
    memset(st, 0, 8 * sizeof *st);
    st[0] = (unsigned short)y; st[1] = (unsigned short)m; st[3] = (unsigned short)d;
}

/* ---------- new contacts (a restore): each setter keeps the value, SaveContact writes the file ---------- */

struct item *CreateContact(void *app)
{
    char p[PATH_MAX];
    int id = 0;
    (void)app;
    data_path(p, "contacts", NULL);
    DIR *d = opendir(p);
    for (struct dirent *e; d && (e = readdir(d));)
        if (atoi(e->d_name) > id) id = atoi(e->d_name);
    if (d) closedir(d);
    struct item *it = calloc(1, sizeof *it);
    it->id = id + 1;
    it->body = "";
    return it;
}

/* Values set are kept until the item is closed (they are few and the item short-lived). */
static void item_set(struct item *it, const char *key, char *val)
{
    if (!strcasecmp(key, "Body")) { it->body = val; return; }
    for (int i = 0; i < it->n; i++)
        if (!strcasecmp(it->key[i], key)) { it->val[i] = val; return; }
    if (it->n < MAXPROP) { it->key[it->n] = key; it->val[it->n++] = val; }
}

/* a BSTR (UTF-16, its byte count before it) as new UTF-8 */
static char *from_bstr(const uint16_t *b)
{
    size_t in = b ? ((const uint32_t *)b)[-1] : 0, left = in * 2 + 1;
    char *out = calloc(1, left), *src = (char *)b, *dst = out;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    if (cd != (iconv_t)-1) { iconv(cd, &src, &in, &dst, &left); iconv_close(cd); }
    return out;
}

void SaveContact(struct item *it)
{
    char p[PATH_MAX], name[16];
    snprintf(name, sizeof name, "%d", it->id);
    data_path(p, "contacts", name);
    FILE *f = fopen(p, "w");
    if (!f) return;
    for (int i = 0; i < it->n; i++)
        if (*it->val[i]) fprintf(f, "%s: %s\n", it->key[i], it->val[i]);
    fprintf(f, "\n%s", it->body);
    fclose(f);
}

#define CONTACT_SET(fn, key) \
    void Set_Contact_##fn(struct item *it, const uint16_t *b) { item_set(it, key, from_bstr(b)); }
CONTACT_SET(FirstName, "FirstName")
CONTACT_SET(MiddleName, "MiddleName")
CONTACT_SET(LastName, "LastName")
CONTACT_SET(Suffix, "Suffix")
CONTACT_SET(JobTitle, "JobTitle")
CONTACT_SET(Body, "Body")
CONTACT_SET(WebPage, "WebPage")
CONTACT_SET(Email1, "Email1Address")
CONTACT_SET(Email2, "Email2Address")
CONTACT_SET(Email3, "Email3Address")
CONTACT_SET(CompanyName, "CompanyName")
CONTACT_SET(Department, "Department")
CONTACT_SET(BusinessAddressStreet, "BusinessAddressStreet")
CONTACT_SET(BusinessAddressCity, "BusinessAddressCity")
CONTACT_SET(BusinessAddressState, "BusinessAddressState")
CONTACT_SET(BusinessAddressPostalCode, "BusinessAddressPostalCode")
CONTACT_SET(BusinessAddressCountry, "BusinessAddressCountry")
CONTACT_SET(HomeAddressStreet, "HomeAddressStreet")
CONTACT_SET(HomeAddressCity, "HomeAddressCity")
CONTACT_SET(HomeAddressState, "HomeAddressState")
CONTACT_SET(HomeAddressPostalCode, "HomeAddressPostalCode")
CONTACT_SET(HomeAddressCountry, "HomeAddressCountry")
CONTACT_SET(Business2TelephoneNumber, "Business2TelephoneNumber")
CONTACT_SET(BusinessFaxNumber, "BusinessFaxNumber")
CONTACT_SET(BusinessTelephoneNumber, "BusinessTelephoneNumber")
CONTACT_SET(CarTelephoneNumber, "CarTelephoneNumber")
CONTACT_SET(Home2TelephoneNumber, "Home2TelephoneNumber")
CONTACT_SET(HomeFaxNumber, "HomeFaxNumber")
CONTACT_SET(HomeTelephoneNumber, "HomeTelephoneNumber")
CONTACT_SET(MobileTelephoneNumber, "MobileTelephoneNumber")
CONTACT_SET(PagerNumber, "PagerNumber")

void Set_Contact_Birthday(struct item *it, const unsigned short *st)
{
    char *v = calloc(1, 16);
    if (st[0] != 4501) snprintf(v, 16, "%04d-%02d-%02d", st[0], st[1], st[3]);
    item_set(it, "Birthday", v);
}

struct item *GetAppointment(void *app, int id)
{
    char name[16];
    (void)app;
    snprintf(name, sizeof name, "%d", id);
    return item_load("appointments", name, id);
}

/* ---------- change notices ---------- */

struct watch { int fd, folder, tid, mask; intptr_t hwnd; volatile int stop; };
static struct watch *g_watch[3]; /* contacts, appointments, sms */
static pthread_mutex_t g_wlock = PTHREAD_MUTEX_INITIALIZER;

static void notice(struct watch *w, const char *stem, int deleted)
{
    if (w->hwnd) { /* POOM: wParam = item id, lParam = its folder */
        PostMessage(w->hwnd, deleted ? PIM_ITEM_DELETED_LOCAL : PIM_ITEM_CHANGED_LOCAL, atoi(stem), w->folder);
        return;
    }
    if (!(w->mask & (deleted ? FNEV_OBJECT_DELETED : FNEV_OBJECT_CREATED | FNEV_OBJECT_MOVED))) return;
    int cb = (int)strlen(stem); /* SMS: wParam = entry id size, lParam = the entry id */
    intptr_t id = LocalAlloc(0, cb);
    if (!id) return;
    memcpy((void *)id, stem, cb);
    if (!PostThreadMessage(w->tid, deleted ? SMS_DELETED : SMS_CHANGED, cb, (int)id)) LocalFree(id);
}

static void *watch_thread(void *arg)
{
    struct watch *w = arg;
    char buf[8192] __attribute__((aligned(8)));
    while (!w->stop) {
        struct pollfd pfd = { w->fd, POLLIN, 0 };
        if (poll(&pfd, 1, 300) <= 0) continue;
        ssize_t n = read(w->fd, buf, sizeof buf);
        for (char *q = buf; n > 0 && q < buf + n; ) {
            struct inotify_event *e = (struct inotify_event *)q;
            q += sizeof *e + e->len;
            size_t len = e->len ? strlen(e->name) : 0;
            if (len < 5 || e->name[0] == '.' || strcmp(e->name + len - 4, ".txt") || (e->mask & IN_ISDIR)) continue;
            e->name[len - 4] = 0;
            if (!w->stop) notice(w, e->name, (e->mask & (IN_DELETE | IN_MOVED_FROM)) != 0);
        }
    }
    close(w->fd);
    free(w);
    return NULL;
}

/* Replaces the watch in g_watch[slot]; kind NULL only stops it. */
static int watch_set(int slot, const char *kind, intptr_t hwnd, int folder, int tid, int mask)
{
    char dir[PATH_MAX];
    struct watch *w = NULL;
    pthread_t th;
    if (kind) {
        w = calloc(1, sizeof *w);
        w->hwnd = hwnd; w->folder = folder; w->tid = tid; w->mask = mask;
        data_path(dir, kind, NULL);
        w->fd = inotify_init1(IN_CLOEXEC);
        if (w->fd < 0 || inotify_add_watch(w->fd, dir, IN_CLOSE_WRITE | IN_DELETE | IN_MOVED_FROM | IN_MOVED_TO) < 0) {
            if (w->fd >= 0) close(w->fd);
            free(w);
            return 0;
        }
    }
    pthread_mutex_lock(&g_wlock);
    if (g_watch[slot]) g_watch[slot]->stop = 1; /* its thread frees it */
    g_watch[slot] = w;
    pthread_mutex_unlock(&g_wlock);
    if (w && pthread_create(&th, NULL, watch_thread, w) == 0) pthread_detach(th);
    return 1;
}

/* Notices of the contacts and appointments go to hwnd; 0 stops them. */
int SetPOOMNotifyWindow(void *app, intptr_t hwnd)
{
    (void)app;
    return watch_set(0, hwnd ? "contacts" : NULL, hwnd, OL_FOLDER_CONTACTS, 0, 0)
        & watch_set(1, hwnd ? "appointments" : NULL, hwnd, OL_FOLDER_CALENDAR, 0, 0);
}

int SmsChangeNotifyRegister(const char *store, int eventMask)
{
    (void)store; /* "SMS": the only message store */
    return watch_set(2, "sms", 0, 0, GetCurrentThreadId(), eventMask);
}

int SmsChangeNotifyDeRegister(const char *store)
{
    (void)store;
    return watch_set(2, NULL, 0, 0, 0, 0);
}

void SmsChangeNotifyFree(intptr_t entryId) { LocalFree(entryId); }

/* An SMS by its entry id (its file name); one that is gone has no properties. */
struct item *SmsOpen(const char *entryId, int cb)
{
    char name[256];
    if (cb < 0 || cb >= (int)sizeof name) cb = 0;
    memcpy(name, entryId, cb);
    name[cb] = 0;
    if (strchr(name, '/')) name[0] = 0;
    return item_load("sms", name, 0);
}
