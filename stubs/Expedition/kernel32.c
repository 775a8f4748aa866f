/* Stand-in for kernel32.dll under Mono, used to run and test LorroZa off Windows: the three functions
   Expedition binds (LoadLibrary, GetProcAddress, FreeLibrary) over dlopen/dlsym/dlclose. LorroZa.exe.config
   maps kernel32.dll to this library (libkernel32shim.so) when not on Windows. */
#include <dlfcn.h>

void *LoadLibrary(const char *path)
{
	return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
	return module ? dlsym(module, name) : 0;
}

/* Expedition's finalizer frees the handle even when the load failed. */
int FreeLibrary(void *module)
{
	return module != 0 && dlclose(module) == 0;
}
