/* Stand-in for the phone's sms.dll: the device's own number comes from the setting SMS_PHONE_NUMBER;
   without it the number can't be read, as on a phone with no SIM. */
#include <stdlib.h>
#include <stdint.h>

#define SMS_MAX_ADDRESS_LENGTH 256
#define E_FAIL 0x80004005L

long SmsGetPhoneNumber(void *address)
{
    const char *number = getenv("SMS_PHONE_NUMBER");
    uint16_t *text = (uint16_t *)((char *)address + 4);
    int i;
    if (number == NULL || *number == 0)
        return E_FAIL;
    *(int32_t *)address = 1; /* international */
    for (i = 0; number[i] != 0 && i < SMS_MAX_ADDRESS_LENGTH - 1; i++)
        text[i] = (unsigned char)number[i];
    text[i] = 0;
    return 0;
}
