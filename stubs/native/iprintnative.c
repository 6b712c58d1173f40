/*
 * Stand-in for the native client libraries nipplib.dll and iprntzppd.dll, which cannot be had
 * here. The build compiles this one file into both names beside the tests (see README); on
 * Windows the real libraries are used. Every entry point returns 0 on success.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <zlib.h>

#define N_SUCCESS 0
#define N_FAILURE -1

typedef struct
{
    char errorMsg[512];
    int32_t errorGroup;
    int32_t errorCode;
    char debugMsg[512];
    char errorGroupName[256];
} MyError;

int IPrintInitialize(void)
{
    return N_SUCCESS;
}

int IPrintShutdown(void)
{
    return N_SUCCESS;
}

/* No terminal services on this machine. */
int IsTerminalServicesEnabled(void)
{
    return 0;
}

/* Windows' driver picker does not exist here, so nothing is ever chosen. */
int GetDriverZIPForUpload(void *infFilePath, char *modelNameBuff, char *zippedFilePathBuff)
{
    return N_FAILURE;
}

/* The settings of the printer at printerUri, as read by this user; the caller frees the blob. */
int IppGetDriverSettings(const char *printerUri, const char *realm, const char *username, const char *password,
                         void **driverSettingsPtr, int *driverSettingsLen, MyError *myerror)
{
    if (printerUri == NULL || printerUri[0] == '\0')
    {
        snprintf(myerror->errorMsg, sizeof(myerror->errorMsg), "no printer URI");
        myerror->errorCode = N_FAILURE;
        return N_FAILURE;
    }
    int len = snprintf(NULL, 0, "printer-uri=%s;realm=%s;user=%s", printerUri, realm ? realm : "", username ? username : "");
    char *settings = malloc(len + 1);
    snprintf(settings, len + 1, "printer-uri=%s;realm=%s;user=%s", printerUri, realm ? realm : "", username ? username : "");
    *driverSettingsPtr = settings;
    *driverSettingsLen = len;
    return N_SUCCESS;
}

/* Copies the quoted value of a "*Key: "value"" line into buff. */
static int ReadPpdValue(const char *line, const char *key, char *buff, int buffSize)
{
    size_t keyLen = strlen(key);
    if (strncmp(line, key, keyLen) != 0 || line[keyLen] != ':')
        return 0;
    const char *start = strchr(line + keyLen, '"');
    const char *end = start ? strchr(start + 1, '"') : NULL;
    if (end == NULL || buffSize <= 0)
        return 0;
    int len = (int)(end - start - 1) < buffSize - 1 ? (int)(end - start - 1) : buffSize - 1;
    memcpy(buff, start + 1, len);
    buff[len] = '\0';
    return 1;
}

/* Reads *NickName and *ModelName from a PPD file; fails when either is missing. */
int PpdGetDriverName(const char *ppdFilePath, char *mfrNameBuff, int32_t mfrNameBuffSize, char *nickNameBuff,
                     int32_t nickNameBuffSize, char *modelNameBuff, int32_t modelNameBuffSize, int64_t state)
{
    FILE *ppd = fopen(ppdFilePath, "r");
    if (ppd == NULL)
        return N_FAILURE;
    char line[1024];
    int foundNickName = 0, foundModelName = 0;
    while (fgets(line, sizeof(line), ppd) != NULL)
    {
        foundNickName |= ReadPpdValue(line, "*NickName", nickNameBuff, nickNameBuffSize);
        foundModelName |= ReadPpdValue(line, "*ModelName", modelNameBuff, modelNameBuffSize);
    }
    fclose(ppd);
    return foundNickName && foundModelName ? N_SUCCESS : N_FAILURE;
}

static void Put16(unsigned char *p, unsigned v) { p[0] = v & 0xff; p[1] = (v >> 8) & 0xff; }
static void Put32(unsigned char *p, uint32_t v) { Put16(p, v & 0xffff); Put16(p + 2, v >> 16); }

/* Compresses the file into <temp folder>/<file name>.zip, a zip of one deflated entry. */
int PpdCompress(const char *ppdFilePath, void *ppdName, char *zipFilePathBuff, int32_t zipFilePathBuffSize, int64_t state)
{
    FILE *in = fopen(ppdFilePath, "rb");
    if (in == NULL)
        return N_FAILURE;
    fseek(in, 0, SEEK_END);
    long size = ftell(in);
    fseek(in, 0, SEEK_SET);
    unsigned char *data = malloc(size + 1);
    size_t read = fread(data, 1, size, in);
    fclose(in);
    const char *name = strrchr(ppdFilePath, '/');
    name = name ? name + 1 : ppdFilePath;
    const char *tmp = getenv("TMPDIR") ? getenv("TMPDIR") : "/tmp";
    int written = snprintf(zipFilePathBuff, zipFilePathBuffSize, "%s/%s.zip", tmp, name);
    uLongf packedSize = compressBound(size);
    unsigned char *packed = malloc(packedSize);
    z_stream z = {0};
    int ok = read == (size_t)size && written < zipFilePathBuffSize
             && deflateInit2(&z, Z_BEST_COMPRESSION, Z_DEFLATED, -MAX_WBITS, 8, Z_DEFAULT_STRATEGY) == Z_OK;
    if (ok)
    {
        z.next_in = data;
        z.avail_in = size;
        z.next_out = packed;
        z.avail_out = packedSize;
        ok = deflate(&z, Z_FINISH) == Z_STREAM_END;
        packedSize = z.total_out;
        deflateEnd(&z);
    }
    FILE *out = ok ? fopen(zipFilePathBuff, "wb") : NULL;
    if (out != NULL)
    {
        uint32_t crc = crc32(0L, data, size);
        unsigned nameLen = strlen(name);
        unsigned char local[30] = {0}, central[46] = {0}, end[22] = {0};
        Put32(local, 0x04034b50); Put16(local + 4, 20); Put16(local + 8, Z_DEFLATED); Put16(local + 12, 0x21);
        Put32(local + 14, crc); Put32(local + 18, packedSize); Put32(local + 22, size); Put16(local + 26, nameLen);
        Put32(central, 0x02014b50); Put16(central + 4, 20); Put16(central + 6, 20); Put16(central + 10, Z_DEFLATED); Put16(central + 14, 0x21);
        Put32(central + 16, crc); Put32(central + 20, packedSize); Put32(central + 24, size); Put16(central + 28, nameLen);
        Put32(end, 0x06054b50); Put16(end + 8, 1); Put16(end + 10, 1);
        Put32(end + 12, 46 + nameLen); Put32(end + 16, 30 + nameLen + packedSize);
        fwrite(local, 1, 30, out); fwrite(name, 1, nameLen, out); fwrite(packed, 1, packedSize, out);
        fwrite(central, 1, 46, out); fwrite(name, 1, nameLen, out); fwrite(end, 1, 22, out);
        ok = fclose(out) == 0;
    }
    else
    {
        ok = 0;
    }
    free(data);
    free(packed);
    return ok ? N_SUCCESS : N_FAILURE;
}
