/* Stand-in of the device SDK's native side ("__Internal"), with the one symbol the game calls off the device.
   No SDK user is signed in, and nothing here pays: the top-up gets no user and credits nothing. */
#include <stddef.h>

const char *SDKGetUid(void)
{
	return NULL;
}
