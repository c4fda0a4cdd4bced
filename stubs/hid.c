/* Stand-in for Windows' hid.dll: a CRUX bootloader with 256 KiB of flash behind its feature reports.
   Byte 1 is the data length; data goes from byte 2 at the current address, which moves on.
   A length-0 report is a command in byte 2: 0x00 sets the address from bytes 5..8, 0x01 starts the application. */
#include <stdio.h>
#include <string.h>

#define FLASH_SIZE (256 * 1024)

static unsigned char flash[FLASH_SIZE];
static unsigned long addr;

static int in_flash(unsigned long n)
{
    return addr <= FLASH_SIZE && n <= FLASH_SIZE - addr;
}

int HidD_SetFeature(int handle, unsigned char *report, int length)
{
    int n;

    if (handle == 0 || length < 9 || report[1] > length - 2)
        return 0;
    n = report[1];
    if (n > 0)
    {
        if (!in_flash(n))
            return 0;
        memcpy(flash + addr, report + 2, n);
        addr += n;
        return 1;
    }
    switch (report[2])
    {
    case 0x00:
        addr = (unsigned long)report[5] << 24 | report[6] << 16 | report[7] << 8 | report[8];
        return 1;
    case 0x01:
        fprintf(stderr, "CRUX stand-in: application started\n");
        return 1;
    }
    return 0;
}

int HidD_GetFeature(int handle, unsigned char *report, int length)
{
    if (handle == 0 || length < 1 || !in_flash(length - 1))
        return 0;
    memcpy(report + 1, flash + addr, length - 1);
    addr += length - 1;
    return 1;
}
