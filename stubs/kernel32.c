/*
 * Stand-in for the Windows kernel32 entry points that Agilent.Vsa.Util.AppUtil, the FLEXlm wrapper and
 * LicenseCrypKey import, written over Linux: the environment, /proc, dlopen and kill.
 * Built with gcc into libkernel32.so; Security.dll.config maps kernel32 / kernel32.dll to it.
 */
#include <dirent.h>
#include <dlfcn.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* GetWindowsDirectoryA / GetSystemWindowsDirectoryA: the WINDIR environment variable. */
static int windows_directory(char *buffer, int size)
{
    const char *dir = getenv("WINDIR");
    int length;
    if (dir == NULL)
        dir = "";
    length = (int)strlen(dir);
    if (buffer == NULL || size <= length)
        return length + 1;
    memcpy(buffer, dir, (size_t)length + 1);
    return length;
}

int GetWindowsDirectoryA(char *buffer, int size) { return windows_directory(buffer, size); }
int GetSystemWindowsDirectoryA(char *buffer, int size) { return windows_directory(buffer, size); }

int GetComputerNameA(char *buffer, int *size)
{
    char name[256];
    int length;
    if (gethostname(name, sizeof(name)) != 0)
        return 0;
    name[sizeof(name) - 1] = '\0';
    length = (int)strlen(name);
    if (buffer == NULL || *size <= length) {
        *size = length + 1;
        return 0;
    }
    memcpy(buffer, name, (size_t)length + 1);
    *size = length;
    return 1;
}

/* Module handles are 32-bit ints on the managed side, so they index this table of dlopen handles. */
#define MAX_MODULES 64
static void *modules[MAX_MODULES];
static char *module_paths[MAX_MODULES];

int LoadLibrary(const char *path)
{
    char *unix_path;
    char *c;
    void *handle;
    int i;
    if (path == NULL)
        return 0;
    unix_path = strdup(path);
    for (c = unix_path; *c; c++)
        if (*c == '\\')
            *c = '/';
    handle = dlopen(unix_path, RTLD_NOW);
    if (handle == NULL) {
        free(unix_path);
        return 0;
    }
    for (i = 1; i < MAX_MODULES; i++) {
        if (modules[i] == NULL) {
            modules[i] = handle;
            module_paths[i] = unix_path;
            return i;
        }
    }
    dlclose(handle);
    free(unix_path);
    return 0;
}

int FreeLibrary(int module)
{
    if (module <= 0 || module >= MAX_MODULES || modules[module] == NULL)
        return 0;
    dlclose(modules[module]);
    free(module_paths[module]);
    modules[module] = NULL;
    module_paths[module] = NULL;
    return 1;
}

/* Module 0 is the running program. */
int GetModuleFileNameA(int module, char *buffer, int size)
{
    char path[4096];
    int length;
    if (size <= 0)
        return 0;
    if (module == 0) {
        ssize_t n = readlink("/proc/self/exe", path, sizeof(path) - 1);
        if (n < 0)
            return 0;
        path[n] = '\0';
    } else if (module > 0 && module < MAX_MODULES && module_paths[module] != NULL) {
        snprintf(path, sizeof(path), "%s", module_paths[module]);
    } else {
        return 0;
    }
    length = (int)strlen(path);
    if (length >= size)
        length = size - 1;
    memcpy(buffer, path, (size_t)length);
    buffer[length] = '\0';
    return length;
}

/* Handles: a process snapshot (an open /proc listing) or an opened process. */
enum handle_kind { SNAPSHOT_HANDLE = 1, PROCESS_HANDLE = 2 };
struct handle {
    enum handle_kind kind;
    DIR *proc;
    int pid;
};

/* Same layout as the managed PROCESSENTRY32 (sequential, ANSI, 260-character name). */
struct process_entry {
    uint32_t dwSize;
    uint32_t cntUsage;
    uint32_t th32ProcessID;
    void *th32DefaultHeapID;
    uint32_t th32ModuleID;
    uint32_t cntThreads;
    uint32_t th32ParentProcessID;
    int32_t pcPriClassBase;
    uint32_t dwFlags;
    char szExeFile[260];
};

void *CreateToolhelp32Snapshot(uint32_t flags, uint32_t process_id)
{
    struct handle *snapshot = calloc(1, sizeof(struct handle));
    (void)flags;
    (void)process_id;
    snapshot->kind = SNAPSHOT_HANDLE;
    snapshot->proc = opendir("/proc");
    if (snapshot->proc == NULL) {
        free(snapshot);
        return (void *)-1; /* INVALID_HANDLE_VALUE */
    }
    return snapshot;
}

/* The executable's file name, or the command name when the executable cannot be read. */
static void process_name(int pid, char *name, size_t size)
{
    char path[64];
    char target[4096];
    ssize_t n;
    FILE *comm;
    snprintf(path, sizeof(path), "/proc/%d/exe", pid);
    n = readlink(path, target, sizeof(target) - 1);
    if (n > 0) {
        char *base;
        target[n] = '\0';
        base = strrchr(target, '/');
        snprintf(name, size, "%s", base ? base + 1 : target);
        return;
    }
    name[0] = '\0';
    snprintf(path, sizeof(path), "/proc/%d/comm", pid);
    comm = fopen(path, "r");
    if (comm != NULL) {
        if (fgets(name, (int)size, comm) != NULL)
            name[strcspn(name, "\n")] = '\0';
        fclose(comm);
    }
}

static int next_process(struct handle *snapshot, struct process_entry *entry)
{
    struct dirent *dirent;
    if (snapshot == NULL || snapshot == (void *)-1 || snapshot->kind != SNAPSHOT_HANDLE)
        return 0;
    while ((dirent = readdir(snapshot->proc)) != NULL) {
        char *end;
        long pid = strtol(dirent->d_name, &end, 10);
        if (*end != '\0' || pid <= 0)
            continue;
        entry->th32ProcessID = (uint32_t)pid;
        process_name((int)pid, entry->szExeFile, sizeof(entry->szExeFile));
        return 1;
    }
    return 0;
}

int Process32First(struct handle *snapshot, struct process_entry *entry)
{
    if (snapshot == NULL || snapshot == (void *)-1 || snapshot->kind != SNAPSHOT_HANDLE)
        return 0;
    rewinddir(snapshot->proc);
    return next_process(snapshot, entry);
}

int Process32Next(struct handle *snapshot, struct process_entry *entry)
{
    return next_process(snapshot, entry);
}

void *OpenProcess(int access, int inherit, int pid)
{
    struct handle *process;
    (void)access;
    (void)inherit;
    if (pid <= 0 || kill(pid, 0) != 0)
        return NULL;
    process = calloc(1, sizeof(struct handle));
    process->kind = PROCESS_HANDLE;
    process->pid = pid;
    return process;
}

int TerminateProcess(struct handle *process, int exit_code)
{
    (void)exit_code;
    if (process == NULL || process->kind != PROCESS_HANDLE)
        return 0;
    return kill(process->pid, SIGKILL) == 0;
}

int CloseHandle(struct handle *handle)
{
    if (handle == NULL || handle == (void *)-1)
        return 0;
    if (handle->kind == SNAPSHOT_HANDLE)
        closedir(handle->proc);
    free(handle);
    return 1;
}
