/* STAND-IN for the Windows user32 calls the programs import (built as libuser32.so beside them).
 * Windows is the host and is not rebuilt: these give the plain answers that let the code go on.
 * No other top-level window exists here, so FindWindow finds none. */
#include <stdint.h>

void *GetSystemMenu(void *hWnd, int bRevert) { (void)bRevert; return hWnd; }
int InsertMenu(void *hMenu, unsigned pos, unsigned flags, void *id, const void *text) { return hMenu != 0; }
void *RegisterHotKey(void *hWnd, int id, unsigned mods, int vk) { return (void *)1; }
void *UnregisterHotKey(void *hWnd, int id) { return (void *)1; }
void *FindWindow(const char *cls, const char *name) { return 0; }
int SetForegroundWindow(void *hWnd) { return hWnd != 0; }
int PostMessage(void *hWnd, unsigned msg, unsigned wParam, int lParam) { return hWnd != 0; }
int DestroyWindow(void *hWnd) { return hWnd != 0; }
void mouse_event(unsigned flags, unsigned dx, unsigned dy, unsigned data, uintptr_t extra) { }
int GetDoubleClickTime(void) { return 500; }
