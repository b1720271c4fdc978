/* Stand-in for the Windows entry points (gdi32, kernel32, user32) that the product's code calls
 * through P/Invoke on the jobs that run here under Mono. Mapped in by the dllmap of each
 * assembly's .config file beside it (e.g. DmsNetCommon.dll.config). INI files are read and
 * written for real; the rest answers as a 96 dpi desktop with no Windows libraries. */
#include <ctype.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LOGPIXELSX 88
#define LOGPIXELSY 90

/* gdi32: the desktop is 96 dpi, the resolution Mono's own System.Drawing reports. */
int GetDeviceCaps(void *hdc, int index)
{
    return (index == LOGPIXELSX || index == LOGPIXELSY) ? 96 : 0;
}

/* user32: Mono draws its own caret; there is nothing to hide, so this reports success. */
int HideCaret(void *hwnd) { return 1; }

/* user32: Mono's windows are X11 windows that another process can't take in; the page stays a
   window of its own, and there was no previous parent. */
void *SetParent(void *child, void *parent) { return NULL; }

/* kernel32: loads a shared library; Windows DLLs (e.g. msftedit.dll) are not found here. */
void *LoadLibrary(const char *name) { return name ? dlopen(name, RTLD_NOW) : NULL; }

/* ---- INI files: lines of "[section]" and "key=value"; names compare without case. ---- */

typedef struct { char **line; int count; int crlf; } ini_t;

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++) if (*c == '\\') *c = '/';
    return p;
}

static void ini_load(ini_t *ini, const char *path)
{
    char *p = unix_path(path), *buf = NULL, *s, *e;
    FILE *f = fopen(p, "rb");
    long n = 0;
    memset(ini, 0, sizeof *ini);
    ini->crlf = 1;
    free(p);
    if (!f) return;
    fseek(f, 0, SEEK_END); n = ftell(f); fseek(f, 0, SEEK_SET);
    buf = malloc(n + 1);
    n = (long)fread(buf, 1, n, f); buf[n] = 0;
    fclose(f);
    ini->crlf = strchr(buf, '\r') != NULL || n == 0;
    ini->line = malloc(sizeof(char *) * (n + 1));
    for (s = buf; *s; s = e) {
        e = strchr(s, '\n');
        if (e) *e++ = 0; else e = s + strlen(s);
        if (*s && s[strlen(s) - 1] == '\r') s[strlen(s) - 1] = 0;
        ini->line[ini->count++] = strdup(s);
    }
    free(buf);
}

static void ini_free(ini_t *ini)
{
    int i;
    for (i = 0; i < ini->count; i++) free(ini->line[i]);
    free(ini->line);
}

/* Copies the trimmed text [s, e) to out (size n). */
static void trimmed(const char *s, const char *e, char *out, size_t n)
{
    while (s < e && isspace((unsigned char)*s)) s++;
    while (e > s && isspace((unsigned char)e[-1])) e--;
    if ((size_t)(e - s) >= n) e = s + n - 1;
    memcpy(out, s, e - s); out[e - s] = 0;
}

/* The section name of a "[name]" line into out, or 0 when the line is no header. */
static int header(const char *l, char *out, size_t n)
{
    const char *e;
    while (isspace((unsigned char)*l)) l++;
    if (*l != '[' || !(e = strchr(l, ']'))) return 0;
    trimmed(l + 1, e, out, n);
    return 1;
}

/* The key (and, if val, the value) of a "key=value" line, or 0 when the line has none. */
static int entry(const char *l, char *key, char *val, size_t n)
{
    const char *eq = strchr(l, '=');
    const char *s = l;
    while (isspace((unsigned char)*s)) s++;
    if (!eq || *s == ';') return 0;
    trimmed(l, eq, key, n);
    if (val) {
        size_t len;
        trimmed(eq + 1, eq + 1 + strlen(eq + 1), val, n);
        len = strlen(val);
        if (len >= 2 && (val[0] == '"' || val[0] == '\'') && val[len - 1] == val[0]) {
            memmove(val, val + 1, len - 2); val[len - 2] = 0;
        }
    }
    return 1;
}

/* Finds section app: sets *first to its header line and *end past its last line. */
static int find_section(ini_t *ini, const char *app, int *first, int *end)
{
    char name[1024];
    int i;
    *first = -1;
    for (i = 0; i < ini->count; i++) {
        if (!header(ini->line[i], name, sizeof name)) continue;
        if (*first >= 0) break;
        if (strcasecmp(name, app) == 0) *first = i;
    }
    *end = i;
    return *first >= 0;
}

/* Appends s to a list of NUL-terminated names in ret; returns 0 once it no longer fits. */
static int add_name(char *ret, int size, int *pos, const char *s)
{
    int len = (int)strlen(s);
    if (*pos + len + 2 > size) {
        len = size - 2 - *pos;
        if (len > 0) { memcpy(ret + *pos, s, len); *pos += len; }
        ret[(*pos)++] = 0;
        return 0;
    }
    memcpy(ret + *pos, s, len + 1);
    *pos += len + 1;
    return 1;
}

/* kernel32: no app lists the section names, no key lists the section's keys (each ending in
 * NUL, the list in a second NUL); otherwise the key's value, or def when it is missing. */
