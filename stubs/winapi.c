/*
 * winapi.c - stand-in for Windows' kernel32 private-profile (INI) functions
 * (GetPrivateProfileString, WritePrivateProfileString) and user32
 * GetAsyncKeyState, for running the program under Mono on Linux.
 *
 * Build:  gcc -shared -fPIC -O2 -o winapi.so stubs/winapi.c -lX11
 * Use:    LD_PRELOAD=/path/to/winapi.so mono Program.exe
 *
 * INI files: section and key names compare case-insensitively, names and
 * values are trimmed of spaces/tabs, lines starting with ';' are comments.
 * Both \n and \r\n are read; new lines are written with \r\n unless the file
 * already uses bare \n.  Windows paths are mapped by turning '\' into '/'.
 * GetAsyncKeyState reads the X keyboard (only VK_SHIFT=16 and VK_ESCAPE=27).
 */
#define _POSIX_C_SOURCE 200809L  /* strdup */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <errno.h>
#include <pthread.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

#define EXPORT __attribute__((visibility("default")))

/* Reads a whole file into a NUL-terminated buffer; NULL if it can't be opened. */
static char *read_file(const char *path, long *len)
{
    FILE *f = fopen(path, "rb");
    char *buf = NULL, *p;
    long cap = 0, n = 0;
    size_t got;

    if (!f) return NULL;
    do {
        if (n + 4096 + 1 > cap) {
            cap = (n + 4096 + 1) * 2;
            if (!(p = realloc(buf, cap))) { free(buf); fclose(f); return NULL; }
            buf = p;
        }
        got = fread(buf + n, 1, cap - n - 1, f);
        n += (long)got;
    } while (got > 0);
    fclose(f);
    buf[n] = '\0';
    *len = n;
    return buf;
}

static char *unix_path(const char *file)
{
    char *p = strdup(file ? file : ""), *c;
    if (p) for (c = p; *c; c++) if (*c == '\\') *c = '/';
    return p;
}

static int is_sp(char c) { return c == ' ' || c == '\t'; }

/* Trims [*s, *e) of spaces and tabs. */
static void trim(const char *b, long *s, long *e)
{
    while (*s < *e && is_sp(b[*s])) (*s)++;
    while (*e > *s && is_sp(b[*e - 1])) (*e)--;
}

static int name_eq(const char *b, long s, long e, const char *name)
{
    long ns = 0, ne = (long)strlen(name);
    trim(name, &ns, &ne);
    return e - s == ne - ns && strncasecmp(b + s, name + ns, e - s) == 0;
}

/* Where things are in the file, for the first [section] that matches. */
struct loc {
    int has_sec, has_key;
    long sec_start, sec_end;   /* header line start .. next header start (or EOF) */
    long ins;                  /* end (after newline) of the section's last non-blank line */
    long key_start, key_cend, key_lend;  /* key line: start, end of text, end incl. newline */
    long val_start, val_end;   /* trimmed value */
};

static void find(const char *b, long len, const char *section, const char *key, struct loc *L)
{
    long ls = 0, le, ce, s, e;
    const char *eq;

    memset(L, 0, sizeof *L);
    while (ls < len) {
        le = ls;
        while (le < len && b[le] != '\n') le++;
        ce = le;                                  /* content end, without \r\n */
        if (ce > ls && b[ce - 1] == '\r') ce--;
        if (le < len) le++;                       /* le now past the newline */
        s = ls; e = ce;
        trim(b, &s, &e);
        if (s < e && b[s] == '[') {
            if (L->has_sec) { L->sec_end = ls; return; }
            const char *rb = memchr(b + s, ']', e - s);
            long ns = s + 1, ne = rb ? rb - b : e;
            trim(b, &ns, &ne);
            if (name_eq(b, ns, ne, section)) {
                L->has_sec = 1; L->sec_start = ls; L->ins = le;
            }
        } else if (L->has_sec && s < e) {
            L->ins = le;
            eq = memchr(b + s, '=', e - s);
            if (b[s] != ';' && eq && key && !L->has_key) {
                long ks = s, ke = eq - b;
                trim(b, &ks, &ke);
                if (name_eq(b, ks, ke, key)) {
                    L->has_key = 1;
                    L->key_start = ls; L->key_cend = ce; L->key_lend = le;
                    L->val_start = eq - b + 1; L->val_end = e;
                    trim(b, &L->val_start, &L->val_end);
                }
            }
        }
        ls = le;
    }
    if (L->has_sec) L->sec_end = len;
}

