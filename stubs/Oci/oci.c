/*
 * Stand-in for an Oracle database (there is no Oracle server or client here): the OCI calls of
 * Oracle's client library (libclntsh.so) that Mono's System.Data.OracleClient makes, answered on a
 * SQLite database through orasql.h. Only what its connections, commands with bound values, readers,
 * data adapters, transactions and errors call is done; the rest answers ORA-03001.
 *
 * A SELECT is run to its end when it is executed and its rows are kept, so that each column is
 * described from its declared type and its values (DATE, NUMBER, VARCHAR2; RAW for a BLOB, whose
 * values go out as bytes, VARCHAR2 for a CLOB) and no read lock is held while the rows are read.
 * Strings go in and out as UTF-8; a DATE is a Julian day number in SQLite and Oracle's 7 bytes here.
 * Without OCITransStart each statement (or block) that writes is a transaction of its own.
 */
#include <math.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include "orasql.h"

typedef int32_t sword;

#define OCI_SUCCESS 0
#define OCI_ERROR (-1)
#define OCI_INVALID_HANDLE (-2)
#define OCI_NO_DATA 100

/* handle and descriptor types */
enum { H_ENV = 1, H_ERR = 2, H_SVC = 3, H_STMT = 4, H_BIND = 5, H_DEFINE = 6, H_SERVER = 8, D_PARAM = 53, D_TIMESTAMP = 68 };
/* attributes */
enum { A_DATA_SIZE = 1, A_DATA_TYPE = 2, A_NAME = 4, A_PRECISION = 5, A_SCALE = 6, A_IS_NULL = 7, A_SERVER = 6,
       A_ROW_COUNT = 9, A_PARAM_COUNT = 18, A_STMT_TYPE = 24 };
/* external data types (SQLT_*) */
enum { T_CHR = 1, T_NUM = 2, T_STR = 5, T_LNG = 8, T_DAT = 12, T_VBI = 15, T_BIN = 23, T_LBI = 24, T_LVC = 94, T_AFC = 96,
       T_TIMESTAMP = 187 };

#define MAX_TEXT 32767 /* Mono reads a fetched length as a signed 16-bit value */

typedef struct { int type; } Handle;
typedef struct { int type; int code; char msg[1024]; } Err; /* the environment keeps its errors as an error handle does */
typedef struct { int type; sqlite3 *db; int trans; } Server;
typedef struct { int type; Server *srv; } Svc;
typedef struct { int type; double julian; } Stamp;

typedef struct Bind {
    int type;
    struct Bind *next;
    char *name;
    int kind; /* SQLITE_NULL, SQLITE_TEXT, SQLITE_FLOAT, SQLITE_BLOB */
    char *data;
    int len;
    double num;
} Bind;

typedef struct { int type; void *buf; int size; int dty; int16_t *ind; uint16_t *rlen; } Define;
typedef struct { int type; char *name; int dty; int size; int prec; int scale; } Column;

typedef struct {
    int type;
    char **sql;
    int nsql;
    int kind;
    Bind *binds;
    int ncol;
    Column *cols;
    Define **defs;
    sqlite3_value **rows;
    int nrows;
    int cur;
    int rowcount;
} Stmt;

static sword fail(void *errhp, int code, const char *fmt, ...)
{
    Err *e = errhp;
    va_list ap;
    if (!e || (e->type != H_ERR && e->type != H_ENV))
        return OCI_ERROR;
    e->code = code;
    int n = snprintf(e->msg, sizeof e->msg, "ORA-%05d: ", code);
    va_start(ap, fmt);
    vsnprintf(e->msg + n, sizeof e->msg - n, fmt, ap);
    va_end(ap);
    return OCI_ERROR;
}

/* An error of the SQL side or of SQLite as Oracle would number it. */
static sword fail_sql(void *errhp, const char *msg)
{
    static const struct { const char *text; int code; const char *ora; } map[] = {
        { "no such table", 942, "table or view does not exist" },
        { "no such column", 904, "invalid identifier" },
        { "no such function", 904, "invalid identifier" },
        { "UNIQUE constraint failed", 1, "unique constraint violated" },
        { "NOT NULL constraint failed", 1400, "cannot insert NULL" },
        { "already exists", 955, "name is already used by an existing object" },
        { "syntax error", 900, "invalid SQL statement" },
        { "incomplete input", 900, "invalid SQL statement" },
        { "database is locked", 54, "resource busy" },
    };
    if (!msg)
        msg = "unknown error";
    if (strncmp(msg, "ORA-", 4) == 0)
        return fail(errhp, atoi(msg + 4), "%s", strchr(msg, ':') ? strchr(msg, ':') + 2 : msg);
    for (size_t i = 0; i < sizeof map / sizeof map[0]; i++)
        if (strstr(msg, map[i].text))
            return fail(errhp, map[i].code, "%s (%s)", map[i].ora, msg);
    return fail(errhp, 600, "internal error code, arguments: [%s]", msg);
}

