/*
 * Stand-in for the native engine "oev" (liboev.so), which the library binds in src/Win32.cs.
 * It is not the engine: it queries no driver, monitor or CPU and renders nothing. Every tree and
 * report it hands back is read from a device folder named by the environment variable
 * OEV_DEVICE_DIR (read at each call; the current folder when unset), so that the library runs on
 * a machine with no graphics driver. A missing file gives an empty tree.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define CONTEXTS 13
#define IMG_OGL 10

static __thread char *handed; /* the text the last call returned; the next call frees it */
static char report_log[16384];
static int tests_ran;

static const char *device_dir(void)
{
    const char *dir = getenv("OEV_DEVICE_DIR");
    return dir ? dir : ".";
}

static const char *hand(char *text)
{
    free(handed);
    handed = text;
    return text;
}

/* <device dir>/<name><suffix>.xml */
static char *device_file(char *path, size_t size, const char *name, const char *suffix)
{
    snprintf(path, size, "%s/%s%s.xml", device_dir(), name, suffix);
    return path;
}

static char *read_text(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(size + 1);
    size = (long)fread(text, 1, size, f);
    text[size] = 0;
    fclose(f);
    return text;
}

static int has_file(const char *name, int index)
{
    char path[4096], suffix[16];
    snprintf(suffix, sizeof suffix, "%d", index);
    FILE *f = fopen(device_file(path, sizeof path, name, suffix), "rb");
    if (f)
        fclose(f);
    return f != NULL;
}

static const char *tree(const char *name, const char *suffix)
{
    char path[4096];
    char *text = read_text(device_file(path, sizeof path, name, suffix));
    return hand(text ? text : strdup("<tree/>"));
}

static const char *indexed_tree(const char *name, int index)
{
    char suffix[16];
    snprintf(suffix, sizeof suffix, "%d", index);
    return tree(name, suffix);
}

static void copy_file(const char *name, const char *suffix, const char *to)
{
    char path[4096];
    char *text = read_text(device_file(path, sizeof path, name, suffix));
    FILE *f = text ? fopen(to, "wb") : NULL;
    if (f) {
        fputs(text, f);
        fclose(f);
    }
    free(text);
}

static const char *named(char *text)
{
    return hand(strdup(text));
}

/* Trees and reports. */
const char *ovClientGetSummaryTree(void) { return tree("summary", ""); }
const char *oevClientGetMonitorList(void) { return tree("monitors", ""); }
const char *oevClientGetDisplayModeList(const char *id) { return tree("modes", id); }
const char *oevClientGetMainTree(int i) { return indexed_tree("main", i); }
const char *oevClientGetCapsAndExtTree(int i) { return indexed_tree("ext", i); }
const char *oevClientGetPixelFormats(int i) { return indexed_tree("pixelformats", i); }
const char *oevGetRenderingTests(void) { return tree("tests", ""); }
const char *oevClientGetGLReport(int i) { return indexed_tree("glreport", i); }
const char *oevClientGetVkReport(int i) { return indexed_tree("vkreport", i); }

const char *oevClientGetReportTests(int i)
{
    return tests_ran ? indexed_tree("results", i) : hand(strdup("<tree/>"));
}

int oevClientScan(int i, int mask)
{
    return has_file("main", i) ? mask | (1 << i) : mask;
}

/* Reports saved for upload. */
int oevGetVkReportCount(void)
{
    int count = 0;
    while (has_file("vkreport", count))
        count++;
    return count;
}

const char *oevGetCpuReportName(const char *dir)
{
    char path[4096];
    snprintf(path, sizeof path, "%s/cpureport.xml", dir);
    return named(path);
}

const char *oevGetVkReportName(const char *dir, int i)
{
    char path[4096];
    snprintf(path, sizeof path, "%s/vkreport%d.xml", dir, i);
    return named(path);
}

const char *oevGetGLReportName(const char *dir, int i)
{
    char path[4096];
    if (!has_file("glreport", i))
        return named("null");
    snprintf(path, sizeof path, "%s/glreport%d.xml", dir, i);
    return named(path);
}

void oevSaveCpuReport(const char *path) { copy_file("cpu", "", path); }

void oevSaveVkReport(const char *path, int i)
{
    char suffix[16];
    snprintf(suffix, sizeof suffix, "%d", i);
    copy_file("vkreport", suffix, path);
}

