/* Stand-in for user32.dll's RegisterHotKey, which Linux lacks: it reports success and grabs no key. */
int RegisterHotKey(void *hWnd, int id, unsigned int fsModifiers, unsigned int vk)
{
	return 1;
}