static void *alloc(int type, size_t size)
{
    Handle *h = calloc(1, size);
    if (h)
        h->type = type;
    return h;
}

sword OCIEnvCreate(void **envhpp, unsigned mode, void *ctxp, void *malocfp, void *ralocfp, void *mfreep, size_t xtramem_sz, void **usrmempp)
{
    *envhpp = alloc(H_ENV, sizeof(Err));
    return *envhpp ? OCI_SUCCESS : OCI_ERROR;
}

sword OCIHandleAlloc(const void *parenth, void **hndlpp, unsigned type, size_t xtramem_sz, void **usrmempp)
{
    size_t size = type == H_ERR ? sizeof(Err) : type == H_SVC ? sizeof(Svc) : type == H_SERVER ? sizeof(Server)
                : type == H_STMT ? sizeof(Stmt) : sizeof(Handle);
    *hndlpp = alloc(type, size);
    return *hndlpp ? OCI_SUCCESS : fail((void *)parenth, 1019, "unable to allocate memory in the user side");
}

sword OCIDescriptorAlloc(const void *parenth, void **descpp, unsigned type, size_t xtramem_sz, void **usrmempp)
{
    *descpp = alloc(type, type == D_TIMESTAMP ? sizeof(Stamp) : sizeof(Handle));
    return *descpp ? OCI_SUCCESS : OCI_ERROR;
}

static void free_results(Stmt *s)
{
    for (int i = 0; i < s->nrows * s->ncol; i++)
        sqlite3_value_free(s->rows[i]);
    free(s->rows);
    for (int i = 0; i < s->ncol; i++) {
        /* a query that failed before its first row was described has no columns yet */
        if (s->cols)
            free(s->cols[i].name);
        if (s->defs)
            free(s->defs[i]);
    }
    free(s->cols);
    free(s->defs);
    s->rows = NULL;
    s->cols = NULL;
    s->defs = NULL;
    s->nrows = s->ncol = s->cur = 0;
}

static void free_stmt(Stmt *s)
{
    free_results(s);
    if (s->sql)
        orasql_free(s->sql, s->nsql);
    s->sql = NULL;
    for (Bind *b = s->binds, *n; b; b = n) {
        n = b->next;
        free(b->name);
        free(b->data);
        free(b);
    }
    s->binds = NULL;
}

sword OCIHandleFree(void *hndlp, unsigned type)
{
    Handle *h = hndlp;
    if (!h)
        return OCI_INVALID_HANDLE;
    if (h->type == H_STMT)
        free_stmt((Stmt *)h);
    if (h->type == H_SERVER && ((Server *)h)->db)
        sqlite3_close_v2(((Server *)h)->db);
    if (h->type != H_BIND && h->type != H_DEFINE) /* those belong to their statement */
        free(h);
    return OCI_SUCCESS;
}

sword OCIDescriptorFree(void *descp, unsigned type)
{
    if (descp && ((Handle *)descp)->type != D_PARAM) /* a column's description belongs to its statement */
        free(descp);
    return OCI_SUCCESS;
}

sword OCIErrorGet(void *hndlp, unsigned recordno, char *sqlstate, int32_t *errcodep, char *bufp, unsigned bufsiz, unsigned type)
{
    Err *e = hndlp;
    if (!e || (e->type != H_ERR && e->type != H_ENV) || e->code == 0 || recordno != 1)
        return OCI_NO_DATA;
    if (errcodep)
        *errcodep = e->code;
    if (bufp && bufsiz > 0)
        snprintf(bufp, bufsiz, "%s", e->msg);
    return OCI_SUCCESS;
}

/* The value of (KEY = value) in a TNS description, spaces trimmed; 0 when it has none. */
static int tns_value(const char *d, const char *key, char *out, size_t n)
{
    size_t k = strlen(key);
    for (const char *p = strchr(d, '('); p; p = strchr(p + 1, '(')) {
        const char *q = p + 1;
        while (*q == ' ') q++;
        if (strncasecmp(q, key, k) != 0 || (q[k] != ' ' && q[k] != '=')) continue;
        for (q += k; *q == ' ' || *q == '='; q++);
        size_t len = strcspn(q, ")");
        while (len && q[len - 1] == ' ') len--;
        if (!len || len >= n) return 0;
        memcpy(out, q, len);
        out[len] = 0;
        return 1;
    }
    return 0;
}

