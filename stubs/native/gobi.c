/* STAND-IN for the Gobi modem connection DLLs (QCWWAN2k.dll, GobiConnectionMgmt.dll and the 4k
 * one), built once for each name as lib<name>.so. The modem is a device that is not here: its
 * settings live in a small state file, so a Set in one run is what a Get reads in the next.
 * The file is $GOBI_STATE, else $HOME/.local/share/GPSEnabler/modem.state. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

enum { AUTO_TRACKING, XTRA_AUTO, XTRA_INTERVAL, PDS_STATE, XTRA_WEEK, XTRA_WEEK_OFFSET, XTRA_DURATION, NKEYS };
static const char *keys[NKEYS] = { "AutoTracking", "XtraAutoDownload", "XtraInterval", "PDSState", "XtraGPSWeek", "XtraGPSWeekOffset", "XtraDuration" };
static const int defaults[NKEYS] = { 1, 0, 72, 1, 2345, 0, 168 };

static const char *state_path(char *buf, size_t n)
{
    const char *p = getenv("GOBI_STATE");
    if (p && *p) return p;
    snprintf(buf, n, "%s/.local/share/GPSEnabler", getenv("HOME") ? getenv("HOME") : ".");
    mkdir(buf, 0755);
    strncat(buf, "/modem.state", n - strlen(buf) - 1);
    return buf;
}

static void load(int *v)
{
    char buf[512], line[128], name[64];
    int value;
    memcpy(v, defaults, sizeof defaults);
    FILE *f = fopen(state_path(buf, sizeof buf), "r");
    if (!f) return;
    while (fgets(line, sizeof line, f))
        if (sscanf(line, "%63[^=]=%d", name, &value) == 2)
            for (int i = 0; i < NKEYS; i++)
                if (strcmp(name, keys[i]) == 0) v[i] = value;
    fclose(f);
}

static int save(const int *v)
{
    char buf[512];
    FILE *f = fopen(state_path(buf, sizeof buf), "w");
    if (!f) return 1;
    for (int i = 0; i < NKEYS; i++) fprintf(f, "%s=%d\n", keys[i], v[i]);
    fclose(f);
    return 0;
}

static int set(int key, int value)
{
    int v[NKEYS];
    load(v);
    v[key] = value;
    return save(v);
}

static int get(int key)
{
    int v[NKEYS];
    load(v);
    return v[key];
}

int QCWWANConnect(void) { return 0; }
int QCWWANDisconnect(void) { return 0; }
int GetPortAutomaticTracking(int *automatic) { *automatic = get(AUTO_TRACKING); return 0; }
int SetPortAutomaticTracking(int automatic) { return set(AUTO_TRACKING, automatic); }
int SetPDSState(int enable) { return set(PDS_STATE, enable); }
int GetXTRAAutomaticDownload(int *enable, int *interval) { *enable = get(XTRA_AUTO); *interval = get(XTRA_INTERVAL); return 0; }
int SetXTRAAutomaticDownload(int enable, int interval)
{
    int v[NKEYS];
    load(v);
    v[XTRA_AUTO] = enable;
    v[XTRA_INTERVAL] = interval;
    return save(v);
}
int GetXTRAValidity(unsigned short *week, unsigned short *offset, unsigned short *duration)
{
    int v[NKEYS];
    load(v);
    *week = v[XTRA_WEEK];
    *offset = v[XTRA_WEEK_OFFSET];
    *duration = v[XTRA_DURATION];
    return 0;
}
