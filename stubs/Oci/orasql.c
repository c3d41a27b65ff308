/*
 * Stand-in for an Oracle database (there is no Oracle server or client here): the SQL side.
 * An Oracle database is a SQLite file; this file opens and fills it, registers the Oracle
 * functions that the project's SQL calls, and translates Oracle SQL into SQLite SQL, only as far
 * as the statements that the project sends need (see orasql.h).
 *
 * DATE values are Julian day numbers (REAL), as SQLite's julianday() gives them.
 */
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <math.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>
#include "orasql.h"

/* ---------- dates ---------- */

static double jd_from_fields(int y, int mo, int d, int h, int mi, int s)
{
    int a = (14 - mo) / 12, yy = y + 4800 - a, mm = mo + 12 * a - 3;
    long jdn = d + (153 * mm + 2) / 5 + 365L * yy + yy / 4 - yy / 100 + yy / 400 - 32045;
    return jdn + (h - 12) / 24.0 + mi / 1440.0 + s / 86400.0;
}

static void fields_from_jd(double jd, int *y, int *mo, int *d, int *h, int *mi, int *s)
{
    double z = jd + 0.5;
    long jdn = (long)floor(z);
    long secs = lround((z - jdn) * 86400.0);
    if (secs >= 86400) { jdn++; secs -= 86400; }
    long a = jdn + 32044, b = (4 * a + 3) / 146097, c = a - 146097 * b / 4;
    long dd = (4 * c + 3) / 1461, e = c - 1461 * dd / 4, m = (5 * e + 2) / 153;
    *d = (int)(e - (153 * m + 2) / 5 + 1);
    *mo = (int)(m + 3 - 12 * (m / 10));
    *y = (int)(100 * b + dd - 4800 + m / 10);
    *h = (int)(secs / 3600); *mi = (int)(secs / 60 % 60); *s = (int)(secs % 60);
}

double orasql_julian_from_date(const unsigned char date[7])
{
    return jd_from_fields((date[0] - 100) * 100 + date[1] - 100, date[2], date[3],
                          date[4] - 1, date[5] - 1, date[6] - 1);
}

void orasql_date_from_julian(double julian, unsigned char date[7])
{
    int y, mo, d, h, mi, s;
    fields_from_jd(julian, &y, &mo, &d, &h, &mi, &s);
    date[0] = (unsigned char)(y / 100 + 100); date[1] = (unsigned char)(y % 100 + 100);
    date[2] = (unsigned char)mo; date[3] = (unsigned char)d;
    date[4] = (unsigned char)(h + 1); date[5] = (unsigned char)(mi + 1); date[6] = (unsigned char)(s + 1);
}

static struct tm local_now(void)
{
    time_t t = time(NULL);
    struct tm tm;
    localtime_r(&t, &tm);
    return tm;
}

/* ---------- Oracle functions ---------- */

static void f_sysdate(sqlite3_context *c, int n, sqlite3_value **v)
{
    struct tm tm = local_now();
    (void)n; (void)v;
    sqlite3_result_double(c, jd_from_fields(tm.tm_year + 1900, tm.tm_mon + 1, tm.tm_mday, tm.tm_hour, tm.tm_min, tm.tm_sec));
}

/* The format element at f (case-insensitive), or 0. */
static const char *date_elem(const char *f)
{
    static const char *el[] = { "YYYY", "RRRR", "HH24", "HH12", "YY", "RR", "MM", "DD", "HH", "MI", "SS", "AM", "PM", 0 };
    for (int i = 0; el[i]; i++)
        if (strncasecmp(f, el[i], strlen(el[i])) == 0)
            return el[i];
    return 0;
}

