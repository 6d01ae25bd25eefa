/* Stand-in for the Windows shell's image factory (shell32) and GDI's bitmap calls (gdi32), so that
   Thumbico's own code runs without Windows. Its bitmaps are one colour: green thumbnail, blue icon. */
#include <iconv.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct { int32_t cx, cy; } Size;
typedef struct { int32_t type, width, height, stride; uint16_t planes, bits; uint32_t *pixels; } Bitmap;
typedef struct { const void **table; int refs, folder; } Item;

/* Answers IUnknown and IShellItemImageFactory, told apart by the first field of the IID. */
static int32_t QueryInterface(Item *item, const uint32_t *iid, void **out)
{
    *out = *iid == 0 || *iid == 0xbcc18b79 ? item : NULL;
    if (!*out)
        return 0x80004002; /* E_NOINTERFACE */
    item->refs++;
    return 0;
}

static uint32_t AddRef(Item *item) { return ++item->refs; }

static uint32_t Release(Item *item)
{
    if (--item->refs)
        return item->refs;
    free(item);
    return 0;
}

static int32_t GetImage(Item *item, Size size, int32_t flags, Bitmap **out)
{
    if (item->folder && (flags & 0x8)) /* ThumbnailOnly: a folder has none */
        return 0x80004005; /* E_FAIL */
    Bitmap *bitmap = malloc(sizeof *bitmap);
    *bitmap = (Bitmap){ 0, size.cx, size.cy, size.cx * 4, 1, 32, malloc((size_t)size.cx * size.cy * 4) };
    for (int i = 0; i < size.cx * size.cy; i++)
        bitmap->pixels[i] = (flags & 0x4) ? 0xff2050c0 : 0xff30a040;
    *out = bitmap;
    return 0;
}

static const void *table[] = { QueryInterface, AddRef, Release, GetImage };

int32_t SHCreateItemFromParsingName(const uint16_t *path, void *bindContext, const uint32_t *iid, Item **out)
{
    char utf8[4096] = "", *in = (char *)path, *to = utf8;
    size_t inLeft = 0, outLeft = sizeof utf8 - 1;
    while (path[inLeft / 2])
        inLeft += 2;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &in, &inLeft, &to, &outLeft);
    iconv_close(cd);

    struct stat st;
    *out = NULL;
    if (stat(utf8, &st))
        return 0x80070002; /* file not found */
    Item *item = malloc(sizeof *item);
    *item = (Item){ table, 0, S_ISDIR(st.st_mode) };
    int32_t result = QueryInterface(item, iid, (void **)out);
    if (result)
        free(item);
    return result;
}

int32_t GetObject(Bitmap *bitmap, int32_t size, void *out)
{
    memcpy(out, bitmap, sizeof *bitmap);
    return sizeof *bitmap;
}

int32_t DeleteObject(Bitmap *bitmap)
{
    free(bitmap->pixels);
    free(bitmap);
    return 1;
}
