/*
 * winstubs.c - a small stand-in for the Windows libraries kernel32 and shell32, used only
 * when MultipleSearchReplace runs under Mono on Linux. The program's App.config sends its
 * DllImports of kernel32.dll and shell32.dll here with <dllmap> (Mono reads it from the
 * exe's .config); on Windows the real libraries are used and this file plays no part.
 *
 * It holds only what the program calls:
 *   kernel32: AttachConsole, AllocConsole, FreeConsole (Program.cs). On Linux a process
 *             already writes to the terminal it was started from, so there is nothing to
 *             attach or allocate: each call succeeds and Console output reaches the terminal.
 *   shell32:  SHGetFileInfoW (NativeMethods.cs, CharSet.Unicode, which Mono binds to the
 *             "W" name). With SHGFI_TYPENAME it fills szTypeName with a type name made from
 *             the extension, as Windows does for a type it has no registered name for:
 *             "TXT File" for a.txt, "File" when there is no extension. The strings are UTF-16.
 *
 * Build (beside the exe, where App.config's dllmap finds it):
 *   gcc -shared -fPIC -O2 -Wall -o out/libwinstubs.so stubs/native/winstubs.c
 */

#include <stddef.h>
#include <stdint.h>
#include <string.h>

#define WINSTUBS_EXPORT __attribute__((visibility("default")))

typedef int32_t BOOL;

#define SHGFI_TYPENAME 0x000000400u

/* Win32 SHFILEINFOW: the layout the marshalled NativeMethods.SHFILEINFO has. */
typedef struct
{
    void *hIcon;
    int32_t iIcon;
    uint32_t dwAttributes;
    uint16_t szDisplayName[260];
    uint16_t szTypeName[80];
} SHFILEINFOW;

/* ---- kernel32 ---- */

WINSTUBS_EXPORT BOOL AttachConsole(int32_t dwProcessId)
{
    (void)dwProcessId;
    return 1;
}

WINSTUBS_EXPORT BOOL AllocConsole(void)
{
    return 1;
}

WINSTUBS_EXPORT BOOL FreeConsole(void)
{
    return 1;
}

/* ---- shell32 ---- */

/*
 * Writes "<EXTENSION> File" (or "File") for the path into typeName, which holds
 * capacity UTF-16 units including the terminating zero.
 */
static void MakeTypeName(const uint16_t *path, uint16_t *typeName, size_t capacity)
{
    static const char suffix[] = " File";
    const size_t suffixLength = sizeof(suffix) - 1;
    const uint16_t *extension = NULL;
    const uint16_t *p;
    size_t length = 0;
    size_t i;

    if (path != NULL)
    {
        /* The extension is what follows the last dot of the last path part. */
        for (p = path; *p != 0; p++)
        {
            if ((*p == '/') || (*p == '\\'))
            {
                extension = NULL;
            }
            else if (*p == '.')
            {
                extension = p + 1;
            }
        }
    }

    if ((extension != NULL) && (*extension != 0))
    {
        /* Room is kept for " File" and the terminating zero; a longer extension is cut. */
        size_t room = capacity - suffixLength - 1;
        while ((extension[length] != 0) && (length < room))
        {
            uint16_t c = extension[length];
            if ((c >= 'a') && (c <= 'z'))
            {
                c = (uint16_t)(c - 'a' + 'A');
            }
            typeName[length] = c;
            length++;
        }
        /* Do not leave half of a surrogate pair at the cut. */
        if ((extension[length] != 0) && (length > 0) && (typeName[length - 1] >= 0xD800) && (typeName[length - 1] <= 0xDBFF))
        {
            length--;
        }
        for (i = 0; i < suffixLength; i++)
        {
            typeName[length++] = (uint16_t)suffix[i];
        }
    }
    else
    {
        for (i = 1; i < suffixLength; i++)
        {
            typeName[length++] = (uint16_t)suffix[i];
        }
    }
    typeName[length] = 0;
}

/*
 * Only SHGFI_TYPENAME is answered, and from the name alone, as with
 * SHGFI_USEFILEATTRIBUTES; the file need not exist. Returns nonzero on success and 0 when
 * there is no structure to fill or the type name was not asked for.
 */
WINSTUBS_EXPORT uintptr_t SHGetFileInfoW(const uint16_t *pszPath, uint32_t dwFileAttributes, SHFILEINFOW *psfi, uint32_t cbFileInfo, uint32_t uFlags)
{
    (void)dwFileAttributes;
    if ((psfi == NULL) || (cbFileInfo < sizeof(SHFILEINFOW)))
    {
        return 0;
    }
    memset(psfi, 0, sizeof(SHFILEINFOW));
    if ((uFlags & SHGFI_TYPENAME) == 0)
    {
        return 0;
    }
    MakeTypeName(pszPath, psfi->szTypeName, sizeof(psfi->szTypeName) / sizeof(psfi->szTypeName[0]));
    return 1;
}
