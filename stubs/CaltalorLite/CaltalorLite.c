/*
 * Stand-in for the native CaltalorLite SDK (CaltalorLite.dll), the vendor library that checks packs
 * against its verification service. Neither can be had here: this library does the same work from
 * a plain pack list file, one pack a line:
 *   product code;pack serial;product name;expiry date (YYYY-MM-DD);status;special message
 * status is empty or a CALTALOR_RESPONSE_TYPE name without its prefix (PACK_STOLEN, PACK_RECALLED...).
 * The file is $CALTALOR_PACKLIST, or packs.txt beside this library. Strings are UTF-16, as the
 * wrappers' P/Invoke with CharSet.Unicode passes them. ShowPopup and ShowControlPanel, the vendor's
 * windows, print to standard output.
 * Build: gcc -shared -fPIC -o libCaltalorLite.so CaltalorLite.c
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef uint16_t wch;

enum { CODE_OK, CODE_ERROR, CODE_NOT_INITIALISED, CODE_MISSING_PARAMETER, CODE_INVALID_PARAMETER, CODE_INVALID_AUTH_ID };
enum { FIELD_PRODUCT_NAME, FIELD_EXPIRY_DATE, FIELD_RESULT_STRING };
enum { ICON_AUTHENTICATED, ICON_INFO, ICON_WARNING, ICON_ERROR };
#define N_PARAMETERS 5
#define MAX_TEXT 256

/* CALTALOR_RESPONSE_TYPE, numbered from 1 as the C# enum, with the sentence RESULT_STRING gives */
static const char *response_names[] = { "", "PACK_STOLEN", "PRODUCT_RECALLED", "PACK_RECALLED", "DIVERTED",
    "PACK_EXPIRED", "CALTALOR_IDS_INCOMPLETE", "TOO_MANY_CALTALOR_IDS", "CALTALOR_IDS_NOT_VALID", "SCAN_LIMIT_EXCEEDED",
    "ALREADY_DISPENSED_ELSEWHERE", "PACK_SOON_TO_EXPIRE", "ALREADY_DISPENSED_HERE", "GROUP_NOT_AUTHORISED",
    "PRODUCT_NOT_AUTHORISED", "PACK_MAY_BE_RECALLED", "PRODUCT_NOT_ENABLED", "PRODUCT_NOT_RECOGNISED", "PRODUCT_VALID",
    "AUTHENTICATED", "UNKNOWN_ERROR" };
static const char *response_strings[] = { "", "This pack has been reported stolen.", "This product has been recalled.",
    "This pack has been recalled.", "This pack has been diverted.", "This pack has expired.",
    "The pack identifiers are incomplete.", "Too many pack identifiers were given.", "The pack identifiers are not valid.",
    "The scan limit has been exceeded.", "This pack has already been dispensed elsewhere.", "This pack will expire soon.",
    "This pack has already been dispensed here.", "Your group is not authorised for this product.",
    "You are not authorised for this product.", "This pack may be recalled.", "This product is not enabled.",
    "This product is not recognised.", "This product is valid.", "All parts are for sale and are genuine.",
    "An unknown error occurred." };
enum { R_STOLEN = 1, R_PRODUCT_RECALLED, R_PACK_RECALLED, R_DIVERTED, R_EXPIRED, R_IDS_NOT_VALID = 8,
    R_DISPENSED_ELSEWHERE = 10, R_SOON_TO_EXPIRE, R_DISPENSED_HERE, R_MAY_BE_RECALLED = 15, R_NOT_RECOGNISED = 17,
    R_AUTHENTICATED = 19, R_UNKNOWN_ERROR, N_RESPONSES };

typedef struct {
    char product[MAX_TEXT], serial[MAX_TEXT], name[MAX_TEXT], expiry[MAX_TEXT], status[MAX_TEXT], message[MAX_TEXT];
    int dispensed;
} pack;

typedef struct {
    int response, pack_index, dispensed_by_it, ack_required;
} authentication;

