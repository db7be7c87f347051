/*
 * Stand-in for the Windows libraries the program imports (user32, kernel32, gdi32, iphlpapi and
 * GetWord.dll). Mapped to them with <dllmap> entries in src/App.config. It answers as a desktop
 * with no Windows windows would: no window is found, handles are zero, keys are up, input is not
 * blocked, no text is captured and every other call fails. GetTickCount, Sleep and
 * GlobalMemoryStatusEx (from /proc/meminfo) are real.
 */
#include <stdint.h>
#include <stdio.h>
#include <time.h>

typedef int BOOL;
typedef void *HANDLE;
typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define INVALID_FILE_SIZE 0xFFFFFFFFu
#define ERROR_NO_DATA 232

/* user32: no windows */
HANDLE FindWindow(const char *cls, const char *title) { return 0; }
HANDLE GetForegroundWindow(void) { return 0; }
HANDLE GetActiveWindow(void) { return 0; }
HANDLE GetDesktopWindow(void) { return 0; }
HANDLE GetAncestor(HANDLE hwnd, unsigned flags) { return 0; }
HANDLE WindowFromPoint(POINT pt) { return 0; }
int GetClassName(HANDLE hwnd, char *buf, int max) { return 0; }
int GetWindowText(HANDLE hwnd, char *buf, int max) { return 0; }
BOOL IsWindow(HANDLE hwnd) { return 0; }
BOOL IsZoomed(HANDLE hwnd) { return 0; }
BOOL BringWindowToTop(HANDLE hwnd) { return 0; }
BOOL ShowWindow(HANDLE hwnd, int cmd) { return 0; }
BOOL MoveWindow(HANDLE hwnd, int x, int y, int w, int h, BOOL repaint) { return 0; }
BOOL SetWindowPlacement(HANDLE hwnd, const void *placement) { return 0; }
BOOL EnableWindow(HANDLE hwnd, BOOL enable) { return 0; }
BOOL GetWindowRect(HANDLE hwnd, RECT *rect) { return 0; }
BOOL PostMessage(HANDLE hwnd, unsigned msg, intptr_t wparam, intptr_t lparam) { return 0; }
intptr_t SendMessage(HANDLE hwnd, unsigned msg, intptr_t wparam, intptr_t lparam) { return 0; }
HANDLE GetWindowDC(HANDLE hwnd) { return 0; }
int ReleaseDC(HANDLE hwnd, HANDLE hdc) { return 0; }
BOOL PrintWindow(HANDLE hwnd, HANDLE hdc, unsigned flags) { return 0; }
unsigned GetGuiResources(HANDLE process, unsigned flags) { return 0; }

/* user32: keys up, input not blocked, no pointer to move */
short GetKeyState(int key) { return 0; }
void keybd_event(unsigned char vk, unsigned char scan, unsigned flags, uintptr_t extra) { }
void mouse_event(unsigned flags, unsigned dx, unsigned dy, unsigned data, uintptr_t extra) { }
BOOL SetCursorPos(int x, int y) { return 0; }
BOOL BlockInput(BOOL block) { return 0; }

/* gdi32: no device contexts */
HANDLE CreateCompatibleDC(HANDLE hdc) { return 0; }
HANDLE CreateCompatibleBitmap(HANDLE hdc, int w, int h) { return 0; }
HANDLE SelectObject(HANDLE hdc, HANDLE obj) { return 0; }
BOOL BitBlt(HANDLE dst, int x, int y, int w, int h, HANDLE src, int sx, int sy, unsigned rop) { return 0; }
BOOL DeleteDC(HANDLE hdc) { return 0; }
BOOL DeleteObject(HANDLE obj) { return 0; }

/* kernel32: a real tick count and sleep; no modules, processes or files */
unsigned GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (unsigned)(ts.tv_sec * 1000u + ts.tv_nsec / 1000000);
}

void Sleep(unsigned ms)
{
    struct timespec ts = { ms / 1000, (long)(ms % 1000) * 1000000L };
    while (nanosleep(&ts, &ts) != 0) { }
}

/* The machine's physical memory, total and available, as /proc/meminfo gives it (in kB). */
typedef struct {
    uint32_t dwLength, dwMemoryLoad;
    uint64_t ullTotalPhys, ullAvailPhys, ullTotalPageFile, ullAvailPageFile, ullTotalVirtual, ullAvailVirtual, ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

BOOL GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
    unsigned long long total = 0, avail = 0;
    char line[256];
    FILE *meminfo = fopen("/proc/meminfo", "r");
    if (!meminfo) return 0;
    while (fgets(line, sizeof line, meminfo))
    {
        sscanf(line, "MemTotal: %llu", &total);
        sscanf(line, "MemAvailable: %llu", &avail);
    }
    fclose(meminfo);
    if (total == 0) return 0;
    status->ullTotalPhys = total * 1024;
    status->ullAvailPhys = avail * 1024;
    status->dwMemoryLoad = (uint32_t)(100 - avail * 100 / total);
    return 1;
}

HANDLE LoadLibrary(const char *name) { return 0; }
HANDLE GetModuleHandle(const char *name) { return 0; }
BOOL FreeLibrary(HANDLE module) { return 0; }
unsigned GetModuleFileName(HANDLE module, char *buf, unsigned size) { return 0; }
HANDLE OpenProcess(unsigned access, BOOL inherit, unsigned pid) { return 0; }
HANDLE GetCurrentProcess(void) { return INVALID_HANDLE_VALUE; }
BOOL TerminateProcess(HANDLE process, unsigned code) { return 0; }
HANDLE CreateFile(const char *name, unsigned access, unsigned share, void *security, unsigned disposition, unsigned flags, HANDLE tmpl) { return INVALID_HANDLE_VALUE; }
unsigned GetFileSize(HANDLE file, unsigned *high) { return INVALID_FILE_SIZE; }
BOOL ReadFile(HANDLE file, void *buf, unsigned size, unsigned *read, void *overlapped) { return 0; }
BOOL WriteFile(HANDLE file, const void *buf, unsigned size, unsigned *written, void *overlapped) { return 0; }
BOOL CloseHandle(HANDLE handle) { return 0; }

/* iphlpapi: no adapters */
unsigned GetAdaptersInfo(void *info, unsigned long *size) { return ERROR_NO_DATA; }

/* GetWord.dll: no text under any rectangle */
BOOL GetRectString(int hwnd, int left, int top, int right, int bottom, void **str) { *str = 0; return 0; }
BOOL FreeString(void **str) { *str = 0; return 0; }
void SetLicenseID(void *license) { }
void SetDelay(int ms) { }
