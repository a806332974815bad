/*
 * Stand-in for the kernel32.dll calls that the control makes (GetShortPathName, and CreateFile,
 * DeviceIoControl and CloseHandle in DiskInfo). Mapped in by UserControlSdcardWriterReader.dll.config.
 * Linux paths have no short form, so GetShortPathName hands the path back unchanged.
 * The card in drive X: is the image file X.img in the working directory (see Card.cs).
 */
#include <fcntl.h>
#include <stdint.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define IOCTL_DISK_GET_DRIVE_GEOMETRY 0x00070000

/* The layout of DISK_GEOMETRY in info_t.cs. */
struct disk_geometry {
    int64_t cylinders;
    int32_t media_type;
    int32_t tracks_per_cylinder;
    int32_t sectors_per_track;
    int32_t bytes_per_sector;
};

unsigned int GetShortPathName(const char *path, char *short_path, unsigned int length)
{
    size_t n = strlen(path);
    if (n >= length)
        return (unsigned int)(n + 1);
    memcpy(short_path, path, n + 1);
    return (unsigned int)n;
}

/* "\\.\E:" opens E.img; a device is never created. */
intptr_t CreateFile(const char *name, int access, int share, void *security, int disposition,
                    int flags, void *template_file)
{
    char image[] = "?.img";
    size_t n = strlen(name);
    if (n < 2 || name[n - 1] != ':')
        return -1;
    image[0] = name[n - 2];
    return open(image, O_RDONLY);
}

int DeviceIoControl(intptr_t handle, int code, void *in, int in_size, void *out, int out_size,
                    int *returned, void *overlapped)
{
    struct stat st;
    struct disk_geometry *geo = out;
    if (code != IOCTL_DISK_GET_DRIVE_GEOMETRY || out_size < (int)sizeof *geo
        || fstat((int)handle, &st) != 0)
        return 0;
    geo->bytes_per_sector = 512;
    geo->sectors_per_track = 63;
    geo->tracks_per_cylinder = 255;
    geo->media_type = 11; /* RemovableMedia */
    geo->cylinders = st.st_size / (512 * 63 * 255);
    *returned = sizeof *geo;
    return 1;
}

int CloseHandle(intptr_t handle)
{
    return close((int)handle) == 0;
}
