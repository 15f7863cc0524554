/*
 * Stand-in for the LiteCAD engine (Litecad64.dll / lcad.dll), which can't be had here.
 * A small working replacement: drawings live in memory (layers, one entity block, entities with
 * typed properties, polyline and road-plan vertices) and are saved to and loaded from a plain text
 * file of this stand-in's own format. Ids and kinds: shared/litecad.md.
 * The "lc..." entry points take UTF-16 strings (CharSet.Unicode); the plain ones, bound by the
 * BricsCAD build's Lcad.cs, take and return UTF-8.
 */
#define _GNU_SOURCE
#include <locale.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { T_NONE, T_INT, T_FLOAT, T_STR };
enum { K_LAYER = 1, K_BLOCK = 10, K_VERTEX = 20, K_DRAWING = 30 };
enum { K_LINE = 101, K_PLINE = 102, K_CIRCLE = 103, K_ARC = 104, K_POINT = 107, K_TEXT = 110, K_RPLAN = 141 };
enum { P_DRW_BLOCK = 3060, P_DRW_ACTIVE = 3151, P_KIND = 5030, P_ARC_START = 5235, P_ARC_SWEEP = 5236,
       P_ARC_END = 5237, P_RPLAN_LENGTH = 6301, P_RPLAN_COUNT = 6311, P_RPV_X = 10041, P_RPV_Y = 10042 };

typedef struct Prop {
    int id, type;
    long i; double f; char *s;
} Prop;

typedef struct Obj {
    int kind;
    Prop *props; int nprops;
    struct Obj **items; int nitems;   /* layers, entities or vertices, in the order added */
    struct Obj *block;                /* a drawing's entity block */
} Obj;

static Obj *obj_new(int kind)
{
    Obj *o = calloc(1, sizeof(Obj));
    o->kind = kind;
    return o;
}

static void obj_free(Obj *o)
{
    if (!o) return;
    for (int i = 0; i < o->nprops; i++) free(o->props[i].s);
    for (int i = 0; i < o->nitems; i++) obj_free(o->items[i]);
    free(o->props); free(o->items);
    if (o->block) obj_free(o->block);
    free(o);
}

static Obj *obj_add(Obj *parent, Obj *child)
{
    parent->items = realloc(parent->items, (parent->nitems + 1) * sizeof(Obj *));
    parent->items[parent->nitems++] = child;
    return child;
}

static Obj *obj_next(Obj *parent, Obj *item)
{
    for (int i = 0; parent && i + 1 < parent->nitems; i++)
        if (parent->items[i] == item) return parent->items[i + 1];
    return NULL;
}

static Prop *prop_find(Obj *o, int id)
{
    for (int i = 0; o && i < o->nprops; i++)
        if (o->props[i].id == id) return &o->props[i];
    return NULL;
}

static Prop *prop_set(Obj *o, int id, int type)
{
    Prop *p = prop_find(o, id);
    if (!p) {
        o->props = realloc(o->props, (o->nprops + 1) * sizeof(Prop));
        p = &o->props[o->nprops++];
        memset(p, 0, sizeof(Prop));
        p->id = id;
    }
    free(p->s);
    p->s = NULL;
    p->type = type;
    return p;
}

static void put_int(Obj *o, int id, long v) { if (o) prop_set(o, id, T_INT)->i = v; }
static void put_float(Obj *o, int id, double v) { if (o) prop_set(o, id, T_FLOAT)->f = v; }
static void put_str(Obj *o, int id, const char *v) { if (o) prop_set(o, id, T_STR)->s = strdup(v ? v : ""); }

static double get_float(Obj *o, int id);

/* Length of the line through a road plan's vertices, and the point at a station along it. */
static double rplan_length(Obj *road)
{
    double len = 0;
    for (int i = 1; i < road->nitems; i++)
        len += hypot(get_float(road->items[i], P_RPV_X) - get_float(road->items[i - 1], P_RPV_X),
                     get_float(road->items[i], P_RPV_Y) - get_float(road->items[i - 1], P_RPV_Y));
    return len;
}

static double get_float(Obj *o, int id)
{
    if (!o) return 0;
    if (o->kind == K_ARC && id == P_ARC_END) return get_float(o, P_ARC_START) + get_float(o, P_ARC_SWEEP);
    if (o->kind == K_RPLAN && id == P_RPLAN_LENGTH) return rplan_length(o);
    Prop *p = prop_find(o, id);
    if (!p) return 0;
    return p->type == T_FLOAT ? p->f : p->type == T_INT ? (double)p->i : 0;
}

static long get_int(Obj *o, int id)
{
    if (!o) return 0;
    if (o->kind == K_RPLAN && id == P_RPLAN_COUNT) return o->nitems;
    Prop *p = prop_find(o, id);
    if (!p) return 0;
    return p->type == T_INT ? p->i : p->type == T_FLOAT ? (long)p->f : 0;
}

