/*
 * Stand-in for the Windows kernel32.dll, built as a Linux shared object for Mono.
 * It exports only what the wrappers import: LoadLibrary, FreeLibrary and GetProcAddress,
 * doing the real work with dlopen, dlclose and dlsym. As Windows does, a relative name is
 * looked for beside the application (here: the folder this file is loaded from) first.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

void *LoadLibraryA(const char *name)
{
	Dl_info self;
	char path[4096];
	void *module = NULL;

	if (name == NULL)
		return NULL;
	if (name[0] != '/' && dladdr((void *)LoadLibraryA, &self) && strrchr(self.dli_fname, '/')) {
		snprintf(path, sizeof path, "%.*s/%s",
			(int)(strrchr(self.dli_fname, '/') - self.dli_fname), self.dli_fname, name);
		module = dlopen(path, RTLD_NOW);
	}
	return module ? module : dlopen(name, RTLD_NOW);
}

int FreeLibrary(void *module)
{
	return module != NULL && dlclose(module) == 0;
}

void *GetProcAddress(void *module, const char *name)
{
	return module ? dlsym(module, name) : NULL;
}