sword OCIServerAttach(Server *srvhp, void *errhp, const char *dblink, int32_t dblink_len, unsigned mode)
{
    char *err = NULL, host[256], name[256], address[520];
    /* a description (DESCRIPTION=(ADDRESS=(HOST=h)(PORT=p))(CONNECT_DATA=(SID=s))) is the address h/s (or its SERVICE_NAME) */
    if (dblink && dblink[strspn(dblink, " ")] == '(' && tns_value(dblink, "HOST", host, sizeof host)
        && (tns_value(dblink, "SID", name, sizeof name) || tns_value(dblink, "SERVICE_NAME", name, sizeof name))) {
        snprintf(address, sizeof address, "%s/%s", host, name);
        dblink = address;
    }
    /* there is no tnsnames.ora here: an address host[:port]/name is resolved, an alias is not */
    if (!dblink || !strchr(dblink, '/'))
        return fail(errhp, 12154, "TNS:could not resolve the connect identifier specified (%s)", dblink ? dblink : "");
    int rc = orasql_open(dblink, &srvhp->db, &err);
    if (rc != SQLITE_OK) {
        if (err && strncmp(err, "ORA-", 4) == 0)
            fail_sql(errhp, err);
        else
            fail(errhp, 12154, "TNS:could not resolve the connect identifier specified (%s: %s)", dblink, err ? err : sqlite3_errstr(rc));
        sqlite3_free(err);
        sqlite3_close_v2(srvhp->db);
        srvhp->db = NULL;
        return OCI_ERROR;
    }
    /* the program and the tests use one database file from several threads and two processes */
    sqlite3_busy_timeout(srvhp->db, 30000);
    return OCI_SUCCESS;
}

sword OCIServerDetach(Server *srvhp, void *errhp, unsigned mode)
{
    if (srvhp->db)
        sqlite3_close_v2(srvhp->db);
    srvhp->db = NULL;
    return OCI_SUCCESS;
}

sword OCIServerVersion(void *hndlp, void *errhp, char *bufp, unsigned bufsz, unsigned hndltype)
{
    snprintf(bufp, bufsz, "Oracle Database stand-in on SQLite %s", sqlite3_libversion());
    return OCI_SUCCESS;
}

sword OCISessionBegin(void *svchp, void *errhp, void *usrhp, unsigned credt, unsigned mode)
{
    return OCI_SUCCESS;
}

sword OCISessionEnd(void *svchp, void *errhp, void *usrhp, unsigned mode)
{
    return OCI_SUCCESS;
}

sword OCIAttrSet(void *trgthndlp, unsigned trghndltyp, void *attributep, unsigned size, unsigned attrtype, void *errhp)
{
    Handle *h = trgthndlp;
    if (h && h->type == H_SVC && attrtype == A_SERVER)
        ((Svc *)h)->srv = attributep;
    return OCI_SUCCESS; /* the session, user name, password and transaction need nothing */
}

sword OCIAttrGet(const void *trgthndlp, unsigned trghndltyp, void *attributep, uint32_t *sizep, unsigned attrtype, void *errhp)
{
    const Handle *h = trgthndlp;
    if (h && h->type == H_STMT) {
        const Stmt *s = trgthndlp;
        switch (attrtype) {
        case A_PARAM_COUNT: *(int32_t *)attributep = s->ncol; return OCI_SUCCESS;
        case A_STMT_TYPE: *(uint16_t *)attributep = (uint16_t)s->kind; return OCI_SUCCESS;
        case A_ROW_COUNT: *(int32_t *)attributep = s->rowcount; return OCI_SUCCESS;
        }
    } else if (h && h->type == D_PARAM) {
        const Column *c = trgthndlp;
        switch (attrtype) {
        case A_DATA_SIZE: *(uint16_t *)attributep = (uint16_t)c->size; return OCI_SUCCESS;
        case A_DATA_TYPE: *(uint16_t *)attributep = (uint16_t)c->dty; return OCI_SUCCESS;
        case A_NAME:
            *(char **)attributep = c->name;
            if (sizep)
                *sizep = (uint32_t)strlen(c->name);
            return OCI_SUCCESS;
        case A_PRECISION: *(uint8_t *)attributep = (uint8_t)c->prec; return OCI_SUCCESS;
        case A_SCALE: *(int8_t *)attributep = (int8_t)c->scale; return OCI_SUCCESS;
        case A_IS_NULL: *(int32_t *)attributep = 1; return OCI_SUCCESS;
        }
    }
    return fail(errhp, 24315, "illegal attribute type (%u of handle type %u)", attrtype, h ? (unsigned)h->type : 0);
}