static const char *get_str(Obj *o, int id)
{
    Prop *p = prop_find(o, id);
    return p && p->type == T_STR ? p->s : "";
}

/* A drawing's one entity block answers both the entity block (3060) and the active one (3151). */
static Obj *get_handle(Obj *o, int id)
{
    return o && o->kind == K_DRAWING && (id == P_DRW_ACTIVE || id == P_DRW_BLOCK) ? o->block : NULL;
}

static Obj *entity(Obj *block, int kind)
{
    if (!block) return NULL;
    Obj *e = obj_add(block, obj_new(kind));
    put_int(e, P_KIND, kind);
    return e;
}

static void rplan_point(Obj *road, double dist, double *x, double *y)
{
    *x = *y = 0;
    if (!road || road->nitems == 0) return;
    *x = get_float(road->items[0], P_RPV_X);
    *y = get_float(road->items[0], P_RPV_Y);
    for (int i = 1; i < road->nitems; i++) {
        double x2 = get_float(road->items[i], P_RPV_X), y2 = get_float(road->items[i], P_RPV_Y);
        double seg = hypot(x2 - *x, y2 - *y);
        if (dist <= seg && seg > 0) {
            double t = dist < 0 ? 0 : dist / seg;
            *x += (x2 - *x) * t;
            *y += (y2 - *y) * t;
            return;
        }
        dist -= seg;
        *x = x2;
        *y = y2;
    }
}

/* ---- strings ---- */

