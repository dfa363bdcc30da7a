/* ZWCAD stand-in: the zwcad.exe entry points that ZWLibrary imports, each calling back into the managed stand-in
   (Application/Native.cs registers the callbacks through zwcad_register). Until then they return RTERROR. */
#include <stdint.h>

typedef uint16_t wchar16; /* strings of CharSet.Unicode arrive as UTF-16, those of CharSet.Auto as UTF-8 */
enum { FunHelp, Cmd, EvaluateLisp, GetSym, Meter, MeterPos, MeterStop, Count };
static void *callback[Count];

void zwcad_register(int index, void *function) { if (index >= 0 && index < Count) callback[index] = function; }

#define CALL(i, type, ...) (callback[i] ? ((type)callback[i])(__VA_ARGS__) : -5001)
int zcedSetFunHelp(const char *name, const char *file, const char *topic, int cmd)
{ return CALL(FunHelp, int (*)(const char *, const char *, const char *, int), name, file, topic, cmd); }
int zcedCmd(void *resbuf) { return CALL(Cmd, int (*)(void *), resbuf); }
int zcedEvaluateLisp(const wchar16 *text, void **result) { *result = 0; return CALL(EvaluateLisp, int (*)(const wchar16 *, void **), text, result); }
int zcedGetSym(const wchar16 *name, void **result) { *result = 0; return CALL(GetSym, int (*)(const wchar16 *, void **), name, result); }
int zcedSetStatusBarProgressMeter(const wchar16 *message, int min, int max)
{ return CALL(Meter, int (*)(const wchar16 *, int, int), message, min, max); }
int zcedSetStatusBarProgressMeterPos(int pos) { return CALL(MeterPos, int (*)(int), pos); }
int zcedSetStatusBarProgressMeterStop(void) { return callback[MeterStop] ? ((int (*)(void))callback[MeterStop])() : -5001; }
