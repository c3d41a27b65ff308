/*
 * Stand-in for an Oracle database (there is no Oracle server or client here): the SQL side.
 * An Oracle database is a SQLite file; oci.c (the OCI calls of Mono's System.Data.OracleClient,
 * built as libclntsh.so) runs statements through these functions, orasql.c writes them.
 *
 * DATE values are kept as Julian day numbers (REAL) in columns declared DATE, so that Oracle's
 * date arithmetic (a - b in days, d + 1) works as it is written.
 */
#ifndef ORASQL_H
#define ORASQL_H

#include <sqlite3.h>

/* Opens the database that a connection's data source names ("[host[:port]/]name": the name alone
   counts): $ORACLE_STANDIN_DATA/<name>.db, made and filled from every $ORACLE_STANDIN_SCHEMA/*.sql
   (in name order, Oracle DDL and DML) when it does not exist yet. Registers the Oracle functions
   that translated statements call. Returns SQLITE_OK, or an error code with *err (sqlite3_malloc'd). */
int orasql_open(const char *dataSource, sqlite3 **db, char **err);

/* Translates one Oracle statement or PL/SQL block (UTF-8) into SQLite statements, in *stmts
   (*count of them; free with orasql_free). Bind names (:name) stay as they are.
   Returns 0, or -1 with *err (sqlite3_malloc'd). */
int orasql_translate(const char *sql, char ***stmts, int *count, char **err);
void orasql_free(char **stmts, int count);

/* The OCI statement type: 1 SELECT, 2 UPDATE, 3 DELETE, 4 INSERT, 5 CREATE, 6 DROP, 7 ALTER,
   8 BEGIN, 9 DECLARE (0 when none of these). */
int orasql_stmt_type(const char *sql);

/* Julian day number <-> Oracle's 7-byte DATE (century+100, year+100, month, day, hour+1, min+1, sec+1). */
double orasql_julian_from_date(const unsigned char date[7]);
void orasql_date_from_julian(double julian, unsigned char date[7]);

#endif
