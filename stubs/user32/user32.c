/* Stand-in for the two calls of Windows' user32 that ShowMessage makes, for Mono on machines
   without Windows: FindWindow finds no window and PostMessage does nothing. */
#include <stddef.h>

void *FindWindow(void *zeroonly, const char *windowname)
{
    return NULL;
}

int PostMessage(void *window, unsigned int message, int wparam, int lparam)
{
    return 0;
}