/* UTF-8 up to its end or a NUL into UTF-16: the number of units (written when dst is given). */
sword OCICharSetToUnicode(void *envhp, uint16_t *dst, size_t dstlen, const unsigned char *src, size_t srclen, size_t *rsize)
{
    size_t n = 0;
    for (size_t i = 0; i < srclen && src[i];) {
        unsigned c = src[i], extra = c >= 0xF0 && c < 0xF8 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (c >= 0x80 && c < 0xC0)
            extra = 0; /* a stray byte stands for itself */
        if (i + extra >= srclen)
            extra = 0;
        if (extra)
            c &= 0x3F >> extra;
        for (unsigned k = 1; k <= extra; k++)
            c = (c << 6) | (src[i + k] & 0x3F);
        i += extra + 1;
        if (c >= 0x10000) {
            if (dst && n + 1 < dstlen) {
                dst[n] = (uint16_t)(0xD800 + ((c - 0x10000) >> 10));
                dst[n + 1] = (uint16_t)(0xDC00 + ((c - 0x10000) & 0x3FF));
            }
            n += 2;
        } else {
            if (dst && n < dstlen)
                dst[n] = (uint16_t)c;
            n++;
        }
    }
    if (dst && n < dstlen)
        dst[n] = 0;
    if (rsize)
        *rsize = dst && n > dstlen ? dstlen : n;
    return OCI_SUCCESS;
}

