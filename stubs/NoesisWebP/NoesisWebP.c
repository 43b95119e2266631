/*
 * Stand-in for NoesisWebP.dll, the native WebP codec 014's WebPFormat calls: the same four entry
 * points over Debian's libwebp. Bitmaps are 32-bit ARGB as System.Drawing locks them, which is
 * BGRA byte order in memory, rows of width * 4 bytes. Each call returns 0 on success.
 */
#include <stdint.h>
#include <stddef.h>
#include <webp/decode.h>
#include <webp/encode.h>

int NoesisWebPGetDimensions(int *oWidth, int *oHeight, const uint8_t *iWebPFileImage, int iWebPFileImageSize)
{
    if (iWebPFileImageSize <= 0)
        return 1;
    return WebPGetInfo(iWebPFileImage, (size_t)iWebPFileImageSize, oWidth, oHeight) ? 0 : 1;
}

int NoesisWebPLoad(uint8_t *iBitmap, const uint8_t *iWebPFileImage, int iWebPFileImageSize)
{
    int width, height;
    if (NoesisWebPGetDimensions(&width, &height, iWebPFileImage, iWebPFileImageSize) != 0)
        return 1;
    size_t stride = (size_t)width * 4;
    return WebPDecodeBGRAInto(iWebPFileImage, (size_t)iWebPFileImageSize, iBitmap, stride * (size_t)height, (int)stride) ? 0 : 1;
}

int NoesisWebPSave(uint8_t **oWebPFileImage, int *oWebPFileImageSize, const uint8_t *iBitmap, int iWidth, int iHeight, int iQuality)
{
    size_t size = WebPEncodeBGRA(iBitmap, iWidth, iHeight, iWidth * 4, (float)iQuality, oWebPFileImage);
    *oWebPFileImageSize = (int)size;
    return size == 0 ? 1 : 0;
}

void NoesisWebPFreeImage(uint8_t *iWebPFileImage)
{
    WebPFree(iWebPFileImage);
}
