/* Stand-in for the user32, gdi32 and kernel32 imports of ModernSetupForm off Windows (Mono maps
   the three DLL names here through dllmap). Regions are real libgdiplus regions, since Mono's
   Region.FromHrgn takes one; DeleteFileW deletes for real; the window calls do nothing. */
#include <iconv.h>
#include <stdint.h>
#include <stdlib.h>
#include <unistd.h>

int GdipCreatePath(int fillMode, void **path);
int GdipAddPathArcI(void *path, int x, int y, int w, int h, float start, float sweep);
int GdipClosePathFigure(void *path);
int GdipCreateRegionPath(void *path, void **region);
int GdipDeletePath(void *path);
int GdipDeleteRegion(void *region);

void *CreateRoundRectRgn(int left, int top, int right, int bottom, int w, int h)
{
    void *path = NULL, *region = NULL;
    GdipCreatePath(0, &path);
    GdipAddPathArcI(path, left, top, w, h, 180, 90);
    GdipAddPathArcI(path, right - w, top, w, h, 270, 90);
    GdipAddPathArcI(path, right - w, bottom - h, w, h, 0, 90);
    GdipAddPathArcI(path, left, bottom - h, w, h, 90, 90);
    GdipClosePathFigure(path);
    GdipCreateRegionPath(path, &region);
    GdipDeletePath(path);
    return region;
}

/* The form frees only regions this way. */
int DeleteObject(void *obj) { return GdipDeleteRegion(obj) == 0; }

/* The name comes as UTF-16; the file system takes UTF-8. */
int DeleteFileW(const uint16_t *name)
{
    char path[4096], *in = (char *)name, *out = path;
    size_t inLeft = 0, outLeft = sizeof path - 1;
    while (name[inLeft / 2]) inLeft += 2;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &in, &inLeft, &out, &outLeft);
    iconv_close(cd);
    *out = 0;
    return unlink(path) == 0;
}

int ReleaseCapture(void) { return 1; }
intptr_t SendMessage(void *hWnd, int msg, int wParam, int lParam) { return 0; }
int IsWindowVisible(void *hWnd) { return hWnd != NULL; }
int SetForegroundWindow(void *hWnd) { return hWnd != NULL; }
unsigned PrivateExtractIconsW(const uint16_t *file, int index, int cx, int cy, void **icons, unsigned *ids, unsigned n, unsigned flags) { return 0; }
int DestroyIcon(void *icon) { return 1; }
