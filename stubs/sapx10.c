/*
 * Stand-in for sapx10.dll, the reader of apx files that Header calls. Mapped in by
 * UserControlSdcardWriterReader.dll.config. Its properties come from the file itself: data gets
 * the file's first 64 bytes (zeros past its end), date its last-write time in the order Header
 * reads it (weekday, second, minute, hour, day, month, year low byte, year high byte).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

struct apx {
    char *path;
};

struct apx *CSApxApx_New(void)
{
    return calloc(1, sizeof(struct apx));
}

void CSApxApx_Delete(struct apx *apx)
{
    free(apx);
}

/* The path comes with Windows separators; read it as a path here. */
void CSApxApx_Open(struct apx *apx, const char *file_name, const char *path_name, unsigned char *data)
{
    char *p;
    free(apx->path);
    apx->path = strdup(file_name);
    for (p = apx->path; *p; p++)
        if (*p == '\\')
            *p = '/';
}

void CSApxApx_Close(struct apx *apx)
{
    free(apx->path);
    apx->path = NULL;
}

void CSApxApx_GetApxProperties(struct apx *apx, unsigned char *data, unsigned char *date)
{
    struct stat st;
    struct tm tm;
    FILE *f;

    memset(data, 0, 64);
    memset(date, 0, 8);
    if (apx->path == NULL || (f = fopen(apx->path, "rb")) == NULL)
        return;
    fread(data, 1, 64, f);
    fclose(f);
    if (stat(apx->path, &st) != 0)
        return;
    localtime_r(&st.st_mtime, &tm);
    date[0] = tm.tm_wday;
    date[1] = tm.tm_sec;
    date[2] = tm.tm_min;
    date[3] = tm.tm_hour;
    date[4] = tm.tm_mday;
    date[5] = tm.tm_mon + 1;
    date[6] = (tm.tm_year + 1900) & 0xFF;
    date[7] = (tm.tm_year + 1900) >> 8;
}