void oevSaveGLReport(const char *path, int i)
{
    char suffix[16];
    snprintf(suffix, sizeof suffix, "%d", i);
    copy_file("glreport", suffix, path);
}

/* Rendering tests and their error log. */
void gvReportSetLogFile(void) { report_log[0] = 0; }
const char *gvReportGetLogFile(void) { return named(report_log); }
int gvReportHasErrors(void) { return strstr(report_log, "Error") != NULL; }

/* Logs each test of a context's results whose result is "fail". */
static void log_failures(int context)
{
    char path[4096], suffix[16];
    snprintf(suffix, sizeof suffix, "%d", context);
    char *text = read_text(device_file(path, sizeof path, "results", suffix));
    for (char *fail = text ? strstr(text, "result=\"fail\"") : NULL; fail; fail = strstr(fail + 1, "result=\"fail\"")) {
        char *start = fail;
        while (start > text && *start != '<')
            start--;
        char *name = strstr(start, " name=\"");
        char *end = strchr(fail, '>');
        int length = name && end && name < end ? (int)strcspn(name + 7, "\"") : 0;
        size_t used = strlen(report_log);
        snprintf(report_log + used, sizeof report_log - used, "Error: rendering test %.*s failed on context %d\n",
                 length, name ? name + 7 : "", context);
    }
    free(text);
}

void oevRunRenderingTests(const char *tests)
{
    (void)tests;
    tests_ran = 1;
    for (int i = 0; i < CONTEXTS; i++)
        log_failures(i);
}

/* Extension names, links and icons. */
static const char *vendor_of(const char *ext, char *vendor, size_t size)
{
    const char *start = strchr(ext, '_');
    start = start ? start + 1 : ext;
    snprintf(vendor, size, "%.*s", (int)strcspn(start, "_"), start);
    return vendor;
}

const char *gvGetVendorFromExtension(const char *ext)
{
    char vendor[256];
    return named((char *)vendor_of(ext, vendor, sizeof vendor));
}

/* The part of the link after the site's base; sites in the order of Viewer.SearchSites. */
const char *gvCreateExtensionLinkExt(const char *ext, int site)
{
    char link[1024], vendor[256];
    const char *bare = strchr(ext, '_');
    if (site == 0 || site == 4)
        snprintf(link, sizeof link, "%s/%s.txt", vendor_of(ext, vendor, sizeof vendor), bare ? bare + 1 : ext);
    else if (site == 1)
        snprintf(link, sizeof link, "%s.txt", ext);
    else
        snprintf(link, sizeof link, "%s", ext);
    return named(link);
}

const char *gvExtension_GetShortName(const char *renderer)
{
    char name[1024];
    snprintf(name, sizeof name, "%.*s", (int)strcspn(renderer, "/"), renderer);
    return named(name);
}

/* Viewer's IMG_* indices for the prefixes of its VendorMap. */
static const struct { const char *prefix; int icon; } icons[] = {
    { "QCOM", 44 }, { "NV", 9 }, { "S3", 11 }, { "SGI", 12 }, { "KTX", 8 }, { "SUN", 13 },
    { "IBM", 5 }, { "AMD", 46 }, { "WIN", 14 }, { "ATI", 2 }, { "HP", 4 }, { "APPLE", 1 },
    { "3DFX", 0 }, { "INTEL", 6 }, { "EXT", 3 }, { "IMG", 3 },
};

static int icon_of(const char *name)
{
    for (size_t i = 0; name && i < sizeof icons / sizeof icons[0]; i++)
        if (strncasecmp(name, icons[i].prefix, strlen(icons[i].prefix)) == 0)
            return icons[i].icon;
    return IMG_OGL;
}

int gvGetVendorImageIcon(const char *vendor) { return icon_of(vendor); }
int gvGetExtImageIcon(const char *prefix) { return icon_of(prefix); }

/* Calls that only hand the engine its inputs. */
void oevClientLoadDatabase(const char *xml) { (void)xml; }
void oevClientInitializeStage1(void) {}
void oevClientInitializeStage2(void) {}
void oevClientInitializeStage3(void) {}
void oevClientInitializeStage4(void) {}
void oevSetDriverVersion(const char *version, unsigned int adapter_ram) { (void)version; (void)adapter_ram; }
void oevInitWad(const char *path) { (void)path; }
