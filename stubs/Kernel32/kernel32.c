/* Stand-in for the one Windows kernel32 function the project calls that Mono does not map:
 * GetDiskFreeSpaceEx (048's NetworkDriveOperHelper.HasEnoughFreeSpaceInDrive, through which 022's
 * FileCenter checks for room before it saves an upload). It answers from statvfs(3) for the path.
 * run.sh builds it into web/bin/libkernel32.so; CityInterface.dll.config maps the import to it. */
#include <stdint.h>
#include <sys/statvfs.h>

int GetDiskFreeSpaceEx(const char *path, uint64_t *freeBytesForUser, uint64_t *totalBytes, uint64_t *freeBytes)
{
    struct statvfs s;
    if (path == 0 || statvfs(path, &s) != 0)
        return 0;
    if (freeBytesForUser)
        *freeBytesForUser = (uint64_t)s.f_bavail * s.f_frsize;
    if (totalBytes)
        *totalBytes = (uint64_t)s.f_blocks * s.f_frsize;
    if (freeBytes)
        *freeBytes = (uint64_t)s.f_bfree * s.f_frsize;
    return 1;
}
