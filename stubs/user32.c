/*
 * Stand-in for Windows' user32 on Linux (X11), built as libUser32.so, the name Mono looks up for
 * DllImport("User32"). It holds only the three functions the code calls:
 * RegisterHotKey grabs a combination on the root window and posts WM_HOTKEY to the window that
 * registered it when the combination is pressed, as Mono's Windows Forms receives a posted message
 * (a ClientMessage of type _SWF_PostMessageAtom); UnregisterHotKey ungrabs it; ShowWindow unmaps
 * (SW_HIDE) or maps (SW_SHOW) an X window, which under Mono is what a window handle is.
 */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <ctype.h>
#include <poll.h>
#include <pthread.h>

#define WM_HOTKEY 0x0312
#define MOD_ALT 1
#define MOD_CONTROL 2
#define MOD_SHIFT 4
#define MOD_WIN 8
#define MAX_HOTKEYS 256

struct hotkey
{
    long hwnd;
    int id;
    int modifiers;
    int vk;
    KeyCode keycode;
    unsigned int mask;
};

static struct hotkey hotkeys[MAX_HOTKEYS];
static int count = 0;
static Display *display = NULL;
static Atom post_atom;
static pthread_t listener;
static XErrorHandler previous = NULL;
static int failed = 0;

/* Lock bits that must not keep a shortcut from firing. */
static const unsigned int locks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

static int on_error(Display *d, XErrorEvent *e)
{
    if (d == display)
    {
        failed = 1;
        return 0;
    }
    return previous ? previous(d, e) : 0;
}

static unsigned int to_mask(int modifiers)
{
    unsigned int mask = 0;
    if (modifiers & MOD_ALT) mask |= Mod1Mask;
    if (modifiers & MOD_CONTROL) mask |= ControlMask;
    if (modifiers & MOD_SHIFT) mask |= ShiftMask;
    if (modifiers & MOD_WIN) mask |= Mod4Mask;
    return mask;
}

static void post_hotkey(struct hotkey *h)
{
    XEvent ev = { 0 };
    ev.xclient.type = ClientMessage;
    ev.xclient.window = h->hwnd;
    ev.xclient.message_type = post_atom;
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = h->hwnd;
    ev.xclient.data.l[1] = WM_HOTKEY;
    ev.xclient.data.l[2] = h->id;
    ev.xclient.data.l[3] = ((long)h->vk << 16) | (h->modifiers & 0xFFFF);
    XSendEvent(display, h->hwnd, False, 0, &ev);
    XFlush(display);
}

/* Reads the key presses of the grabbed combinations on the display of its own. */
static void *listen_keys(void *unused)
{
    struct pollfd fd = { ConnectionNumber(display), POLLIN, 0 };
    for (;;)
    {
        XLockDisplay(display);
        while (XPending(display))
        {
            XEvent ev;
            XNextEvent(display, &ev);
            if (ev.type != KeyPress)
            {
                continue;
            }
            unsigned int state = ev.xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask);
            for (int i = 0; i < count; i++)
            {
                if (hotkeys[i].keycode == ev.xkey.keycode && hotkeys[i].mask == state)
                {
                    post_hotkey(&hotkeys[i]);
                }
            }
        }
        XUnlockDisplay(display);
        poll(&fd, 1, 100);
    }
    return unused;
}

static int open_display(void)
{
    if (display != NULL)
    {
        return 1;
    }
    XInitThreads();
    display = XOpenDisplay(NULL);
    if (display == NULL)
    {
        return 0;
    }
    post_atom = XInternAtom(display, "_SWF_PostMessageAtom", False);
    previous = XSetErrorHandler(on_error);
    pthread_create(&listener, NULL, listen_keys, NULL);
    return 1;
}

/* Grabs or ungrabs a combination under every lock state; returns 0 when the X server refused. */
static int grab(struct hotkey *h, int on)
{
    Window root = DefaultRootWindow(display);
    failed = 0;
    for (unsigned int i = 0; i < sizeof locks / sizeof locks[0]; i++)
    {
        if (on)
        {
            XGrabKey(display, h->keycode, h->mask | locks[i], root, False, GrabModeAsync, GrabModeAsync);
        }
        else
        {
            XUngrabKey(display, h->keycode, h->mask | locks[i], root);
        }
    }
    XSync(display, False);
    return !failed;
}

int RegisterHotKey(long hwnd, int id, unsigned int fsModifiers, unsigned int vk)
{
    int modifiers = fsModifiers & (MOD_ALT | MOD_CONTROL | MOD_SHIFT | MOD_WIN);
    int done = 0;
    if (!open_display() || count == MAX_HOTKEYS)
    {
        return 0;
    }
    XLockDisplay(display);
    for (int i = 0; i < count; i++)
    {
        if (hotkeys[i].modifiers == modifiers && hotkeys[i].vk == (int)vk)
        {
            XUnlockDisplay(display);
            return 0;
        }
    }
    /* A letter's or digit's virtual-key code is its upper-case character. */
    struct hotkey h = { hwnd, id, modifiers, (int)vk, XKeysymToKeycode(display, tolower((int)vk)), to_mask(modifiers) };
    if (h.keycode != 0 && grab(&h, 1))
    {
        hotkeys[count++] = h;
        done = 1;
    }
    XUnlockDisplay(display);
    return done;
}

int UnregisterHotKey(long hwnd, int id)
{
    int done = 0;
    if (display == NULL)
    {
        return 0;
    }
    XLockDisplay(display);
    for (int i = 0; i < count; i++)
    {
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id)
        {
            grab(&hotkeys[i], 0);
            hotkeys[i] = hotkeys[--count];
            done = 1;
            break;
        }
    }
    XUnlockDisplay(display);
    return done;
}

int ShowWindow(int hwnd, int nCmdShow)
{
    XWindowAttributes attributes;
    int visible;
    if (hwnd == 0 || !open_display())
    {
        return 0;
    }
    XLockDisplay(display);
    failed = 0;
    XGetWindowAttributes(display, (unsigned int)hwnd, &attributes);
    visible = !failed && attributes.map_state != IsUnmapped;
    if (nCmdShow == 0)
    {
        XUnmapWindow(display, (unsigned int)hwnd);
    }
    else
    {
        XMapWindow(display, (unsigned int)hwnd);
    }
    XSync(display, False);
    XUnlockDisplay(display);
    return visible;
}
