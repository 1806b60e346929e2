/*
 * Stand-in for the Windows system libraries user32.dll, dwmapi.dll and winmm.dll, which Mono
 * does not provide: the functions the program imports from them, doing nothing and answering
 * as Windows does when the call has no effect. The build puts this library beside the program
 * as libuser32.so, libdwmapi.so and libwinmm.so, where Mono looks for those DLLs.
 */
#include <stdint.h>

#define TIMERR_NOERROR 0
#define E_NOTIMPL 0x80004001u

/* winmm.dll: the system timer resolution, which Linux does not need to change. */
uint32_t timeBeginPeriod(uint32_t uPeriod) { (void)uPeriod; return TIMERR_NOERROR; }
uint32_t timeEndPeriod(uint32_t uPeriod) { (void)uPeriod; return TIMERR_NOERROR; }

/* dwmapi.dll: no desktop window manager here, so every attribute call fails. */
uint32_t DwmSetWindowAttribute(void *hwnd, int32_t attribute, void *value, int32_t size)
{ (void)hwnd; (void)attribute; (void)value; (void)size; return E_NOTIMPL; }
uint32_t DwmGetWindowAttribute(void *hwnd, int32_t attribute, void *value, int32_t size)
{ (void)hwnd; (void)attribute; (void)value; (void)size; return E_NOTIMPL; }

/* user32.dll: window and caret calls on handles that are not Windows windows. */
int32_t SetWindowPos(void *hwnd, void *after, int32_t x, int32_t y, int32_t cx, int32_t cy, uint32_t flags)
{ (void)hwnd; (void)after; (void)x; (void)y; (void)cx; (void)cy; (void)flags; return 0; }
intptr_t SendMessage(void *hwnd, int32_t msg, intptr_t wParam, intptr_t lParam)
{ (void)hwnd; (void)msg; (void)wParam; (void)lParam; return 0; }
uint32_t SetClassLong(void *hwnd, int32_t index, int32_t value) { (void)hwnd; (void)index; (void)value; return 0; }
intptr_t SetClassLongPtr(void *hwnd, int32_t index, intptr_t value) { (void)hwnd; (void)index; (void)value; return 0; }
int32_t CreateCaret(void *hwnd, void *bitmap, int32_t width, int32_t height) { (void)hwnd; (void)bitmap; (void)width; (void)height; return 0; }
int32_t DestroyCaret(void) { return 0; }
int32_t ShowCaret(void *hwnd) { (void)hwnd; return 0; }
int32_t HideCaret(void *hwnd) { (void)hwnd; return 0; }
int32_t SetCaretPos(int32_t x, int32_t y) { (void)x; (void)y; return 0; }
