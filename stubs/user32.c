/* Stand-in for the three user32 calls that the toolbox and canvas make (SetParent, ReleaseCapture,
   SendMessage): built into libuser32.so beside the program, where Mono's DllImport finds it. Each
   does nothing, for X11 has no such window calls. */
int SetParent(int child, int parent) { return 0; }
int ReleaseCapture(void) { return 1; }
long SendMessage(void *hwnd, unsigned int msg, long wparam, long lparam) { return 0; }