static char parameters[N_PARAMETERS][MAX_TEXT];
static int started;
static pack *packs;
static int n_packs;
static authentication *auths;
static uint32_t n_auths;
static char last_error[MAX_TEXT];

static int fail(int code, const char *reason)
{
    snprintf(last_error, sizeof last_error, "%s", reason);
    return code;
}

/* UTF-16 from the caller to UTF-8 */
static void from_wide(const wch *in, char *out, size_t size)
{
    size_t n = 0;
    for (; in && *in && n + 4 < size; in++) {
        unsigned c = *in;
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = (char)(0xC0 | c >> 6); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else { out[n++] = (char)(0xE0 | c >> 12); out[n++] = (char)(0x80 | (c >> 6 & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[n] = 0;
}

/* UTF-8 to UTF-16 for the caller's buffer of size characters; the length, terminator included */
static uint32_t to_wide(const char *in, wch *out, uint32_t size)
{
    uint32_t n = 0;
    const unsigned char *s = (const unsigned char *)in;
    while (*s) {
        unsigned c = *s++;
        if (c >= 0xE0 && s[0] && s[1]) { c = (c & 0x0F) << 12 | (s[0] & 0x3F) << 6 | (s[1] & 0x3F); s += 2; }
        else if (c >= 0xC0 && s[0]) { c = (c & 0x1F) << 6 | (s[0] & 0x3F); s += 1; }
        if (out && n + 1 < size) out[n] = (wch)c;
        n++;
    }
    if (out && size > 0) out[n < size ? n : size - 1] = 0;
    return n + 1;
}

static void pack_list_path(char *path, size_t size)
{
    Dl_info info;
    const char *env = getenv("CALTALOR_PACKLIST");
    if (env && *env) { snprintf(path, size, "%s", env); return; }
    if (dladdr((void *)pack_list_path, &info) && strrchr(info.dli_fname, '/'))
        snprintf(path, size, "%.*s/packs.txt", (int)(strrchr(info.dli_fname, '/') - info.dli_fname), info.dli_fname);
    else
        snprintf(path, size, "packs.txt");
}

static int load_packs(void)
{
    char path[1024], line[6 * MAX_TEXT];
    FILE *f;
    pack_list_path(path, sizeof path);
    f = fopen(path, "r");
    if (!f) return 0;
    free(packs);
    packs = NULL;
    n_packs = 0;
    while (fgets(line, sizeof line, f)) {
        char *fields[6] = { 0 }, *p = line;
        int i;
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '#' || line[0] == 0) continue;
        for (i = 0; i < 6 && p; i++) {
            fields[i] = p;
            p = strchr(p, ';');
            if (p) *p++ = 0;
        }
        packs = realloc(packs, (n_packs + 1) * sizeof *packs);
        memset(&packs[n_packs], 0, sizeof *packs);
        snprintf(packs[n_packs].product, MAX_TEXT, "%s", fields[0] ? fields[0] : "");
        snprintf(packs[n_packs].serial, MAX_TEXT, "%s", fields[1] ? fields[1] : "");
        snprintf(packs[n_packs].name, MAX_TEXT, "%s", fields[2] ? fields[2] : "");
        snprintf(packs[n_packs].expiry, MAX_TEXT, "%s", fields[3] ? fields[3] : "");
        snprintf(packs[n_packs].status, MAX_TEXT, "%s", fields[4] ? fields[4] : "");
        snprintf(packs[n_packs].message, MAX_TEXT, "%s", fields[5] ? fields[5] : "");
        n_packs++;
    }
    fclose(f);
    return 1;
}

static authentication *find_auth(uint32_t id)
{
    if (!started) { fail(CODE_NOT_INITIALISED, "CALTALOR_StartUp has not been called."); return NULL; }
    if (id == 0 || id > n_auths) { fail(CODE_INVALID_AUTH_ID, "Unknown authentication id."); return NULL; }
    return &auths[id - 1];
}

static int auth_error(void)
{
    return started ? CODE_INVALID_AUTH_ID : CODE_NOT_INITIALISED;
}

static int icon_of(int response)
{
    switch (response) {
    case R_AUTHENTICATED: return ICON_AUTHENTICATED;
    case R_DISPENSED_HERE: case R_SOON_TO_EXPIRE: case R_MAY_BE_RECALLED: return ICON_WARNING;
    case R_NOT_RECOGNISED: case 16: case 18: return ICON_INFO;
    default: return ICON_ERROR;
    }
}

static int authenticate(uint32_t *id, const wch *product_barcode, const wch *unique_barcodes, int dispense)
{
    char product[MAX_TEXT], serial[MAX_TEXT], today[16];
    int i, known_product = 0;
    authentication a = { R_NOT_RECOGNISED, -1, 0, 0 };
    time_t now = time(NULL);
    if (!started) return fail(CODE_NOT_INITIALISED, "CALTALOR_StartUp has not been called.");
    from_wide(product_barcode, product, sizeof product);
    from_wide(unique_barcodes, serial, sizeof serial);
    strftime(today, sizeof today, "%Y-%m-%d", localtime(&now));
    for (i = 0; i < n_packs; i++) {
        if (strcmp(packs[i].product, product) != 0) continue;
        known_product = 1;
        if (strcmp(packs[i].serial, serial) == 0) { a.pack_index = i; break; }
    }
    if (a.pack_index >= 0) {
        pack *p = &packs[a.pack_index];
        a.response = 0;
        for (i = 1; i < N_RESPONSES && p->status[0]; i++)
            if (strcmp(response_names[i], p->status) == 0) a.response = i;
        if (a.response == 0) {
            if (p->status[0]) a.response = R_UNKNOWN_ERROR;
            else if (p->expiry[0] && strcmp(p->expiry, today) < 0) a.response = R_EXPIRED;
            else if (p->dispensed) a.response = R_DISPENSED_HERE;
            else a.response = R_AUTHENTICATED;
        }
        if (dispense && a.response == R_AUTHENTICATED) p->dispensed = a.dispensed_by_it = 1;
    } else if (known_product) {
        a.response = R_IDS_NOT_VALID;
    }
    a.ack_required = icon_of(a.response) == ICON_ERROR;
    auths = realloc(auths, (n_auths + 1) * sizeof *auths);
    auths[n_auths++] = a;
    *id = n_auths;
    return CODE_OK;
}

int CALTALOR_SetParameter(int parameter, const wch *value)
{
    if (parameter < 0 || parameter >= N_PARAMETERS) return fail(CODE_INVALID_PARAMETER, "Unknown parameter.");
    from_wide(value, parameters[parameter], MAX_TEXT);
    return CODE_OK;
}

int CALTALOR_GetParameter(int parameter, wch *value)
{
    if (parameter < 0 || parameter >= N_PARAMETERS) return fail(CODE_INVALID_PARAMETER, "Unknown parameter.");
    to_wide(parameters[parameter], value, MAX_TEXT - 1);
    return CODE_OK;
}

int CALTALOR_StartUp(void)
{
    if (!parameters[0][0]) return fail(CODE_MISSING_PARAMETER, "The vendor ID has not been set.");
    if (!parameters[1][0]) return fail(CODE_MISSING_PARAMETER, "The application name has not been set.");
    if (!load_packs()) return fail(CODE_ERROR, "The pack list cannot be read.");
    started = 1;
    return CODE_OK;
}

int CALTALOR_CleanUp(void)
{
    if (!started) return fail(CODE_NOT_INITIALISED, "CALTALOR_StartUp has not been called.");
    started = 0;
    free(auths);
    auths = NULL;
    n_auths = 0;
    return CODE_OK;
}

int CALTALOR_AuthenticateDispense(uint32_t *id, const wch *product_barcode, const wch *unique_barcodes)
{
    return authenticate(id, product_barcode, unique_barcodes, 1);
}

int CALTALOR_AuthenticateVerify(uint32_t *id, const wch *product_barcode, const wch *unique_barcodes)
{
    return authenticate(id, product_barcode, unique_barcodes, 0);
}

int CALTALOR_AuthenticateGoodsIn(uint32_t *id, const wch *product_barcode, const wch *unique_barcodes)
{
    return authenticate(id, product_barcode, unique_barcodes, 0);
}

int CALTALOR_GetAuthenticationResponseType(uint32_t id, int *response)
{
    authentication *a = find_auth(id);
    if (!a) return auth_error();
    *response = a->response;
    return CODE_OK;
}

int CALTALOR_GetAuthenticationIcon(uint32_t id, int *icon)
{
    authentication *a = find_auth(id);
    if (!a) return auth_error();
    *icon = icon_of(a->response);
    return CODE_OK;
}

static const char *field_text(authentication *a, int field)
{
    pack *p = a->pack_index >= 0 ? &packs[a->pack_index] : NULL;
    switch (field) {
    case FIELD_PRODUCT_NAME: return p ? p->name : "";
    case FIELD_EXPIRY_DATE: return p ? p->expiry : "";
    case FIELD_RESULT_STRING: return response_strings[a->response];
    default: return NULL;
    }
}

int CALTALOR_GetAuthenticationFieldSize(uint32_t id, int field, uint32_t *size)
{
    authentication *a = find_auth(id);
    if (!a) return auth_error();
    if (!field_text(a, field)) return fail(CODE_INVALID_PARAMETER, "Unknown field.");
    *size = to_wide(field_text(a, field), NULL, 0);
    return CODE_OK;
}

int CALTALOR_GetAuthenticationField(uint32_t id, int field, uint32_t size, wch *value)
{
    authentication *a = find_auth(id);
    if (!a) return auth_error();
    if (!field_text(a, field)) return fail(CODE_INVALID_PARAMETER, "Unknown field.");
    to_wide(field_text(a, field), value, size);
    return CODE_OK;
}

int CALTALOR_GetAuthenticationSpecialMessage(uint32_t id, const wch *locale, wch *message)
{
    authentication *a = find_auth(id);
    (void)locale;
    if (!a) return auth_error();
    to_wide(a->pack_index >= 0 ? packs[a->pack_index].message : "", message, 4096);
    return CODE_OK;
}

int CALTALOR_IsAcknowledgementRequired(uint32_t id, uint16_t *required)
{
    authentication *a = find_auth(id);
    if (!a) return auth_error();
    *required = (uint16_t)a->ack_required;
    return CODE_OK;
}

int CALTALOR_Acknowledge(uint32_t id)
{
    authentication *a = find_auth(id);
    if (!a) return auth_error();
    a->ack_required = 0;
    return CODE_OK;
}

int CALTALOR_UndoDispense(uint32_t id)
{
    authentication *a = find_auth(id);
    if (!a) return auth_error();
    if (!a->dispensed_by_it) return fail(CODE_INVALID_PARAMETER, "This authentication dispensed no pack.");
    packs[a->pack_index].dispensed = a->dispensed_by_it = 0;
    return CODE_OK;
}

int CALTALOR_GetLastErrorInfo(wch *reason)
{
    to_wide(last_error, reason, 255);
    return CODE_OK;
}

int CALTALOR_ShowPopup(uint32_t id, uint16_t force_popup, void *parent)
{
    authentication *a = find_auth(id);
    (void)force_popup;
    (void)parent;
    if (!a) return auth_error();
    printf("[CaltalorLite] %s\n", response_strings[a->response]);
    fflush(stdout);
    return CODE_OK;
}

int CALTALOR_ShowControlPanel(void)
{
    if (!started) return fail(CODE_NOT_INITIALISED, "CALTALOR_StartUp has not been called.");
    printf("[CaltalorLite] %s %s, vendor %s\n", parameters[1], parameters[2], parameters[0]);
    fflush(stdout);
    return CODE_OK;
}
