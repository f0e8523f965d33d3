/* Stand-in for InternetGetConnectedState from Windows' wininet.dll, which Mono can't load.
 * It reports a LAN connection (flag 0x2) when a network interface of this machine is up and
 * running; loopback counts, as the stand-in servers run on this machine. A dllmap in
 * stubs/RalraRio.exe.config maps wininet.dll to the libwininet.so that the build makes. */
#include <ifaddrs.h>
#include <net/if.h>

#define INTERNET_CONNECTION_LAN 0x2

int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *ifa;
    int up = 0;

    (void)reserved;
    if (getifaddrs(&list) == 0) {
        for (ifa = list; ifa; ifa = ifa->ifa_next)
            if ((ifa->ifa_flags & (IFF_UP | IFF_RUNNING)) == (IFF_UP | IFF_RUNNING))
                up = 1;
        freeifaddrs(list);
    }
    *flags = up ? INTERNET_CONNECTION_LAN : 0;
    return up;
}
