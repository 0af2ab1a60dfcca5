/* Stand-in for Windows' user32.dll window calls, built into libuser32.so for Mono.
 * IsWindow is false for the null handle and true otherwise; the others report success.
 * Each call prints its name and arguments on standard error. */
#include <stdio.h>

int IsWindow(void *hWnd)
{
	fprintf(stderr, "IsWindow(%p)\n", hWnd);
	return hWnd != 0;
}

int SetWindowLong(void *hWnd, int nIndex, int dwNewLong)
{
	fprintf(stderr, "SetWindowLong(%p, %d, 0x%x)\n", hWnd, nIndex, dwNewLong);
	return 1;
}

void *SetParent(void *hWndChild, void *hWndNewParent)
{
	fprintf(stderr, "SetParent(%p, %p)\n", hWndChild, hWndNewParent);
	return hWndNewParent;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
	fprintf(stderr, "ShowWindow(%p, %d)\n", hWnd, nCmdShow);
	return 1;
}

int SetWindowPos(void *hWnd, void *hWndInsertAfter, int X, int Y, int cx, int cy, unsigned int uFlags)
{
	fprintf(stderr, "SetWindowPos(%p, %p, %d, %d, %d, %d, %u)\n", hWnd, hWndInsertAfter, X, Y, cx, cy, uFlags);
	return 1;
}
