/*
 * Stand-in for Windows' sensapi.dll, with the one entry point that the dashboard's DalvetiaSession
 * imports: IsNetworkAlive, which tells whether this machine is on a network. Here it is when an
 * interface other than the loopback is up and running; the flags then say NETWORK_ALIVE_LAN.
 */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

#define NETWORK_ALIVE_LAN 1

int IsNetworkAlive(int *flags)
{
    struct ifaddrs *list, *item;
    int alive = 0;

    *flags = 0;
    if (getifaddrs(&list) != 0)
    {
        return 0;
    }
    for (item = list; item != NULL; item = item->ifa_next)
    {
        if ((item->ifa_flags & IFF_LOOPBACK) == 0 && (item->ifa_flags & IFF_UP) != 0 && (item->ifa_flags & IFF_RUNNING) != 0)
        {
            alive = 1;
            *flags = NETWORK_ALIVE_LAN;
            break;
        }
    }
    freeifaddrs(list);
    return alive;
}