static char *utf16_to_utf8(const uint16_t *w)
{
    size_t n = 0;
    while (w && w[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* The string property last asked for with lcPropGetStr2, as UTF-16 code units for lcPropGetChar. */
static uint16_t *str_units;
static int str_count;

static int utf8_to_units(const char *s)
{
    const unsigned char *u = (const unsigned char *)s;
    free(str_units);
    str_units = malloc((strlen(s) + 1) * 2 * sizeof(uint16_t));
    str_count = 0;
    while (*u) {
        uint32_t c = *u++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
        while (more-- > 0 && (*u & 0xC0) == 0x80) c = (c << 6) | (*u++ & 0x3F);
        if (c >= 0x10000) {
            c -= 0x10000;
            str_units[str_count++] = 0xD800 + (c >> 10);
            str_units[str_count++] = 0xDC00 + (c & 0x3FF);
        } else str_units[str_count++] = c;
    }
    return str_count;
}

/* ---- file ---- */

static void write_text(FILE *f, const char *s)
{
    for (; *s; s++) {
        if (*s == '\\') fputs("\\\\", f);
        else if (*s == '\n') fputs("\\n", f);
        else if (*s == '\r') fputs("\\r", f);
        else fputc(*s, f);
    }
}

static void write_props(FILE *f, Obj *o)
{
    for (int i = 0; i < o->nprops; i++) {
        Prop *p = &o->props[i];
        if (p->id == P_KIND) continue;
        if (p->type == T_INT) fprintf(f, "I %d %ld\n", p->id, p->i);
        else if (p->type == T_FLOAT) fprintf(f, "F %d %.17g\n", p->id, p->f);
        else if (p->type == T_STR) { fprintf(f, "S %d ", p->id); write_text(f, p->s); fputc('\n', f); }
    }
}

static int drw_save(Obj *drw, const char *path)
{
    FILE *f = fopen(path, "w");
    if (!f) return 0;
    fputs("LITECAD-STANDIN 1\n", f);
    for (int i = 0; i < drw->nitems; i++) { fputs("LAYER\n", f); write_props(f, drw->items[i]); }
    for (int i = 0; drw->block && i < drw->block->nitems; i++) {
        Obj *e = drw->block->items[i];
        fprintf(f, "ENT %d\n", e->kind);
        write_props(f, e);
        for (int v = 0; v < e->nitems; v++) { fputs("VER\n", f); write_props(f, e->items[v]); }
    }
    return fclose(f) == 0;
}

static int drw_load(Obj *drw, const char *path)
{
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    char *line = NULL;
    size_t cap = 0;
    ssize_t len = getline(&line, &cap, f);
    int ok = len > 0 && strncmp(line, "LITECAD-STANDIN 1", 17) == 0;
    Obj *current = NULL, *ent = NULL;
    while (ok && (len = getline(&line, &cap, f)) > 0) {
        while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r')) line[--len] = 0;
        int id, n = 0;
        if (len == 0) continue;
        if (strcmp(line, "LAYER") == 0) current = obj_add(drw, obj_new(K_LAYER));
        else if (sscanf(line, "ENT %d", &id) == 1) current = ent = entity(drw->block, id);
        else if (strcmp(line, "VER") == 0 && ent) current = obj_add(ent, obj_new(K_VERTEX));
        else if (current && sscanf(line + 1, " %d%n", &id, &n) == 1 && n > 0) {
            const char *v = line + 1 + n + (line[1 + n] == ' ');
            if (line[0] == 'I') put_int(current, id, strtol(v, NULL, 10));
            else if (line[0] == 'F') put_float(current, id, strtod(v, NULL));
            else if (line[0] == 'S') {
                char *s = strdup(v), *d = s;
                for (const char *c = v; *c; c++) {
                    if (*c == '\\' && c[1]) { c++; *d++ = *c == 'n' ? '\n' : *c == 'r' ? '\r' : *c; }
                    else *d++ = *c;
                }
                *d = 0;
                put_str(current, id, s);
                free(s);
            } else ok = 0;
        } else ok = 0;
    }
    free(line);
    fclose(f);
    return ok;
}

/* Numbers in the file are written and read in the C locale, whatever the host process set. */
static int with_c_locale(int save, Obj *drw, const char *path)
{
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    locale_t old = uselocale(c);
    int ok = save ? drw_save(drw, path) : drw_load(drw, path);
    uselocale(old);
    freelocale(c);
    return ok;
}

/* ---- entry points ---- */

#define API __attribute__((visibility("default")))

API int lcInitialize(void) { return 1; }
API int lcUninitialize(int bSaveConfig) { return 1; }

API void *lcCreateDrawing(void)
{
    Obj *drw = obj_new(K_DRAWING);
    drw->block = obj_new(K_BLOCK);
    return drw;
}

API int lcDeleteDrawing(void *hDrw) { obj_free(hDrw); return 1; }

API int lcDrwLoad(void *hDrw, const uint16_t *fileName, void *hWnd)
{
    char *path = utf16_to_utf8(fileName);
    int ok = hDrw && with_c_locale(0, hDrw, path);
    free(path);
    return ok;
}

API int lcDrwSave(void *hDrw, const uint16_t *fileName, int bBackup, void *hWnd)
{
    char *path = utf16_to_utf8(fileName);
    int ok = hDrw && with_c_locale(1, hDrw, path);
    free(path);
    return ok;
}

API void *lcDrwAddLayer(void *hDrw, const uint16_t *name, const uint16_t *color, void *hLtype, int lineWeight)
{
    if (!hDrw) return NULL;
    Obj *layer = obj_add(hDrw, obj_new(K_LAYER));
    char *s = utf16_to_utf8(name);
    put_str(layer, 4002, s);
    free(s);
    s = utf16_to_utf8(color);
    put_int(layer, 4102, strtol(s, NULL, 10));
    free(s);
    return layer;
}

API void *lcDrwGetFirstObject(void *hDrw, int type)
{
    Obj *drw = hDrw;
    if (!drw) return NULL;
    if (type == K_BLOCK) return drw->block;
    return type == K_LAYER && drw->nitems > 0 ? drw->items[0] : NULL;
}

API void *lcDrwGetNextObject(void *hDrw, void *hObj) { return obj_next(hDrw, hObj); }

API void *lcPropGetHandle(void *hObj, int id) { return get_handle(hObj, id); }
API int lcPropGetInt(void *hObj, int id) { return (int)get_int(hObj, id); }
API double lcPropGetFloat(void *hObj, int id) { return get_float(hObj, id); }
API int lcPropGetStr2(void *hObj, int id) { return utf8_to_units(get_str(hObj, id)); }
API int lcPropGetChar(int i) { return i >= 0 && i < str_count ? str_units[i] : 0; }

/* The plug-ins only put back the drawing's own block (3060), which the drawing already holds. */
API int lcPropPutHandle(void *hObj, int id, void *h) { return hObj != NULL; }
API int lcPropPutInt(void *hObj, int id, int v) { put_int(hObj, id, v); return hObj != NULL; }
API int lcPropPutFloat(void *hObj, int id, double v) { put_float(hObj, id, v); return hObj != NULL; }

API int lcPropPutStr(void *hObj, int id, const uint16_t *v)
{
    char *s = utf16_to_utf8(v);
    put_str(hObj, id, s);
    free(s);
    return hObj != NULL;
}

API void *lcBlockGetFirstEnt(void *hBlock)
{
    Obj *b = hBlock;
    return b && b->nitems > 0 ? b->items[0] : NULL;
}

API void *lcBlockGetNextEnt(void *hBlock, void *hEnt) { return obj_next(hBlock, hEnt); }

API void *lcBlockAddPoint(void *hBlock, double x, double y)
{
    Obj *e = entity(hBlock, K_POINT);
    put_float(e, 5102, x); put_float(e, 5103, y);
    return e;
}

API void *lcBlockAddLine(void *hBlock, double x1, double y1, double x2, double y2)
{
    Obj *e = entity(hBlock, K_LINE);
    put_float(e, 5131, x1); put_float(e, 5132, y1); put_float(e, 5134, x2); put_float(e, 5135, y2);
    return e;
}

API void *lcBlockAddPolyline(void *hBlock, int fitType, int bClosed, int bFilled) { return entity(hBlock, K_PLINE); }

API void *lcPlineAddVer(void *hPline, void *hVerAfter, double x, double y)
{
    if (!hPline) return NULL;
    Obj *v = obj_add(hPline, obj_new(K_VERTEX));
    put_float(v, 10001, x); put_float(v, 10002, y);
    return v;
}

API int lcPlineEnd(void *hPline) { return hPline != NULL; }

API void *lcPlineGetFirstVer(void *hPline)
{
    Obj *p = hPline;
    return p && p->nitems > 0 ? p->items[0] : NULL;
}

API void *lcPlineGetNextVer(void *hPline, void *hVer) { return obj_next(hPline, hVer); }

API void *lcBlockAddCircle(void *hBlock, double x, double y, double r, int bFilled)
{
    Obj *e = entity(hBlock, K_CIRCLE);
    put_float(e, 5201, x); put_float(e, 5202, y); put_float(e, 5204, r);
    return e;
}

API void *lcBlockAddArc(void *hBlock, double x, double y, double r, double start, double sweep)
{
    Obj *e = entity(hBlock, K_ARC);
    put_float(e, 5231, x); put_float(e, 5232, y); put_float(e, 5234, r);
    put_float(e, P_ARC_START, start); put_float(e, P_ARC_SWEEP, sweep);
    return e;
}

API void *lcBlockAddMText(void *hBlock, const uint16_t *text, double x, double y, double width, int align,
                          double angle, double height, double widthFactor)
{
    Obj *e = entity(hBlock, K_TEXT);
    char *s = utf16_to_utf8(text);
    put_str(e, 5402, s);
    free(s);
    put_int(e, 5405, align); put_float(e, 5406, height);
    put_float(e, 5407, x); put_float(e, 5408, y); put_float(e, 5413, angle);
    return e;
}

API void *lcBlockAddFace(void *hBlock, int flags, double x1, double y1, double z1, double x2, double y2, double z2,
                         double x3, double y3, double z3)
{
    Obj *e = entity(hBlock, 126);
    double v[9] = { x1, y1, z1, x2, y2, z2, x3, y3, z3 };
    for (int i = 0; i < 9; i++) put_float(e, 6281 + i, v[i]);
    return e;
}

API void lcRPlanGetPoint(void *hRoad, double dist, double *x, double *y, double *z, int *flag)
{
    rplan_point(hRoad, dist, x, y);
    *z = 0;
    *flag = 0;
}

API void *lcRPlanGetVer(void *hRoad, int i)
{
    Obj *r = hRoad;
    return r && i >= 0 && i < r->nitems ? r->items[i] : NULL;
}

/* The BricsCAD build's lcad.dll names: the same calls, strings in UTF-8; PropGetStr returns a
   malloc'd copy. */
API void *CreateDrawing(void) { return lcCreateDrawing(); }
API int DeleteDrawing(void *hDrw) { return lcDeleteDrawing(hDrw); }
API int DrwLoad(void *hDrw, const char *fileName, void *hWnd) { return hDrw && with_c_locale(0, hDrw, fileName); }
API void *DrwGetFirstObject(void *hDrw, int type) { return lcDrwGetFirstObject(hDrw, type); }
API void *DrwGetNextObject(void *hDrw, void *hObj) { return lcDrwGetNextObject(hDrw, hObj); }
API void *PropGetHandle(void *hObj, int id) { return lcPropGetHandle(hObj, id); }
API int PropGetInt(void *hObj, int id) { return lcPropGetInt(hObj, id); }
API double PropGetFloat(void *hObj, int id) { return lcPropGetFloat(hObj, id); }
API char *PropGetStr(void *hObj, int id) { return strdup(get_str(hObj, id)); }
API void *PlineGetFirstVer(void *hPline) { return lcPlineGetFirstVer(hPline); }
API void *PlineGetNextVer(void *hPline, void *hVer) { return lcPlineGetNextVer(hPline, hVer); }
API void RPlanGetPoint(void *hRoad, double dist, double *x, double *y, double *z, int *flag) { lcRPlanGetPoint(hRoad, dist, x, y, z, flag); }
API void *RPlanGetVer(void *hRoad, int i) { return lcRPlanGetVer(hRoad, i); }
API void *BlockGetFirstEnt(void *hBlock) { return lcBlockGetFirstEnt(hBlock); }
API void *BlockGetNextEnt(void *hBlock, void *hEnt) { return lcBlockGetNextEnt(hBlock, hEnt); }
