/*
 * Stand-in for the Windows desktop (user32.dll and Shell32.dll) on Linux, mapped for Mono by
 * WdkFileInfo.dll.config. The top-level windows are read from the text file that WDK_DESKTOP
 * names, one a line, topmost first, the first being the foreground window:
 *     handle  pid  left  top  right  bottom  [folder  [selected name ...]]
 * The pointer is the X server's. The mouse hook gets one left button release, about a second
 * after it is set, as the end of a drag.
 */
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

typedef struct { int x, y; } POINT;
typedef struct { POINT pt; unsigned int mouseData, flags, time; void *extraInfo; } MSLLHOOKSTRUCT;
typedef void *(*HOOKPROC)(int code, void *wParam, void *lParam);
typedef struct { long handle; unsigned int pid; int left, top, right, bottom; } WINDOW;

#define WM_LBUTTONUP 0x0202

static HOOKPROC hookProc;

/* Reads the window on line n of the desktop file; 0 when there is none. */
static int readWindow(int n, WINDOW *w)
{
    const char *name = getenv("WDK_DESKTOP");
    FILE *f = name ? fopen(name, "r") : NULL;
    char line[4096];
    int found = 0;

    if (!f)
        return 0;
    while (fgets(line, sizeof line, f))
    {
        if (n-- == 0)
        {
            found = sscanf(line, "%ld %u %d %d %d %d", &w->handle, &w->pid, &w->left, &w->top, &w->right, &w->bottom) == 6;
            break;
        }
    }
    fclose(f);
    return found;
}

/* The pointer's position on the X display, through libX11 when there is one. */
static POINT pointer(void)
{
    POINT pt = { 0, 0 };
    void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
    void *(*openDisplay)(const char *);
    unsigned long (*rootWindow)(void *);
    int (*queryPointer)(void *, unsigned long, unsigned long *, unsigned long *, int *, int *, int *, int *, unsigned int *);
    int (*closeDisplay)(void *);
    void *display;

    if (!x11)
        return pt;
    *(void **)&openDisplay = dlsym(x11, "XOpenDisplay");
    *(void **)&rootWindow = dlsym(x11, "XDefaultRootWindow");
    *(void **)&queryPointer = dlsym(x11, "XQueryPointer");
    *(void **)&closeDisplay = dlsym(x11, "XCloseDisplay");
    display = openDisplay(NULL);
    if (display)
    {
        unsigned long root, child;
        int winX, winY;
        unsigned int mask;

        queryPointer(display, rootWindow(display), &root, &child, &pt.x, &pt.y, &winX, &winY, &mask);
        closeDisplay(display);
    }
    dlclose(x11);
    return pt;
}

static void *releaseButton(void *unused)
{
    MSLLHOOKSTRUCT info = { { 0, 0 } };

    sleep(1);
    info.pt = pointer();
    hookProc(0, (void *)WM_LBUTTONUP, &info);
    return NULL;
}

void *WindowFromPoint(POINT pt)
{
    WINDOW w;

    for (int n = 0; readWindow(n, &w); n++)
    {
        if (pt.x >= w.left && pt.x < w.right && pt.y >= w.top && pt.y < w.bottom)
            return (void *)w.handle;
    }
    return NULL;
}

void *GetForegroundWindow(void)
{
    WINDOW w;

    return readWindow(0, &w) ? (void *)w.handle : NULL;
}

unsigned int GetWindowThreadProcessId(void *handle, unsigned int *processId)
{
    WINDOW w;

    *processId = 0;
    for (int n = 0; readWindow(n, &w); n++)
    {
        if ((void *)w.handle == handle)
        {
            *processId = w.pid;
            return w.pid;
        }
    }
    return 0;
}

int SetForegroundWindow(void *handle)
{
    return 1;
}

int SetCursorPos(int x, int y)
{
    return 1;
}

int SHChangeNotify(int eventId, int flags, void *item1, void *item2)
{
    return 0;
}

void *SetWindowsHookEx(int idHook, HOOKPROC proc, void *module, unsigned int threadId)
{
    pthread_t thread;

    hookProc = proc;
    if (pthread_create(&thread, NULL, releaseButton, NULL) != 0)
        return NULL;
    pthread_detach(thread);
    return (void *)1;
}

int UnhookWindowsHookEx(void *hook)
{
    return 1;
}

void *CallNextHookEx(void *hook, int code, void *wParam, void *lParam)
{
    return NULL;
}