static int days_in_month(int y, int m)
{
    static const int dm[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    return m == 2 && ((y % 4 == 0 && y % 100 != 0) || y % 400 == 0) ? 29 : dm[m - 1];
}

/* to_date(text[, fmt]): Oracle's rules as far as the project needs them: punctuation in the text
   may stand for any punctuation of the format, numbers may be shorter than their element, and the
   text may end before the format (the rest is 0; an absent year, month or day is this one's). */
static void f_to_date(sqlite3_context *c, int n, sqlite3_value **v)
{
    if (sqlite3_value_type(v[0]) == SQLITE_NULL) return;
    if (sqlite3_value_type(v[0]) == SQLITE_FLOAT || sqlite3_value_type(v[0]) == SQLITE_INTEGER) {
        sqlite3_result_double(c, sqlite3_value_double(v[0]));
        return;
    }
    const char *s = (const char *)sqlite3_value_text(v[0]);
    const char *f = n > 1 && sqlite3_value_type(v[1]) != SQLITE_NULL ? (const char *)sqlite3_value_text(v[1]) : "YYYY-MM-DD HH24:MI:SS";
    struct tm tm = local_now();
    int y = tm.tm_year + 1900, mo = tm.tm_mon + 1, d = 1, h = 0, mi = 0, sec = 0, pm = -1, h12 = 0;
    while (*s == ' ') s++;
    while (*f && *s) {
        const char *e = date_elem(f);
        if (!e) {
            if (*f == '"') {                          /* quoted text in the format */
                const char *q = strchr(f + 1, '"');
                size_t len = q ? (size_t)(q - f - 1) : strlen(f + 1);
                if (strncmp(s, f + 1, len) != 0) goto nomatch;
                s += len; f += len + (q ? 2 : 1);
            } else if (isalnum((unsigned char)*f)) {
                goto nomatch;
            } else {                                  /* punctuation: any run of it */
                f++;
                while (*s && !isalnum((unsigned char)*s)) s++;
            }
            continue;
        }
        f += strlen(e);
        if (e[0] == 'A' || e[0] == 'P') {
            if (strncasecmp(s, "AM", 2) == 0) pm = 0;
            else if (strncasecmp(s, "PM", 2) == 0) pm = 1;
            else goto nomatch;
            s += 2;
            continue;
        }
        int width = (e[0] == 'Y' || e[0] == 'R') ? (int)strlen(e) : 2, val = 0, k = 0;
        while (k < width && isdigit((unsigned char)s[k])) val = val * 10 + (s[k++] - '0');
        if (k == 0) { sqlite3_result_error(c, "ORA-01858: a non-numeric character was found where a numeric was expected", -1); return; }
        s += k;
        switch (e[0]) {
        case 'Y': case 'R': y = width == 4 || k > 2 ? val : (e[0] == 'R' && val >= 50 ? 1900 : 2000) + val; break;
        case 'M': if (e[1] == 'M') mo = val; else mi = val; break;
        case 'D': d = val; break;
        case 'H': h = val; h12 = strcmp(e, "HH24") != 0; break;
        case 'S': sec = val; break;
        }
    }
    while (*s == ' ') s++;
    if (*s) { sqlite3_result_error(c, "ORA-01830: date format picture ends before converting entire input string", -1); return; }
    if (h12) {
        if (h < 1 || h > 12) { sqlite3_result_error(c, "ORA-01849: hour must be between 1 and 12", -1); return; }
        h = h % 12 + (pm == 1 ? 12 : 0);
    }
    if (mo < 1 || mo > 12) { sqlite3_result_error(c, "ORA-01843: not a valid month", -1); return; }
    if (d < 1 || d > days_in_month(y, mo)) { sqlite3_result_error(c, "ORA-01847: day of month must be between 1 and last day of month", -1); return; }
    if (h > 23) { sqlite3_result_error(c, "ORA-01850: hour must be between 0 and 23", -1); return; }
    if (mi > 59) { sqlite3_result_error(c, "ORA-01851: minutes must be between 0 and 59", -1); return; }
    if (sec > 59) { sqlite3_result_error(c, "ORA-01852: seconds must be between 0 and 59", -1); return; }
    sqlite3_result_double(c, jd_from_fields(y, mo, d, h, mi, sec));
    return;
nomatch:
    sqlite3_result_error(c, "ORA-01861: literal does not match format string", -1);
}

/* A number as Oracle writes it: no trailing zeros, no leading 0 before the point. */
static void number_text(double x, char *out, size_t size)
{
    if (x == floor(x) && fabs(x) < 1e15) {
        snprintf(out, size, "%lld", (long long)x);
        return;
    }
    snprintf(out, size, "%.15g", x);
    char *p = strstr(out, "0.");
    if (p && (p == out || (p == out + 1 && out[0] == '-')))
        memmove(p, p + 1, strlen(p));
}

/* to_char(date, fmt) for a Julian day and a date format; to_char(number) as text. */
static void f_to_char(sqlite3_context *c, int n, sqlite3_value **v)
{
    char buf[256];
    int t = sqlite3_value_type(v[0]);
    if (t == SQLITE_NULL) return;
    if (t == SQLITE_TEXT || t == SQLITE_BLOB) {
        sqlite3_result_value(c, v[0]);
        return;
    }
    if (n < 2 || sqlite3_value_type(v[1]) == SQLITE_NULL) {
        number_text(sqlite3_value_double(v[0]), buf, sizeof buf);
        sqlite3_result_text(c, buf, -1, SQLITE_TRANSIENT);
        return;
    }
    int y, mo, d, h, mi, s;
    fields_from_jd(sqlite3_value_double(v[0]), &y, &mo, &d, &h, &mi, &s);
    const char *f = (const char *)sqlite3_value_text(v[1]);
    size_t o = 0;
    while (*f && o < sizeof buf - 8) {
        const char *e = date_elem(f);
        if (!e) {
            if (*f == '"') {
                for (f++; *f && *f != '"' && o < sizeof buf - 8; f++) buf[o++] = *f;
                if (*f) f++;
            } else {
                buf[o++] = *f++;
            }
            continue;
        }
        f += strlen(e);
        switch (e[0]) {
        case 'Y': case 'R': o += sprintf(buf + o, strlen(e) == 4 ? "%04d" : "%02d", strlen(e) == 4 ? y : y % 100); break;
        case 'M': o += sprintf(buf + o, "%02d", e[1] == 'M' ? mo : mi); break;
        case 'D': o += sprintf(buf + o, "%02d", d); break;
        case 'H': o += sprintf(buf + o, "%02d", strcmp(e, "HH24") == 0 ? h : (h + 11) % 12 + 1); break;
        case 'S': o += sprintf(buf + o, "%02d", s); break;
        default: o += sprintf(buf + o, "%s", h < 12 ? "AM" : "PM"); break;
        }
    }
    sqlite3_result_text(c, buf, (int)o, SQLITE_TRANSIENT);
}

static void f_to_number(sqlite3_context *c, int n, sqlite3_value **v)
{
    (void)n;
    int t = sqlite3_value_type(v[0]);
    if (t == SQLITE_NULL) return;
    if (t == SQLITE_INTEGER || t == SQLITE_FLOAT) { sqlite3_result_value(c, v[0]); return; }
    const char *s = (const char *)sqlite3_value_text(v[0]);
    char *end;
    double x = strtod(s, &end);
    while (*end == ' ') end++;
    if (end == s || *end) { sqlite3_result_error(c, "ORA-01722: invalid number", -1); return; }
    if (x == floor(x) && fabs(x) < 9e15) sqlite3_result_int64(c, (sqlite3_int64)x);
    else sqlite3_result_double(c, x);
}

/* ceil and floor of a number that date arithmetic left a hair off a whole one (Oracle's dates
   subtract exactly: (b - a) * 24 * 60 of 90 minutes is 90, not 90.0000001) */
static void f_ceil_floor(sqlite3_context *c, int n, sqlite3_value **v)
{
    (void)n;
    if (sqlite3_value_type(v[0]) == SQLITE_NULL) return;
    double x = sqlite3_value_double(v[0]), r = nearbyint(x);
    if (fabs(x - r) > 1e-6) r = sqlite3_user_data(c) ? ceil(x) : floor(x);
    if (fabs(r) < 9e15) sqlite3_result_int64(c, (sqlite3_int64)r);
    else sqlite3_result_double(c, r);
}

static void f_nvl(sqlite3_context *c, int n, sqlite3_value **v)
{
    (void)n;
    sqlite3_result_value(c, sqlite3_value_type(v[0]) != SQLITE_NULL ? v[0] : v[1]);
}

static void f_nvl2(sqlite3_context *c, int n, sqlite3_value **v)
{
    (void)n;
    sqlite3_result_value(c, sqlite3_value_type(v[0]) != SQLITE_NULL ? v[1] : v[2]);
}

/* decode(expr, search1, result1, ..., [default]); NULL matches NULL, as in Oracle. */
static void f_decode(sqlite3_context *c, int n, sqlite3_value **v)
{
    int i, a = sqlite3_value_type(v[0]);
    for (i = 1; i + 1 < n; i += 2) {
        int b = sqlite3_value_type(v[i]);
        if (a == SQLITE_NULL || b == SQLITE_NULL ? a == b
            : a != SQLITE_TEXT && b != SQLITE_TEXT ? sqlite3_value_double(v[0]) == sqlite3_value_double(v[i])
            : strcmp((const char *)sqlite3_value_text(v[0]), (const char *)sqlite3_value_text(v[i])) == 0)
            break;
    }
    if (i + 1 < n) sqlite3_result_value(c, v[i + 1]);
    else if (n % 2 == 0) sqlite3_result_value(c, v[n - 1]);
}

/* Characters of UTF-8 text up to byte length len. */
static int utf8_chars(const unsigned char *s, int len)
{
    int k = 0;
    for (int i = 0; i < len; i++) if ((s[i] & 0xC0) != 0x80) k++;
    return k;
}

/* Byte offset of character number ch (0-based) of s. */
static int utf8_offset(const unsigned char *s, int len, int ch)
{
    int i = 0;
    while (i < len && ch > 0) {
        i++;
        while (i < len && (s[i] & 0xC0) == 0x80) i++;
        ch--;
    }
    return i;
}

/* length(''), Oracle's NULL, is NULL. */
static void f_length(sqlite3_context *c, int n, sqlite3_value **v)
{
    (void)n;
    if (sqlite3_value_type(v[0]) == SQLITE_NULL) return;
    const unsigned char *s = sqlite3_value_text(v[0]);
    int len = sqlite3_value_bytes(v[0]);
    if (len > 0) sqlite3_result_int(c, utf8_chars(s, len));
}

/* substr(s, pos[, len]): pos 0 is 1, a negative pos counts from the end. */
static void f_substr(sqlite3_context *c, int n, sqlite3_value **v)
{
    if (sqlite3_value_type(v[0]) == SQLITE_NULL || sqlite3_value_type(v[1]) == SQLITE_NULL) return;
    const unsigned char *s = sqlite3_value_text(v[0]);
    int bytes = sqlite3_value_bytes(v[0]), chars = utf8_chars(s, bytes);
    int pos = (int)sqlite3_value_int64(v[1]);
    int cnt = n > 2 ? (int)sqlite3_value_int64(v[2]) : chars;
    if (n > 2 && sqlite3_value_type(v[2]) == SQLITE_NULL) return;
    if (pos == 0) pos = 1;
    if (pos < 0) pos = chars + pos + 1;
    if (pos < 1 || pos > chars || cnt < 1) return;
    if (cnt > chars - pos + 1) cnt = chars - pos + 1;
    int a = utf8_offset(s, bytes, pos - 1), b = utf8_offset(s, bytes, pos - 1 + cnt);
    sqlite3_result_text(c, (const char *)s + a, b - a, SQLITE_TRANSIENT);
}

/* instr(s, sub[, pos[, occurrence]]): 1-based; a negative pos searches backwards from the end. */
static void f_instr(sqlite3_context *c, int n, sqlite3_value **v)
{
    for (int i = 0; i < n; i++) if (sqlite3_value_type(v[i]) == SQLITE_NULL) return;
    const unsigned char *s = sqlite3_value_text(v[0]);
    const char *sub = (const char *)sqlite3_value_text(v[1]);
    int bytes = sqlite3_value_bytes(v[0]), chars = utf8_chars(s, bytes), sl = (int)strlen(sub);
    int pos = n > 2 ? (int)sqlite3_value_int64(v[2]) : 1, occ = n > 3 ? (int)sqlite3_value_int64(v[3]) : 1;
    if (pos == 0 || occ < 1 || sl == 0) { sqlite3_result_int(c, 0); return; }
    int step = pos > 0 ? 1 : -1, ch = pos > 0 ? pos - 1 : chars + pos;
    for (; ch >= 0 && ch < chars; ch += step) {
        int off = utf8_offset(s, bytes, ch);
        if (off + sl <= bytes && memcmp(s + off, sub, sl) == 0 && --occ == 0) {
            sqlite3_result_int(c, ch + 1);
            return;
        }
    }
    sqlite3_result_int(c, 0);
}

/* Sequences: a row of orasql_sequence each. CURRVAL is the last NEXTVAL of the session, and the
   session is the process: the program opens a connection for each statement, Mono's pool hands it
   any of its open ones, and it reads CURRVAL on another connection after an insert, in the same
   request or a later one (331's GetNewPlanId), as from a pool that holds one Oracle session. */
typedef struct SeqVal { struct SeqVal *next; sqlite3_int64 value; char name[1]; } SeqVal;
static SeqVal *session;
static pthread_mutex_t session_lock = PTHREAD_MUTEX_INITIALIZER;

static void f_nextval(sqlite3_context *c, int n, sqlite3_value **v)
{
    const char *name = (const char *)sqlite3_value_text(v[0]);
    sqlite3_stmt *st;
    char msg[300];
    (void)n;
    if (sqlite3_prepare_v2(sqlite3_context_db_handle(c),
            "UPDATE orasql_sequence SET value = value + step WHERE name = ?1 RETURNING value", -1, &st, 0) != SQLITE_OK) {
        sqlite3_result_error(c, sqlite3_errmsg(sqlite3_context_db_handle(c)), -1);
        return;
    }
    sqlite3_bind_text(st, 1, name, -1, SQLITE_TRANSIENT);
    int rc = sqlite3_step(st);
    if (rc != SQLITE_ROW) {
        if (rc == SQLITE_DONE) snprintf(msg, sizeof msg, "ORA-02289: sequence %s does not exist", name);
        else snprintf(msg, sizeof msg, "%s", sqlite3_errmsg(sqlite3_context_db_handle(c)));
        sqlite3_finalize(st);
        sqlite3_result_error(c, msg, -1);
        return;
    }
    sqlite3_int64 val = sqlite3_column_int64(st, 0);
    while (sqlite3_step(st) == SQLITE_ROW) {}
    sqlite3_finalize(st);
    SeqVal *sv;
    pthread_mutex_lock(&session_lock);
    for (sv = session; sv && strcmp(sv->name, name) != 0; sv = sv->next) {}
    if (!sv) {
        sv = malloc(sizeof *sv + strlen(name));
        strcpy(sv->name, name);
        sv->next = session;
        session = sv;
    }
    sv->value = val;
    pthread_mutex_unlock(&session_lock);
    sqlite3_result_int64(c, val);
}

static void f_currval(sqlite3_context *c, int n, sqlite3_value **v)
{
    const char *name = (const char *)sqlite3_value_text(v[0]);
    char msg[300];
    (void)n;
    pthread_mutex_lock(&session_lock);
    SeqVal *sv;
    for (sv = session; sv && strcmp(sv->name, name) != 0; sv = sv->next) {}
    sqlite3_int64 val = sv ? sv->value : 0;
    pthread_mutex_unlock(&session_lock);
    if (sv) { sqlite3_result_int64(c, val); return; }
    snprintf(msg, sizeof msg, "ORA-08002: sequence %s.CURRVAL is not yet defined in this session", name);
    sqlite3_result_error(c, msg, -1);
}

static int register_functions(sqlite3 *db)
{
    static const struct { const char *name; int n; void (*f)(sqlite3_context *, int, sqlite3_value **); } fn[] = {
        { "sysdate", 0, f_sysdate }, { "to_date", 1, f_to_date }, { "to_date", 2, f_to_date },
        { "to_char", 1, f_to_char }, { "to_char", 2, f_to_char }, { "to_number", 1, f_to_number },
        { "nvl", 2, f_nvl }, { "nvl2", 3, f_nvl2 }, { "decode", -1, f_decode }, { "length", 1, f_length },
        { "substr", 2, f_substr }, { "substr", 3, f_substr },
        { "instr", 2, f_instr }, { "instr", 3, f_instr }, { "instr", 4, f_instr }, { 0, 0, 0 } };
    int rc = SQLITE_OK;
    for (int i = 0; fn[i].name && rc == SQLITE_OK; i++)
        rc = sqlite3_create_function(db, fn[i].name, fn[i].n, SQLITE_UTF8, 0, fn[i].f, 0, 0);
    if (rc == SQLITE_OK) rc = sqlite3_create_function(db, "ceil", 1, SQLITE_UTF8, (void *)1, f_ceil_floor, 0, 0);
    if (rc == SQLITE_OK) rc = sqlite3_create_function(db, "floor", 1, SQLITE_UTF8, 0, f_ceil_floor, 0, 0);
    if (rc == SQLITE_OK) rc = sqlite3_create_function(db, "currval", 1, SQLITE_UTF8, 0, f_currval, 0, 0);
    if (rc == SQLITE_OK) rc = sqlite3_create_function(db, "nextval", 1, SQLITE_UTF8, 0, f_nextval, 0, 0);
    return rc;
}

/* ---------- translation ---------- */

enum { T_WS, T_STR, T_QID, T_BIND, T_NUM, T_ID, T_OP };
typedef struct { int type; const char *s; int n; } Tok;
typedef struct { char *p; size_t n, cap; } Buf;

static void put(Buf *b, const char *s, size_t n)
{
    if (b->n + n + 1 > b->cap) {
        b->cap = (b->n + n + 1) * 2;
        b->p = realloc(b->p, b->cap);
    }
    memcpy(b->p + b->n, s, n);
    b->n += n;
    b->p[b->n] = 0;
}

static void puts_(Buf *b, const char *s) { put(b, s, strlen(s)); }

static void putf(Buf *b, const char *fmt, ...)
{
    char tmp[512];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(tmp, sizeof tmp, fmt, ap);
    va_end(ap);
    puts_(b, tmp);
}

static int idchar(unsigned char ch) { return isalnum(ch) || ch == '_' || ch == '$' || ch == '#' || ch >= 0x80; }

static Tok *tokenize(const char *s, int *count)
{
    int cap = 64, n = 0;
    Tok *t = malloc(cap * sizeof *t);
    while (*s) {
        const char *p = s;
        int type;
        if (isspace((unsigned char)*p)) {
            while (isspace((unsigned char)*p)) p++;
            type = T_WS;
        } else if (p[0] == '-' && p[1] == '-') {
            while (*p && *p != '\n') p++;
            type = T_WS;
        } else if (p[0] == '/' && p[1] == '*') {
            const char *e = strstr(p + 2, "*/");
            p = e ? e + 2 : p + strlen(p);
            type = T_WS;
        } else if (*p == '\'' || ((*p == 'N' || *p == 'n') && p[1] == '\'')) {
            p += *p == '\'' ? 1 : 2;
            while (*p && !(*p == '\'' && p[1] != '\'')) p += *p == '\'' ? 2 : 1;
            if (*p) p++;
            type = T_STR;
        } else if (*p == '"') {
            const char *e = strchr(p + 1, '"');
            p = e ? e + 1 : p + strlen(p);
            type = T_QID;
        } else if (*p == ':' && idchar((unsigned char)p[1 + strspn(p + 1, " ")])) {   /* Oracle takes ": name" as :name too */
            for (p += 1 + strspn(p + 1, " "); idchar((unsigned char)*p); p++) {}
            type = T_BIND;
        } else if (isdigit((unsigned char)*p) || (*p == '.' && isdigit((unsigned char)p[1]))) {
            while (isdigit((unsigned char)*p) || *p == '.') p++;
            if ((*p == 'e' || *p == 'E') && (isdigit((unsigned char)p[1]) || ((p[1] == '+' || p[1] == '-') && isdigit((unsigned char)p[2]))))
                for (p += 2; isdigit((unsigned char)*p); p++) {}
            type = T_NUM;
        } else if (idchar((unsigned char)*p)) {
            while (idchar((unsigned char)*p)) p++;
            type = T_ID;
        } else {
            static const char *two[] = { "||", "<>", "!=", "<=", ">=", ":=", "=>", 0 };
            p++;
            for (int i = 0; two[i]; i++)
                if (s[0] == two[i][0] && s[1] == two[i][1]) { p = s + 2; break; }
            type = T_OP;
        }
        if (n + 1 == cap) t = realloc(t, (cap *= 2) * sizeof *t);
        t[n].type = type; t[n].s = s; t[n].n = (int)(p - s);
        n++;
        s = p;
    }
    t[n].type = T_WS; t[n].s = s; t[n].n = 0;   /* an end that lookahead may read */
    *count = n;
    return t;
}

static int is(const Tok *t, const char *word)
{
    return (t->type == T_ID || t->type == T_OP) && (int)strlen(word) == t->n && strncasecmp(t->s, word, t->n) == 0;
}

/* Next significant token at or after i (b when none), previous before i (-1 when none, below a). */
static int nx(const Tok *t, int i, int b) { while (i < b && t[i].type == T_WS) i++; return i < b ? i : b; }
static int pv(const Tok *t, int i, int a) { for (i--; i >= a && t[i].type == T_WS; i--) {} return i >= a ? i : -1; }

static int match_close(const Tok *t, int i, int b)
{
    for (int d = 0; i < b; i++) {
        if (is(&t[i], "(")) d++;
        else if (is(&t[i], ")") && --d == 0) return i;
    }
    return b - 1;
}

static int match_open(const Tok *t, int i, int a)
{
    for (int d = 0; i >= a; i--) {
        if (is(&t[i], ")")) d++;
        else if (is(&t[i], "(") && --d == 0) return i;
    }
    return a;
}

/* Words after which a name is not an alias, and before which a "(" is not a function call. */
static int keyword(const Tok *t)
{
    static const char *kw[] = { "SELECT", "FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "MINUS",
        "INTERSECT", "JOIN", "LEFT", "RIGHT", "INNER", "OUTER", "FULL", "CROSS", "ON", "SET", "AND", "OR",
        "NOT", "IN", "EXISTS", "WHEN", "THEN", "ELSE", "END", "CASE", "AS", "BY", "VALUES", "IS", "LIKE",
        "BETWEEN", "INTO", "CONNECT", "START", "RETURN", 0 };
    if (t->type != T_ID) return 0;
    for (int i = 0; kw[i]; i++) if (is(t, kw[i])) return 1;
    return 0;
}

static void put_upper_name(Buf *b, const Tok *t)
{
    if (t->type == T_QID) { put(b, t->s + 1, t->n - 2); return; }
    for (int i = 0; i < t->n; i++) { char ch = (char)toupper((unsigned char)t->s[i]); put(b, &ch, 1); }
}

static const char USER_TAB_COLUMNS[] =
    "(SELECT upper(m.name) AS table_name, upper(p.name) AS column_name, "
    "upper(trim(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END)) AS data_type, "
    "CASE WHEN p.\"notnull\" OR p.pk THEN 'N' ELSE 'Y' END AS nullable, p.cid + 1 AS column_id "
    "FROM sqlite_schema m, pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name NOT LIKE 'orasql%')";

/* CREATE SEQUENCE name [START WITH n] [INCREMENT BY n] ... and DROP SEQUENCE name. */
static void sequence_stmt(const Tok *t, int a, int b, int create, Buf *o)
{
    int i = nx(t, a, b), name;
    while (!is(&t[i], "SEQUENCE")) i = nx(t, i + 1, b);
    name = nx(t, i + 1, b);
    if (is(&t[nx(t, name + 1, b)], ".")) name = nx(t, nx(t, name + 1, b) + 1, b);
    if (!create) {
        puts_(o, "DELETE FROM orasql_sequence WHERE name = '");
        put_upper_name(o, &t[name]);
        puts_(o, "'");
        return;
    }
    long long start = 1, step = 1;
    for (i = nx(t, name + 1, b); i < b; i = nx(t, i + 1, b)) {
        int j = nx(t, nx(t, i + 1, b) + 1, b), neg = j < b && is(&t[j], "-");
        if (neg) j = nx(t, j + 1, b);
        if (j >= b || t[j].type != T_NUM) continue;
        if (is(&t[i], "START")) start = (neg ? -1 : 1) * atoll(t[j].s);
        else if (is(&t[i], "INCREMENT")) step = (neg ? -1 : 1) * atoll(t[j].s);
    }
    puts_(o, "INSERT OR REPLACE INTO orasql_sequence (name, value, step) VALUES ('");
    put_upper_name(o, &t[name]);
    putf(o, "', %lld, %lld)", start - step, step);
}

/* Marks the operands of each || that may be NULL, to be wrapped in ifnull(x, ''): Oracle's || takes
   NULL as ''. pre[i]/post[i] count the "ifnull(" before and ", '')" after token i. */
static void mark_concat(const Tok *t, int a, int b, int *pre, int *post)
{
    for (int i = a; i < b; i++) {
        if (!is(&t[i], "||")) continue;
        int j = pv(t, i, a), s = j;
        if (j >= 0 && t[j].type != T_STR && t[j].type != T_NUM && !is(&t[j], "END")) {
            if (is(&t[j], ")")) {
                s = match_open(t, j, a);
                int f = pv(t, s, a);
                if (f >= 0 && t[f].type == T_ID && !keyword(&t[f])) s = f;
            }
            while (s - 2 >= a && is(&t[s - 1], ".") && (t[s - 2].type == T_ID || t[s - 2].type == T_QID)) s -= 2;
            if (s >= a && !(pre[s] && post[j]) && (t[s].type == T_ID || t[s].type == T_QID || t[s].type == T_BIND || is(&t[s], "("))) {
                pre[s]++;
                post[j]++;
            }
        }
        int k = nx(t, i + 1, b), e = k;
        if (k >= b || t[k].type == T_STR || t[k].type == T_NUM) continue;
        if (t[k].type == T_ID || t[k].type == T_QID) {
            while (e + 2 < b && is(&t[e + 1], ".") && (t[e + 2].type == T_ID || t[e + 2].type == T_QID)) e += 2;
            int f = nx(t, e + 1, b);
            if (f < b && is(&t[f], "(") && !keyword(&t[k])) e = match_close(t, f, b);
        } else if (is(&t[k], "(")) {
            e = match_close(t, k, b);
        } else if (t[k].type != T_BIND) {
            continue;
        }
        pre[k]++;
        post[e]++;
    }
}

/* Oracle sorts NULL after every value: last going up, first going down. */
static const char *nulls_order(int state) { return state == 1 ? " NULLS LAST" : state == 2 ? " NULLS FIRST" : ""; }

/* Translates the statement t[a..b) into o (left empty when there is nothing to run). */
static void translate_stmt(const Tok *t, int a, int b, Buf *o)
{
    int first = nx(t, a, b), second = nx(t, first + 1, b), third = nx(t, second + 1, b);
    if (first >= b || is(&t[first], "COMMENT") || is(&t[first], "COMMIT"))
        return;
    if (is(&t[first], "CREATE") && (is(&t[second], "SEQUENCE") || (is(&t[second], "OR") && is(&t[nx(t, third + 1, b)], "SEQUENCE")))) {
        sequence_stmt(t, a, b, 1, o);
        return;
    }
    if (is(&t[first], "DROP") && is(&t[second], "SEQUENCE")) {
        sequence_stmt(t, a, b, 0, o);
        return;
    }
    int createTable = is(&t[first], "CREATE") && is(&t[second], "TABLE");
    int dml = is(&t[first], "UPDATE") || is(&t[first], "DELETE");
    int *pre = calloc(b + 1, sizeof(int)), *post = calloc(b + 1, sizeof(int));
    int depth = 0, fromList[64] = { 0 }, limit[64] = { 0 }, inSet = 0, setTarget = 0, columnsSeen = 0;
    int orderBy[64] = { 0 };   /* in an ORDER BY: 1, 2 after DESC, 3 after NULLS */
    mark_concat(t, a, b, pre, post);
    for (int i = a; i < b;) {
        const Tok *c = &t[i];
        int e = i + 1, p = pv(t, i, a), q = nx(t, i + 1, b);
        int afterDefault = p >= 0 && is(&t[p], "DEFAULT");
        Buf x = { 0 };
        if (c->type == T_WS) {
            if (c->s[0] == '-' || c->s[0] == '/') puts_(&x, " ");   /* a comment */
            else put(&x, c->s, c->n);
        } else if (c->type == T_STR) {
            if (c->n == 2) puts_(&x, "NULL");              /* '' is NULL in Oracle */
            else if (c->s[0] == '\'') put(&x, c->s, c->n);
            else put(&x, c->s + 1, c->n - 1);
        } else if (c->type == T_BIND && !idchar((unsigned char)c->s[1])) {
            puts_(&x, ":");
            put(&x, c->s + 1 + strspn(c->s + 1, " "), c->n - 1 - strspn(c->s + 1, " "));
        } else if (is(c, "(")) {
            if (depth < 63) depth++;
            fromList[depth] = limit[depth] = orderBy[depth] = 0;
            puts_(&x, "(");
        } else if (is(c, ")")) {
            if (orderBy[depth]) puts_(&x, nulls_order(orderBy[depth]));
            if (limit[depth]) putf(&x, " LIMIT %d", limit[depth]);
            puts_(&x, ")");
            if (depth > 0) depth--;
            if (createTable && depth == 0 && !columnsSeen) {
                columnsSeen = 1;
                if (q < b && !is(&t[q], "AS")) e = b;      /* storage clauses */
            }
        } else if (is(c, ",")) {
            if (inSet && depth == 0) setTarget = 1;
            if (orderBy[depth]) { puts_(&x, nulls_order(orderBy[depth])); orderBy[depth] = 1; }
            puts_(&x, ",");
        } else if (c->type == T_ID || c->type == T_QID) {
            int parts[3] = { i, -1, -1 }, np = 1;
            while (np < 3 && parts[np - 1] + 2 < b && is(&t[parts[np - 1] + 1], ".")
                   && (t[parts[np - 1] + 2].type == T_ID || t[parts[np - 1] + 2].type == T_QID)) {
                parts[np] = parts[np - 1] + 2;
                np++;
            }
            int last = parts[np - 1];
            int tablePos = p >= 0 && (is(&t[p], "FROM") || is(&t[p], "JOIN") || is(&t[p], "INTO") || is(&t[p], "UPDATE")
                                      || is(&t[p], "TABLE") || (is(&t[p], ",") && fromList[depth]));
            e = last + 1;
            if (np > 1 && (is(&t[last], "NEXTVAL") || is(&t[last], "CURRVAL"))) {
                puts_(&x, afterDefault ? "(" : "");
                puts_(&x, is(&t[last], "NEXTVAL") ? "nextval('" : "currval('");
                put_upper_name(&x, &t[parts[np - 2]]);
                puts_(&x, afterDefault ? "'))" : "')");
            } else if (np > 1 && (np == 3 || tablePos || setTarget)) {
                put(&x, t[parts[1]].s, t[last].s + t[last].n - t[parts[1]].s);   /* the owner (or alias) dropped */
            } else if (np > 1) {
                put(&x, c->s, t[last].s + t[last].n - c->s);
            } else if ((is(c, "SYSDATE") || is(c, "SYSTIMESTAMP") || is(c, "CURRENT_DATE")) && !(q < b && is(&t[q], "("))) {
                puts_(&x, afterDefault ? "(sysdate())" : "sysdate()");
            } else if (is(c, "FROM") && q < b && is(&t[q], "DUAL") && !(q + 1 < b && is(&t[q + 1], "."))) {
                e = q + 1;                                  /* SQLite selects without FROM */
            } else if (is(c, "USER_TAB_COLUMNS")) {
                puts_(&x, USER_TAB_COLUMNS);
                if (!(q < b && (t[q].type == T_ID || t[q].type == T_QID) && !keyword(&t[q])))
                    puts_(&x, " AS user_tab_columns");
            } else if (is(c, "MINUS")) {
                puts_(&x, "EXCEPT");
                fromList[depth] = 0;
            } else if ((is(c, "AND") || is(c, "WHERE")) && q < b && is(&t[q], "ROWNUM")) {
                int op = nx(t, q + 1, b), num = nx(t, op + 1, b), nxt = nx(t, num + 1, b);
                if (num < b && t[num].type == T_NUM && (is(&t[op], "<") || is(&t[op], "<=") || is(&t[op], "="))) {
                    limit[depth] = atoi(t[num].s) - (is(&t[op], "<") ? 1 : 0);
                    e = num + 1;
                    if (is(c, "WHERE")) {
                        fromList[depth] = 0;
                        if (nxt < b && is(&t[nxt], "AND")) { puts_(&x, "WHERE"); e = nxt + 1; }
                    }
                } else {
                    put(&x, c->s, c->n);
                }
            } else if (is(c, "ROWNUM")) {
                puts_(&x, "CAST(row_number() OVER () AS NUMERIC)");   /* a row's number in a select list, compared as a number */
            } else if (is(c, "DATE") && q < b && t[q].type == T_STR) {
                puts_(&x, "to_date(");
                put(&x, t[q].s, t[q].n);
                puts_(&x, ", 'YYYY-MM-DD')");
                e = q + 1;
            } else if (createTable && (is(c, "ENABLE") || is(c, "DISABLE")
                                       || ((is(c, "BYTE") || is(c, "CHAR")) && p >= 0 && t[p].type == T_NUM))) {
                /* constraint states and VARCHAR2(n BYTE): SQLite has neither */
            } else {
                put(&x, c->s, c->n);
                if (createTable && depth == 0 && is(c, "AS")) columnsSeen = 1;   /* CREATE TABLE ... AS SELECT */
                if (is(c, "ORDER") && q < b && is(&t[q], "BY")) orderBy[depth] = 1;
                else if (orderBy[depth] && (is(c, "DESC") || is(c, "NULLS"))) orderBy[depth] = is(c, "DESC") ? 2 : 3;
                if (is(c, "FROM")) fromList[depth] = 1;
                else if (keyword(c) && !is(c, "AS") && !is(c, "JOIN") && !is(c, "LEFT") && !is(c, "RIGHT")
                         && !is(c, "INNER") && !is(c, "OUTER") && !is(c, "FULL") && !is(c, "CROSS"))
                    fromList[depth] = 0;
                if (depth == 0 && dml && is(c, "SET")) inSet = setTarget = 1;
                else if (depth == 0 && is(c, "WHERE")) inSet = 0;
            }
            if (setTarget && !is(c, "SET")) setTarget = 0;
            /* UPDATE t alias / DELETE FROM t alias: SQLite wants AS before the alias */
            if (dml && depth == 0 && tablePos && q < b && e == last + 1 && (t[nx(t, e, b)].type == T_ID) && !keyword(&t[nx(t, e, b)]))
                puts_(&x, " AS");
        } else {
            put(&x, c->s, c->n);
        }
        for (int k = i; k < e; k++) for (int m = 0; m < pre[k]; m++) puts_(o, "ifnull(");
        if (x.p) put(o, x.p, x.n);
        for (int k = i; k < e; k++) for (int m = 0; m < post[k]; m++) puts_(o, ", '')");
        free(x.p);
        i = e;
    }
    if (orderBy[0]) puts_(o, nulls_order(orderBy[0]));
    if (limit[0]) putf(o, " LIMIT %d", limit[0]);
    free(pre);
    free(post);
}

int orasql_translate(const char *sql, char ***stmts, int *count, char **err)
{
    int n, cap = 4;
    Tok *t = tokenize(sql, &n);
    *stmts = malloc(cap * sizeof **stmts);
    *count = 0;
    if (err) *err = 0;
    for (int a = 0; a < n;) {
        int f = nx(t, a, n);
        if (f < n && (is(&t[f], "BEGIN") || is(&t[f], "/"))) { a = f + 1; continue; }   /* PL/SQL block, SQL*Plus "/" */
        int b = a;
        for (int d = 0; b < n && !(d == 0 && is(&t[b], ";")); b++) {
            if (is(&t[b], "(")) d++;
            else if (is(&t[b], ")")) d--;
        }
        if (!(f < b && is(&t[f], "END") && nx(t, nx(t, f + 1, b) + 1, b) >= b)) {   /* END [name] */
            Buf o = { 0 };
            translate_stmt(t, a, b, &o);
            int k = 0;
            while (o.p && isspace((unsigned char)o.p[k])) k++;
            if (o.p && o.p[k]) {
                if (*count == cap) *stmts = realloc(*stmts, (cap *= 2) * sizeof **stmts);
                (*stmts)[(*count)++] = strdup(o.p + k);
            }
            free(o.p);
        }
        a = b + 1;
    }
    free(t);
    return 0;
}

void orasql_free(char **stmts, int count)
{
    for (int i = 0; i < count; i++) free(stmts[i]);
    free(stmts);
}

int orasql_stmt_type(const char *sql)
{
    static const char *kw[] = { "SELECT", "UPDATE", "DELETE", "INSERT", "CREATE", "DROP", "ALTER", "BEGIN", "DECLARE", 0 };
    int n, type = 0;
    Tok *t = tokenize(sql, &n);
    int i = 0;
    while (i < n && (t[i].type == T_WS || is(&t[i], "("))) i++;
    if (i < n && is(&t[i], "WITH")) type = 1;
    for (int k = 0; i < n && kw[k] && !type; k++)
        if (is(&t[i], kw[k])) type = k + 1;
    free(t);
    return type;
}

/* ---------- opening ---------- */

static int fail(char **err, int rc, const char *fmt, ...)
{
    char tmp[1024];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(tmp, sizeof tmp, fmt, ap);
    va_end(ap);
    if (err) *err = sqlite3_mprintf("%s", tmp);
    return rc ? rc : SQLITE_ERROR;
}

static int by_name(const struct dirent **x, const struct dirent **y) { return strcmp((*x)->d_name, (*y)->d_name); }

static int is_sql(const struct dirent *d)
{
    size_t n = strlen(d->d_name);
    return n > 4 && strcmp(d->d_name + n - 4, ".sql") == 0;
}

/* Makes a new database in path: the sequences' table, then every schema file in name order. */
static int fill(sqlite3 *db, char **err)
{
    const char *dir = getenv("ORACLE_STANDIN_SCHEMA");
    struct dirent **names = 0;
    char *msg = 0;
    int rc = sqlite3_exec(db, "PRAGMA journal_mode=WAL; BEGIN;"
        "CREATE TABLE orasql_sequence (name TEXT PRIMARY KEY, value INTEGER, step INTEGER);", 0, 0, &msg);
    if (rc != SQLITE_OK) { rc = fail(err, rc, "%s", msg); sqlite3_free(msg); return rc; }
    int count = dir ? scandir(dir, &names, is_sql, by_name) : 0, scanErr = errno;   /* no such folder: no schema */
    for (int i = 0; i < count; i++) {
        char path[4096];
        snprintf(path, sizeof path, "%s/%s", dir, names[i]->d_name);
        FILE *fp = fopen(path, "rb");
        char *text = 0;
        long len = 0;
        if (fp && fseek(fp, 0, SEEK_END) == 0 && (len = ftell(fp)) >= 0 && fseek(fp, 0, SEEK_SET) == 0) {
            text = malloc(len + 1);
            text[fread(text, 1, len, fp)] = 0;
        }
        if (fp) fclose(fp);
        if (!text) { rc = fail(err, SQLITE_CANTOPEN, "cannot read %s", path); break; }
        char **st;
        int ns;
        orasql_translate(text[0] == '\xEF' && text[1] == '\xBB' && text[2] == '\xBF' ? text + 3 : text, &st, &ns, 0);
        for (int k = 0; k < ns && rc == SQLITE_OK; k++) {
            rc = sqlite3_exec(db, st[k], 0, 0, &msg);
            if (rc != SQLITE_OK) {
                rc = fail(err, rc, "%s: %s in: %.300s", names[i]->d_name, msg, st[k]);
                sqlite3_free(msg);
            }
        }
        orasql_free(st, ns);
        free(text);
        if (rc != SQLITE_OK) break;
    }
    for (int i = 0; i < count; i++) free(names[i]);
    free(names);
    if (count < 0 && scanErr != ENOENT) rc = fail(err, SQLITE_CANTOPEN, "cannot read %s: %s", dir, strerror(scanErr));
    if (rc == SQLITE_OK) rc = sqlite3_exec(db, "COMMIT", 0, 0, 0);
    return rc;
}

static int open_file(const char *path, int flags, sqlite3 **db, char **err)
{
    int rc = sqlite3_open_v2(path, db, flags, 0);
    if (rc == SQLITE_OK) rc = register_functions(*db);
    if (rc == SQLITE_OK) rc = sqlite3_exec(*db, "PRAGMA case_sensitive_like = ON", 0, 0, 0);
    if (rc != SQLITE_OK) {
        rc = fail(err, rc, "%s: %s", path, *db ? sqlite3_errmsg(*db) : "out of memory");
        sqlite3_close(*db);
        *db = 0;
        return rc;
    }
    sqlite3_busy_timeout(*db, 10000);
    return SQLITE_OK;
}

int orasql_open(const char *dataSource, sqlite3 **db, char **err)
{
    const char *dir = getenv("ORACLE_STANDIN_DATA"), *name = dataSource ? strrchr(dataSource, '/') : 0;
    char path[4096], tmp[4200];
    *db = 0;
    if (err) *err = 0;
    name = name ? name + 1 : dataSource;
    if (!dir || !name || !*name || strchr(name, '\\'))
        return fail(err, SQLITE_CANTOPEN, "ORA-12154: TNS:could not resolve the connect identifier specified (%s)", dataSource ? dataSource : "");
    snprintf(path, sizeof path, "%s/%s.db", dir, name);
    if (access(path, F_OK) != 0) {
        /* made under another name and linked into place, so that a second process sees it whole */
        snprintf(tmp, sizeof tmp, "%s.%d.tmp", path, (int)getpid());
        unlink(tmp);
        int rc = open_file(tmp, SQLITE_OPEN_READWRITE | SQLITE_OPEN_CREATE, db, err);
        if (rc == SQLITE_OK) rc = fill(*db, err);
        sqlite3_close(*db);
        *db = 0;
        if (rc == SQLITE_OK && link(tmp, path) != 0 && errno != EEXIST)
            rc = fail(err, SQLITE_CANTOPEN, "%s: %s", path, strerror(errno));
        unlink(tmp);
        if (rc != SQLITE_OK) return rc;
    }
    return open_file(path, SQLITE_OPEN_READWRITE, db, err);
}
