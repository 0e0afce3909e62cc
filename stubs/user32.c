/* Stand-in for the four calls DesktopManager makes into Windows' user32.dll (EnumWindows,
 * EnumChildWindows, GetClassName, SendMessage), doing them on the X display named by $DISPLAY.
 * A window handle is the X window id. Mono's DllImport("user32.dll") loads it as libuser32.so
 * from the folder of DesktopManagerDll.dll; strings are UTF-8. */
#include <stdint.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

#define WM_GETTEXT 0x000D
#define WM_CLOSE 0x0010
#define WM_LBUTTONDOWN 0x0201

typedef int (*WNDENUMPROC)(intptr_t hwnd, void *lparam);

/* A window may go away while it is enumerated or sent to; its errors are not fatal. */
static int ignore_error(Display *dpy, XErrorEvent *error)
{
	return 0;
}

static Display *display(void)
{
	static Display *dpy;
	if (!dpy) {
		dpy = XOpenDisplay(NULL);
		XSetErrorHandler(ignore_error);
	}
	return dpy;
}

/* Calls back for each child of parent, topmost first, and for their descendants when deep;
 * returns 0 once the callback has returned 0. */
static int enum_children(Window parent, WNDENUMPROC proc, void *lparam, int deep)
{
	Window root, up, *children = NULL;
	unsigned int n;
	int go = 1;
	if (!XQueryTree(display(), parent, &root, &up, &children, &n))
		return 1;
	while (go && n-- > 0) {
		go = proc(children[n], lparam);
		if (go && deep)
			go = enum_children(children[n], proc, lparam, 1);
	}
	if (children)
		XFree(children);
	return go;
}

int EnumWindows(WNDENUMPROC proc, void *lparam)
{
	return enum_children(DefaultRootWindow(display()), proc, lparam, 0);
}

int EnumChildWindows(int parent, WNDENUMPROC proc, void *lparam)
{
	return enum_children((Window)(unsigned int)parent, proc, lparam, 1);
}

static int copy_text(const char *text, char *buffer, int size)
{
	int len = strlen(text);
	if (size <= 0)
		return 0;
	if (len > size - 1)
		len = size - 1;
	memcpy(buffer, text, len);
	buffer[len] = '\0';
	return len;
}

int GetClassName(intptr_t hwnd, char *className, int maxCount)
{
	XClassHint hint;
	int len = 0;
	if (!XGetClassHint(display(), hwnd, &hint))
		return 0;
	if (hint.res_class)
		len = copy_text(hint.res_class, className, maxCount);
	XFree(hint.res_name);
	XFree(hint.res_class);
	return len;
}

int SendMessage(intptr_t hwnd, unsigned int msg, intptr_t wParam, void *lParam)
{
	Display *dpy = display();
	XEvent event;
	XTextProperty name;
	int len = 0;
	memset(&event, 0, sizeof event);
	switch (msg) {
	case WM_GETTEXT:
		if (XGetWMName(dpy, hwnd, &name) && name.value) {
			len = copy_text((char *)name.value, lParam, wParam);
			XFree(name.value);
		}
		return len;
	case WM_CLOSE:
		event.xclient.type = ClientMessage;
		event.xclient.window = hwnd;
		event.xclient.message_type = XInternAtom(dpy, "WM_PROTOCOLS", False);
		event.xclient.format = 32;
		event.xclient.data.l[0] = XInternAtom(dpy, "WM_DELETE_WINDOW", False);
		event.xclient.data.l[1] = CurrentTime;
		XSendEvent(dpy, hwnd, False, NoEventMask, &event);
		break;
	case WM_LBUTTONDOWN:
		event.xbutton.type = ButtonPress;
		event.xbutton.window = hwnd;
		event.xbutton.root = DefaultRootWindow(dpy);
		event.xbutton.button = Button1;
		event.xbutton.same_screen = True;
		XSendEvent(dpy, hwnd, True, ButtonPressMask, &event);
		break;
	}
	XFlush(dpy);
	return 0;
}