EXPORT int GetPrivateProfileString(const char *section, const char *key, const char *def,
                                   char *buf, int size, const char *file)
{
    char *path = unix_path(file), *data = NULL;
    const char *src;
    long len = 0, n;
    struct loc L;

    if (!def) def = "";
    src = def;
    n = (long)strlen(def);
    if (path && section && key && (data = read_file(path, &len))) {
        find(data, len, section, key, &L);
        if (L.has_key) { src = data + L.val_start; n = L.val_end - L.val_start; }
    }
    if (!buf || size <= 0) n = 0;
    else {
        if (n > size - 1) {
            n = size - 1;
            while (n > 0 && ((unsigned char)src[n] & 0xC0) == 0x80) n--; /* don't split UTF-8 */
        }
        memcpy(buf, src, n);
        buf[n] = '\0';
    }
    free(data);
    free(path);
    return (int)n;
}

EXPORT int WritePrivateProfileString(const char *section, const char *key,
                                     const char *value, const char *file)
{
    char *path = unix_path(file), *data;
    long len = 0, cut_s, cut_e;
    const char *nl, *pre = "";
    struct loc L;
    FILE *f;
    int ok;

    if (!path || !section) { free(path); return 0; }
    errno = 0;
    if (!(data = read_file(path, &len))) {
        if (errno != ENOENT) { free(path); return 0; }   /* exists but unreadable */
        data = strdup("");
        len = 0;
    }
    if (!data) { free(path); return 0; }
    nl = (memchr(data, '\n', len) && !strstr(data, "\r\n")) ? "\n" : "\r\n";
    find(data, len, section, key, &L);

    /* Result = data[0,cut_s) + new text + data[cut_e,len). */
    if (!key) {                                   /* delete the whole section */
        cut_s = L.has_sec ? L.sec_start : len;
        cut_e = L.has_sec ? L.sec_end : len;
    } else if (L.has_key) {                       /* replace (or delete) the key line */
        cut_s = L.key_start;
        cut_e = value ? L.key_cend : L.key_lend;
    } else {                                      /* insert after the section's last line */
        cut_s = cut_e = L.has_sec ? L.ins : len;
        if (cut_s > 0 && data[cut_s - 1] != '\n') pre = nl;
    }
    if ((!key && !L.has_sec) || (key && !value && !L.has_key)) {
        free(data); free(path); return 1;         /* nothing to delete */
    }

    if (!(f = fopen(path, "wb"))) { free(data); free(path); return 0; }
    fwrite(data, 1, cut_s, f);
    if (key && value) {
        fputs(pre, f);
        if (!L.has_sec) fprintf(f, "[%s]%s", section, nl);
        fprintf(f, "%s=%s", key, value);
        if (!L.has_key) fputs(nl, f);
    }
    fwrite(data + cut_e, 1, len - cut_e, f);
    ok = !ferror(f);
    ok = (fclose(f) == 0) && ok;
    free(data);
    free(path);
    return ok;
}

EXPORT int GetPrivateProfileStringA(const char *, const char *, const char *, char *, int, const char *)
    __attribute__((alias("GetPrivateProfileString")));
EXPORT int WritePrivateProfileStringA(const char *, const char *, const char *, const char *)
    __attribute__((alias("WritePrivateProfileString")));

static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
static Display *x_dpy;
static int x_tried;

static int key_down(const char *keys, KeySym sym)
{
    KeyCode kc = XKeysymToKeycode(x_dpy, sym);
    return kc && (keys[kc / 8] & (1 << (kc % 8)));
}

EXPORT short GetAsyncKeyState(int vkey)
{
    char keys[32];
    int down = 0;

    if (vkey != 16 && vkey != 27) return 0;
    pthread_mutex_lock(&x_lock);
    if (!x_tried) { x_tried = 1; x_dpy = XOpenDisplay(NULL); }
    if (x_dpy) {
        XQueryKeymap(x_dpy, keys);
        if (vkey == 16) down = key_down(keys, XK_Shift_L) || key_down(keys, XK_Shift_R);
        else down = key_down(keys, XK_Escape);
    }
    pthread_mutex_unlock(&x_lock);
    return down ? (short)0x8000 : 0;
}
