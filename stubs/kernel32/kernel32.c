/* Stand-in for the Windows kernel32 global-atom functions (GlobalAddAtom, GlobalFindAtom,
   GlobalDeleteAtom) that the add-in package calls, for running it under mono on Linux.
   Built with gcc into libkernel32.dll.so. Strings arrive as UTF-8 (CharSet.Auto on Linux).
   Atoms are reference counted and numbered from 0xC000, names compared without case, as on
   Windows; unlike Windows the table lives in this process only, not across processes. */
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define FIRST_ATOM 0xC000
#define ATOM_COUNT 0x4000
#define MAX_NAME 255

static char *names[ATOM_COUNT];
static unsigned refs[ATOM_COUNT];

static int find(const char *name)
{
    for (int i = 0; i < ATOM_COUNT; i++)
        if (names[i] && strcasecmp(names[i], name) == 0)
            return i;
    return -1;
}

static int valid(const char *name)
{
    return name && *name && strlen(name) <= MAX_NAME;
}

unsigned short GlobalFindAtom(const char *name)
{
    int i = valid(name) ? find(name) : -1;
    return i < 0 ? 0 : FIRST_ATOM + i;
}

unsigned short GlobalAddAtom(const char *name)
{
    if (!valid(name))
        return 0;
    int i = find(name);
    if (i < 0) {
        for (i = 0; i < ATOM_COUNT && names[i]; i++)
            ;
        if (i == ATOM_COUNT || !(names[i] = strdup(name)))
            return 0;
    }
    refs[i]++;
    return FIRST_ATOM + i;
}

/* Returns 0 on success and the atom itself when it is not in the table, as Windows does. */
unsigned short GlobalDeleteAtom(unsigned short atom)
{
    int i = atom - FIRST_ATOM;
    if (atom < FIRST_ATOM || !names[i])
        return atom;
    if (--refs[i] == 0) {
        free(names[i]);
        names[i] = NULL;
    }
    return 0;
}