int GetPrivateProfileString(const char *app, const char *key, const char *def,
                            char *ret, int size, const char *file)
{
    ini_t ini;
    char name[1024], *val = malloc(65536);
    int i, first, end, pos = 0, found = 0, fits = 1;
    if (size <= 0) { free(val); return 0; }
    ini_load(&ini, file);
    if (!app || !key) {
        if (size < 2) { ret[0] = 0; ini_free(&ini); free(val); return 0; }
        if (!app) {
            for (i = 0; i < ini.count && fits; i++)
                if (header(ini.line[i], name, sizeof name)) fits = add_name(ret, size, &pos, name);
        } else if (find_section(&ini, app, &first, &end)) {
            for (i = first + 1; i < end && fits; i++)
                if (entry(ini.line[i], name, NULL, sizeof name)) fits = add_name(ret, size, &pos, name);
        }
        ret[pos] = 0;
        ini_free(&ini); free(val);
        return fits ? pos : size - 2;
    }
    if (find_section(&ini, app, &first, &end))
        for (i = first + 1; i < end && !found; i++)
            found = entry(ini.line[i], name, val, 65536) && strcasecmp(name, key) == 0;
    if (!found) trimmed(def ? def : "", def ? def + strlen(def) : "", val, 65536);
    pos = (int)strlen(val);
    if (pos > size - 1) pos = size - 1;
    memcpy(ret, val, pos); ret[pos] = 0;
    ini_free(&ini); free(val);
    return pos;
}

/* kernel32: the key's value as an integer (0 when it is not a number), or def when missing. */
int GetPrivateProfileInt(const char *app, const char *key, int def, const char *file)
{
    char buf[64];
    if (!app || !key || GetPrivateProfileString(app, key, "\x01", buf, sizeof buf, file) == 0) return def;
    return buf[0] == '\x01' ? def : (int)strtol(buf, NULL, 10);
}

/* kernel32: sets key=value in section app, adding the section and the file when missing. No
 * value deletes the key; no key deletes the whole section. */
int WritePrivateProfileString(const char *app, const char *key, const char *value, const char *file)
{
    ini_t ini;
    char name[1024], *p, *set = NULL;
    int i, first, end, at = -1, drop_from = -1, drop_to = -1;
    FILE *f;
    if (!app) return 0;
    ini_load(&ini, file);
    if (key && value) {
        set = malloc(strlen(key) + strlen(value) + 2);
        sprintf(set, "%s=%s", key, value);
    }
    if (find_section(&ini, app, &first, &end)) {
        if (!key) { drop_from = first; drop_to = end; }
        else {
            for (i = first + 1; i < end; i++)
                if (entry(ini.line[i], name, NULL, sizeof name) && strcasecmp(name, key) == 0) break;
            if (i < end) { if (set) at = i; else { drop_from = i; drop_to = i + 1; } }
            else if (set) {
                /* After the section's last non-empty line. */
                for (at = end; at > first + 1 && ini.line[at - 1][0] == 0; at--);
                ini.line = realloc(ini.line, sizeof(char *) * (ini.count + 1));
                memmove(ini.line + at + 1, ini.line + at, sizeof(char *) * (ini.count - at));
                ini.line[at] = strdup(""); ini.count++;
            }
        }
    } else if (set) {
        ini.line = realloc(ini.line, sizeof(char *) * (ini.count + 2));
        p = malloc(strlen(app) + 3);
        sprintf(p, "[%s]", app);
        ini.line[ini.count++] = p;
        at = ini.count++;
        ini.line[at] = strdup("");
    }
    if (at < 0 && drop_from < 0) { ini_free(&ini); return 1; }
    if (at >= 0) { free(ini.line[at]); ini.line[at] = set; set = NULL; }
    p = unix_path(file);
    f = fopen(p, "wb");
    free(p);
    if (f) {
        for (i = 0; i < ini.count; i++)
            if (i < drop_from || i >= drop_to) fprintf(f, "%s%s", ini.line[i], ini.crlf ? "\r\n" : "\n");
        fclose(f);
    }
    free(set);
    ini_free(&ini);
    return f != NULL;
}

/* kernel32: the "key=value" lines of section app, each ending in NUL, the list in a second NUL;
 * returns the length without the last NUL (size - 2 when it did not fit). */
unsigned int GetPrivateProfileSection(const char *app, char *ret, int size, const char *file)
{
    ini_t ini;
    char key[1024];
    int i, first, end, pos = 0, fits = 1;
    if (size < 2) { if (size > 0) ret[0] = 0; return 0; }
    ini_load(&ini, file);
    if (app && find_section(&ini, app, &first, &end))
        for (i = first + 1; i < end && fits; i++)
            if (entry(ini.line[i], key, NULL, sizeof key)) fits = add_name(ret, size, &pos, ini.line[i]);
    ret[pos] = 0;
    ini_free(&ini);
    return fits ? pos : size - 2;
}

/* kernel32: writes the bytes of st as hex digits followed by their checksum byte; no key deletes
 * the whole section. */
int WritePrivateProfileStruct(const char *app, const char *key, const void *st, unsigned int size,
                              const char *file)
{
    const unsigned char *b = st;
    unsigned int i, sum = 0;
    char *hex;
    int ok;
    if (!key || !st) return WritePrivateProfileString(app, key, NULL, file);
    hex = malloc(size * 2 + 3);
    for (i = 0; i < size; i++) { sprintf(hex + i * 2, "%02X", b[i]); sum += b[i]; }
    sprintf(hex + size * 2, "%02X", sum & 0xff);
    ok = WritePrivateProfileString(app, key, hex, file);
    free(hex);
    return ok;
}
