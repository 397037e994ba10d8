/*
 * Stand-in for Windows' wininet.dll, with the one entry point that the dashboard's UpdateData
 * imports: InternetGetConnectedState, which tells whether this machine can reach the internet.
 * Here it can when an interface other than the loopback is up and running (as the sensapi.dll
 * stand-in answers); the flags then say INTERNET_CONNECTION_LAN.
 */
#include "../SensApi/sensapi.c"

#define INTERNET_CONNECTION_LAN 2

int InternetGetConnectedState(unsigned int *flags, unsigned int reserved)
{
    int alive_flags;
    int alive = IsNetworkAlive(&alive_flags);

    (void)reserved;
    *flags = alive ? INTERNET_CONNECTION_LAN : 0;
    return alive;
}