/* UTF-16 into UTF-8: the number of bytes (written when dst is given). */
sword OCIUnicodeToCharSet(void *envhp, unsigned char *dst, size_t dstlen, const uint16_t *src, size_t srclen, size_t *rsize)
{
    size_t n = 0;
    for (size_t i = 0; i < srclen; i++) {
        unsigned c = src[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < srclen && src[i + 1] >= 0xDC00 && src[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (src[++i] - 0xDC00);
        unsigned char b[4];
        int k = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
        if (k == 1)
            b[0] = (unsigned char)c;
        else {
            for (int j = k - 1; j > 0; j--, c >>= 6)
                b[j] = 0x80 | (c & 0x3F);
            b[0] = (unsigned char)((0xF00 >> k) | c);
        }
        if (dst && n + k > dstlen)
            break;
        if (dst)
            memcpy(dst + n, b, k);
        n += k;
    }
    if (rsize)
        *rsize = n;
    return OCI_SUCCESS;
}

/* The session's number and date formats, which Mono parses the fetched numbers with. */
sword OCINlsGetInfo(void *hndl, void *errhp, char *bufp, unsigned buflen, uint16_t item)
{
    const char *v = item == 45 || item == 87 ? "." : item == 46 || item == 88 ? "," : item == 49 ? "DD-MON-RR" : "";
    snprintf(bufp, buflen, "%s", v);
    return OCI_SUCCESS;
}

sword OCIStmtPrepare(Stmt *stmtp, void *errhp, const char *stmt, uint32_t stmt_length, unsigned language, unsigned mode)
{
    char *text = malloc(stmt_length + 1), *err = NULL;
    if (!text)
        return fail(errhp, 1019, "unable to allocate memory in the user side");
    memcpy(text, stmt, stmt_length);
    text[stmt_length] = 0;
    free_stmt(stmtp);
    int rc = orasql_translate(text, &stmtp->sql, &stmtp->nsql, &err);
    stmtp->kind = orasql_stmt_type(text);
    free(text);
    if (rc != 0) {
        stmtp->sql = NULL;
        fail_sql(errhp, err);
        sqlite3_free(err);
        return OCI_ERROR;
    }
    return OCI_SUCCESS;
}

static Bind *find_bind(Stmt *s, const char *name)
{
    for (Bind *b = s->binds; b; b = b->next)
        if (sqlite3_stricmp(b->name, name) == 0)
            return b;
    return NULL;
}

/* The value is taken at once: Mono hands over managed memory that may move before the execution. */
sword OCIBindByName(Stmt *stmtp, Bind **bindpp, void *errhp, const char *placeholder, int32_t placeh_len, void *valuep,
                    int32_t value_sz, uint16_t dty, int16_t *indp, uint16_t *alenp, uint16_t *rcodep, uint32_t maxarr_len,
                    uint32_t *curelp, unsigned mode)
{
    const char *name = placeholder && placeholder[0] == ':' ? placeholder + 1 : placeholder ? placeholder : "";
    const unsigned char *v = valuep;
    Bind *b = find_bind(stmtp, name);
    if (!b) {
        b = alloc(H_BIND, sizeof(Bind));
        if (!b || !(b->name = strdup(name))) {
            free(b);
            return fail(errhp, 1019, "unable to allocate memory in the user side");
        }
        b->next = stmtp->binds;
        stmtp->binds = b;
    }
    free(b->data);
    b->data = NULL;
    b->kind = SQLITE_NULL;
    *bindpp = b;
    if ((indp && *indp == -1) || !v || value_sz <= 0)
        return OCI_SUCCESS;
    const void *data = v;
    int len = value_sz;
    switch (dty) {
    case T_STR:
        len = (int)strnlen((const char *)v, value_sz);
        /* fall through */
    case T_CHR: case T_AFC: case T_LNG:
        b->kind = SQLITE_TEXT;
        break;
    case T_LVC:
        b->kind = SQLITE_TEXT;
        memcpy(&len, v, 4);
        len = len < 0 || len > value_sz - 4 ? value_sz - 4 : len;
        data = v + 4;
        break;
    case T_VBI:
        b->kind = SQLITE_BLOB;
        len = v[0] | v[1] << 8;
        len = len > value_sz - 2 ? value_sz - 2 : len;
        data = v + 2;
        break;
    case T_BIN: case T_LBI:
        b->kind = SQLITE_BLOB;
        break;
    case T_DAT:
        b->kind = SQLITE_FLOAT;
        b->num = orasql_julian_from_date(v);
        return OCI_SUCCESS;
    case T_TIMESTAMP: /* bound by reference: the address of the descriptor */
        b->kind = SQLITE_FLOAT;
        b->num = (*(Stamp **)valuep)->julian;
        return OCI_SUCCESS;
    default:
        return fail(errhp, 3115, "unsupported network datatype or representation (%u)", dty);
    }
    if (b->kind == SQLITE_TEXT && len == 0) {
        b->kind = SQLITE_NULL; /* Oracle keeps an empty string as NULL */
        return OCI_SUCCESS;
    }
    if (!(b->data = malloc(len > 0 ? len : 1)))
        return fail(errhp, 1019, "unable to allocate memory in the user side");
    memcpy(b->data, data, len);
    b->len = len;
    return OCI_SUCCESS;
}

/* Oracle's 7-byte DATE of a stored value: a Julian day number, or a text such as 2024-05-01 10:20:30. */
static int date_of(sqlite3_value *v, unsigned char date[7])
{
    int t = sqlite3_value_type(v), y, mo, d, h = 0, mi = 0, s = 0;
    if (t == SQLITE_INTEGER || t == SQLITE_FLOAT) {
        double julian = sqlite3_value_double(v);
        if (julian < 1721425.5 || julian >= 5373484.5) /* not within the years 1 to 9999 */
            return 0;
        orasql_date_from_julian(julian, date);
        return 1;
    }
    const char *text = (const char *)sqlite3_value_text(v);
    char sep;
    if (t != SQLITE_TEXT || sscanf(text, "%d%c%d%*c%d %d:%d:%d", &y, &sep, &mo, &d, &h, &mi, &s) < 4 || (sep != '-' && sep != '/')
        || y < 1 || y > 9999 || mo < 1 || mo > 12 || d < 1 || d > 31 || h > 23 || mi > 59 || s > 59 || h < 0 || mi < 0 || s < 0)
        return 0;
    unsigned char out[7] = { (unsigned char)(y / 100 + 100), (unsigned char)(y % 100 + 100), (unsigned char)mo,
                             (unsigned char)d, (unsigned char)(h + 1), (unsigned char)(mi + 1), (unsigned char)(s + 1) };
    memcpy(date, out, 7);
    return 1;
}

/* A number as Mono parses it (no exponent), in at most 22 characters. */
static void number_text(sqlite3_value *v, char out[32])
{
    double x = sqlite3_value_double(v);
    if (sqlite3_value_type(v) == SQLITE_INTEGER)
        snprintf(out, 32, "%lld", (long long)sqlite3_value_int64(v));
    else if (x == floor(x) || fabs(x) >= 1e15)
        snprintf(out, 32, "%.0f", x);
    else {
        snprintf(out, 32, "%.15g", x);
        if (strchr(out, 'e')) {
            snprintf(out, 32, "%.18f", x);
            for (char *e = out + strlen(out) - 1; *e == '0' || *e == '.'; e--) {
                int dot = *e == '.';
                *e = 0;
                if (dot)
                    break;
            }
        }
    }
}

/* The text of a value as it is fetched into a character buffer. */
static const char *text_of(sqlite3_value *v, char num[32], int *len)
{
    int t = sqlite3_value_type(v);
    if (t == SQLITE_INTEGER || t == SQLITE_FLOAT) {
        number_text(v, num);
        *len = (int)strlen(num);
        return num;
    }
    const char *s = (const char *)sqlite3_value_text(v);
    *len = sqlite3_value_bytes(v);
    return s ? s : "";
}

static int has(const char *decl, const char *word)
{
    return decl && sqlite3_strlike(word, decl, 0) == 0;
}

/* Each column's name (upper case, as Oracle gives unquoted names), type, size, precision and scale. */
static int describe(Stmt *s, sqlite3_stmt *st)
{
    s->cols = calloc(s->ncol, sizeof(Column));
    s->defs = calloc(s->ncol, sizeof(Define *));
    if (!s->cols || !s->defs)
        return 0;
    for (int i = 0; i < s->ncol; i++) {
        Column *c = &s->cols[i];
        const char *decl = sqlite3_column_decltype(st, i);
        int dated = has(decl, "%DATE%") || has(decl, "%TIMESTAMP%");
        int text = 0, number = 0, blob = 0, nodate = 0, notnumber = 0, longest = 0, p = 0, sc = 0;
        for (int r = 0; r < s->nrows; r++) {
            sqlite3_value *v = s->rows[r * s->ncol + i];
            int t = sqlite3_value_type(v), len;
            char num[32];
            unsigned char date[7];
            text |= t == SQLITE_TEXT;
            number |= t == SQLITE_INTEGER || t == SQLITE_FLOAT;
            blob |= t == SQLITE_BLOB;
            if (dated && t != SQLITE_NULL && !date_of(v, date))
                nodate = 1;
            if (t == SQLITE_TEXT || t == SQLITE_BLOB)
                notnumber = 1;
            if (t == SQLITE_BLOB)
                len = sqlite3_value_bytes(v);
            else
                text_of(v, num, &len);
            if (len > longest)
                longest = len;
        }
        c->type = D_PARAM;
        c->name = strdup(sqlite3_column_name(st, i) ? sqlite3_column_name(st, i) : "");
        if (!c->name)
            return 0;
        for (char *n = c->name; *n; n++)
            if (*n >= 'a' && *n <= 'z')
                *n -= 32;
        if (decl && strchr(decl, '('))
            sscanf(strchr(decl, '('), "(%d,%d", &p, &sc);
        if (dated && !nodate)
            c->dty = T_DAT;
        else if (has(decl, "%BLOB%") || has(decl, "%RAW%") || (!decl && blob && !text && !number))
            c->dty = T_BIN;
        else if (!has(decl, "%CHAR%") && !has(decl, "%CLOB%") && !has(decl, "%TEXT%") && !has(decl, "%DATE%")
                 && (decl ? (has(decl, "%NUM%") || has(decl, "%INT%") || has(decl, "%DEC%") || has(decl, "%FLOA%")
                             || has(decl, "%REAL%") || has(decl, "%DOUB%")) && !notnumber
                          : number && !text && !blob))
            c->dty = T_NUM;
        else
            c->dty = T_CHR;
        if (c->dty == T_DAT)
            c->size = 7;
        else if (c->dty == T_NUM) {
            c->size = 22;
            c->prec = has(decl, "%INT%") ? 38 : p;
            c->scale = has(decl, "%INT%") || p ? sc : -127;
        } else {
            c->size = longest > p ? longest : p;
            c->size = c->size < 1 ? 1 : c->size > MAX_TEXT ? MAX_TEXT : c->size;
        }
    }
    return 1;
}

static int exec(sqlite3 *db, const char *sql, void *errhp)
{
    if (sqlite3_exec(db, sql, NULL, NULL, NULL) == SQLITE_OK)
        return 1;
    fail_sql(errhp, sqlite3_errmsg(db));
    return 0;
}

/* Runs the statement's SQLite statements in order, binding each by name; keeps the rows of the last that has columns. */
static int run(Stmt *s, Server *srv, void *errhp, int *began)
{
    sqlite3 *db = srv->db;
    for (int i = 0; i < s->nsql; i++) {
        sqlite3_stmt *st = NULL;
        if (sqlite3_prepare_v2(db, s->sql[i], -1, &st, NULL) != SQLITE_OK) {
            fail_sql(errhp, sqlite3_errmsg(db));
            return 0;
        }
        if (!st)
            continue; /* nothing but a comment */
        if (!sqlite3_stmt_readonly(st) && sqlite3_get_autocommit(db)) {
            /* writers take the write lock first, so that no two wait for each other */
            if (!exec(db, "BEGIN IMMEDIATE", errhp)) {
                sqlite3_finalize(st);
                return 0;
            }
            *began = !srv->trans;
        }
        for (int k = 1; k <= sqlite3_bind_parameter_count(st); k++) {
            const char *name = sqlite3_bind_parameter_name(st, k);
            Bind *b = name ? find_bind(s, name + 1) : NULL;
            int rc = !b ? SQLITE_RANGE
                   : b->kind == SQLITE_TEXT ? sqlite3_bind_text(st, k, b->data, b->len, SQLITE_TRANSIENT)
                   : b->kind == SQLITE_BLOB ? sqlite3_bind_blob(st, k, b->data, b->len, SQLITE_TRANSIENT)
                   : b->kind == SQLITE_FLOAT ? sqlite3_bind_double(st, k, b->num)
                   : sqlite3_bind_null(st, k);
            if (rc != SQLITE_OK) {
                sqlite3_finalize(st);
                fail(errhp, 1008, "not all variables bound (%s)", name ? name : "?");
                return 0;
            }
        }
        int ncol = sqlite3_column_count(st), rc, cap = 0;
        if (ncol > 0) {
            free_results(s);
            s->ncol = ncol;
        }
        while ((rc = sqlite3_step(st)) == SQLITE_ROW) {
            if (s->nrows == cap) {
                cap = cap ? cap * 2 : 16;
                sqlite3_value **rows = realloc(s->rows, (size_t)cap * ncol * sizeof *rows);
                if (!rows) {
                    rc = SQLITE_NOMEM;
                    break;
                }
                s->rows = rows;
            }
            for (int c = 0; c < ncol; c++)
                s->rows[s->nrows * ncol + c] = sqlite3_value_dup(sqlite3_column_value(st, c));
            s->nrows++;
        }
        if (rc != SQLITE_DONE) {
            fail_sql(errhp, rc == SQLITE_NOMEM ? "out of memory" : sqlite3_errmsg(db));
            sqlite3_finalize(st);
            return 0;
        }
        const char *sql = sqlite3_sql(st);
        while (*sql == ' ' || *sql == '\t' || *sql == '\r' || *sql == '\n' || *sql == '(')
            sql++;
        if (sqlite3_strnicmp(sql, "INSERT", 6) == 0 || sqlite3_strnicmp(sql, "UPDATE", 6) == 0
            || sqlite3_strnicmp(sql, "DELETE", 6) == 0 || sqlite3_strnicmp(sql, "REPLACE", 7) == 0)
            s->rowcount += sqlite3_changes(db);
        int ok = ncol == 0 || describe(s, st);
        sqlite3_finalize(st);
        if (!ok)
            return fail(errhp, 1019, "unable to allocate memory in the user side"), 0;
    }
    return 1;
}

sword OCIStmtExecute(Svc *svchp, Stmt *stmthp, void *errhp, uint32_t iters, uint32_t rowoff, void *snap_in, void *snap_out, unsigned mode)
{
    Server *srv = svchp ? svchp->srv : NULL;
    if (!srv || !srv->db || !stmthp || stmthp->type != H_STMT)
        return OCI_INVALID_HANDLE;
    if (!stmthp->sql)
        return fail(errhp, 24337, "statement handle not prepared");
    free_results(stmthp);
    stmthp->rowcount = 0;
    if ((mode & 0x10) && stmthp->kind != 1) /* describe only: nothing to describe */
        return OCI_SUCCESS;
    int began = 0, ok = run(stmthp, srv, errhp, &began);
    if (began && ok)
        ok = exec(srv->db, "COMMIT", errhp);
    if (began && !ok)
        sqlite3_exec(srv->db, "ROLLBACK", NULL, NULL, NULL);
    if (!ok)
        free_results(stmthp);
    else if (stmthp->kind == 1)
        stmthp->rowcount = 0; /* a query's row count is the number of rows fetched */
    return ok ? OCI_SUCCESS : OCI_ERROR;
}

sword OCIParamGet(const void *hndlp, unsigned htype, void *errhp, void **parmdpp, uint32_t pos)
{
    const Stmt *s = hndlp;
    if (!s || s->type != H_STMT || pos < 1 || (int)pos > s->ncol)
        return fail(errhp, 24334, "no descriptor for this position");
    *parmdpp = &s->cols[pos - 1];
    return OCI_SUCCESS;
}

sword OCIDefineByPos(Stmt *stmtp, Define **defnpp, void *errhp, uint32_t position, void *valuep, int32_t value_sz, uint16_t dty,
                     int16_t *indp, uint16_t *rlenp, uint16_t *rcodep, unsigned mode)
{
    if (position < 1 || (int)position > stmtp->ncol)
        return fail(errhp, 1007, "variable not in select list");
    Define *d = stmtp->defs[position - 1];
    if (!d && !(d = stmtp->defs[position - 1] = alloc(H_DEFINE, sizeof(Define))))
        return fail(errhp, 1019, "unable to allocate memory in the user side");
    d->buf = valuep;
    d->size = value_sz;
    d->dty = dty;
    d->ind = indp;
    d->rlen = rlenp;
    *defnpp = d;
    return OCI_SUCCESS;
}

/* One value into the buffer defined for it, as the type asked for. */
static void fetch_value(Define *d, sqlite3_value *v)
{
    int len = 0;
    if (d->ind)
        *d->ind = sqlite3_value_type(v) == SQLITE_NULL ? -1 : 0;
    if (sqlite3_value_type(v) != SQLITE_NULL && d->buf) {
        if (d->dty == T_DAT) {
            if (date_of(v, d->buf))
                len = 7;
            else if (d->ind)
                *d->ind = -1;
        } else if (d->dty == T_BIN || d->dty == T_LBI) {
            len = sqlite3_value_bytes(v);
            len = len > d->size ? d->size : len;
            memcpy(d->buf, sqlite3_value_blob(v), len);
        } else {
            char num[32];
            const char *s = text_of(v, num, &len);
            if (len > d->size || len > MAX_TEXT) {
                len = d->size < MAX_TEXT ? d->size : MAX_TEXT;
                while (len > 0 && (s[len] & 0xC0) == 0x80)
                    len--; /* not in the middle of a character */
            }
            memcpy(d->buf, s, len);
        }
    }
    if (d->rlen)
        *d->rlen = (uint16_t)len;
}

sword OCIStmtFetch(Stmt *stmtp, void *errhp, uint32_t nrows, uint16_t orientation, unsigned mode)
{
    if (!stmtp || stmtp->type != H_STMT)
        return OCI_INVALID_HANDLE;
    if (stmtp->cur >= stmtp->nrows)
        return OCI_NO_DATA;
    sqlite3_value **row = stmtp->rows + (size_t)stmtp->cur * stmtp->ncol;
    for (int i = 0; i < stmtp->ncol; i++)
        if (stmtp->defs[i])
            fetch_value(stmtp->defs[i], row[i]);
    stmtp->rowcount = ++stmtp->cur;
    return OCI_SUCCESS;
}

sword OCITransStart(Svc *svchp, void *errhp, unsigned timeout, unsigned flags)
{
    if (!svchp->srv)
        return OCI_INVALID_HANDLE;
    svchp->srv->trans = 1; /* the SQLite transaction begins with the first statement that writes */
    return OCI_SUCCESS;
}

static sword end_trans(Svc *svchp, void *errhp, const char *sql)
{
    Server *srv = svchp->srv;
    if (!srv || !srv->db)
        return OCI_INVALID_HANDLE;
    srv->trans = 0;
    if (!sqlite3_get_autocommit(srv->db) && !exec(srv->db, sql, errhp)) {
        sqlite3_exec(srv->db, "ROLLBACK", NULL, NULL, NULL);
        return OCI_ERROR;
    }
    return OCI_SUCCESS;
}

sword OCITransCommit(Svc *svchp, void *errhp, unsigned flags)
{
    return end_trans(svchp, errhp, "COMMIT");
}

sword OCITransRollback(Svc *svchp, void *errhp, unsigned flags)
{
    return end_trans(svchp, errhp, "ROLLBACK");
}

/* The TIMESTAMP descriptor that an OracleType.Timestamp parameter is bound through. */
void OCIDateTimeConstruct(void *hndl, void *err, Stamp *datetime, int16_t year, uint8_t month, uint8_t day, uint8_t hour,
                          uint8_t min, uint8_t sec, uint32_t fsec, const char *timezone, size_t timezone_length)
{
    unsigned char date[7] = { (unsigned char)(year / 100 + 100), (unsigned char)(year % 100 + 100), month, day,
                              (unsigned char)(hour + 1), (unsigned char)(min + 1), (unsigned char)(sec + 1) };
    datetime->julian = orasql_julian_from_date(date);
}

void OCIDateTimeGetDate(void *hndl, void *err, const Stamp *datetime, int16_t *year, uint8_t *month, uint8_t *day)
{
    unsigned char date[7];
    orasql_date_from_julian(datetime->julian, date);
    *year = (int16_t)((date[0] - 100) * 100 + date[1] - 100);
    *month = date[2];
    *day = date[3];
}

void OCIDateTimeGetTime(void *hndl, void *err, const Stamp *datetime, uint8_t *hour, uint8_t *min, uint8_t *sec, uint32_t *fsec)
{
    unsigned char date[7];
    orasql_date_from_julian(datetime->julian, date);
    *hour = date[4] - 1;
    *min = date[5] - 1;
    *sec = date[6] - 1;
    *fsec = 0;
}

sword OCICacheFree(void *envhp, void *errhp, void *stmthp)
{
    return OCI_SUCCESS;
}

/* What Mono imports and none of these paths calls (positional binds, LOB locators, intervals, ROWIDs, text dates). */
#define UNIMPLEMENTED(name, params, errhp) \
    sword name params { return fail(errhp, 3001, "unimplemented feature (" #name ")"); }
UNIMPLEMENTED(OCIBindByPos, (void *stmtp, void **bindpp, void *errhp), errhp)
UNIMPLEMENTED(OCILobClose, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobCopy, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobErase, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobGetChunkSize, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobGetLength, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobOpen, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobRead, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobTrim, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobWrite, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCILobCharSetForm, (void *svchp, void *errhp), errhp)
UNIMPLEMENTED(OCIDateTimeFromText, (void *hndl, void *errhp), errhp)
UNIMPLEMENTED(OCIDateTimeCheck, (void *hndl, void *errhp), errhp)
UNIMPLEMENTED(OCIIntervalGetDaySecond, (void *hndl, void *errhp), errhp)
UNIMPLEMENTED(OCIIntervalGetYearMonth, (void *hndl, void *errhp), errhp)
UNIMPLEMENTED(OCIRowidToChar, (void *rowid, void *outbfp, void *outbflp, void *errhp), errhp)
