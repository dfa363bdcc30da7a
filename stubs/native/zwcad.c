/* ZWCAD stand-in: the zwcad.exe entry points that ZWLibrary imports, each calling back into the managed stand-in
   (Application/Native.cs registers the callbacks through zwcad_register). An entry point called before that asks
   the Mono runtime of the process to run Native.Register, so it works whichever call comes first. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>

typedef uint16_t wchar16; /* strings of CharSet.Unicode arrive as UTF-16, those of CharSet.Auto as UTF-8 */
enum { FunHelp, Cmd, EvaluateLisp, GetSym, Meter, MeterPos, MeterStop, Count };
static void *callback[Count];

void zwcad_register(int index, void *function) { if (index >= 0 && index < Count) callback[index] = function; }

static void *mono(const char *name) { return dlsym(RTLD_DEFAULT, name); }
static int ready(int i)
{
    if (!callback[i])
    {
        void *(*image_loaded)(const char *) = mono("mono_image_loaded");
        void *(*load)(const char *, void *) = mono("mono_assembly_load_with_partial_name");
        void *(*get_image)(void *) = mono("mono_assembly_get_image");
        void *(*class_from_name)(void *, const char *, const char *) = mono("mono_class_from_name");
        void *(*method)(void *, const char *, int) = mono("mono_class_get_method_from_name");
        void *(*invoke)(void *, void *, void **, void **) = mono("mono_runtime_invoke");
        void *image = 0, *assembly, *klass, *reg, *exc = 0;
        if (!image_loaded || !load || !get_image || !class_from_name || !method || !invoke) return 0;
        if (!(image = image_loaded("ZwcadStandIn")) && (assembly = load("ZwcadStandIn", 0))) image = get_image(assembly);
        if (image && (klass = class_from_name(image, "ZwSoft.ZwCAD.ApplicationServices", "Native"))
            && (reg = method(klass, "Register", 0))) invoke(reg, 0, 0, &exc);
    }
    return callback[i] != 0;
}

#define CALL(i, type, ...) (ready(i) ? ((type)callback[i])(__VA_ARGS__) : -5001)
int zcedSetFunHelp(const char *name, const char *file, const char *topic, int cmd)
{ return CALL(FunHelp, int (*)(const char *, const char *, const char *, int), name, file, topic, cmd); }
int zcedCmd(void *resbuf) { return CALL(Cmd, int (*)(void *), resbuf); }
int zcedEvaluateLisp(const wchar16 *text, void **result) { *result = 0; return CALL(EvaluateLisp, int (*)(const wchar16 *, void **), text, result); }
int zcedGetSym(const wchar16 *name, void **result) { *result = 0; return CALL(GetSym, int (*)(const wchar16 *, void **), name, result); }
int zcedSetStatusBarProgressMeter(const wchar16 *message, int min, int max)
{ return CALL(Meter, int (*)(const wchar16 *, int, int), message, min, max); }
int zcedSetStatusBarProgressMeterPos(int pos) { return CALL(MeterPos, int (*)(int), pos); }
int zcedSetStatusBarProgressMeterStop(void) { return ready(MeterStop) ? ((int (*)(void))callback[MeterStop])() : -5001; }
