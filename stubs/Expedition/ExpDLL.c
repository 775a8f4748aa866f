/* Stand-in for the library of the Expedition navigation program (ExpDLL.dll), a host program that is not
   rebuilt here; used to run and test LorroZa's Expedition exchange (VelnonorExpedition.cs, ExpedWrite.cs).
   A plain host with the exports LorroZa binds: a table of named variables (one boat), the system flags and
   values of its start line, and the MOB mark. Built as ExpDLL.so by build-and-test.sh. */
#include <stdio.h>
#include <string.h>

#define NVARS 210
#define TWS 5
#define TWD 6
#define CURDIR 11
#define CURRATE 12
#define LAT 48
#define LON 49
#define TIMER 204     /* start timer, in days */
#define MOBLAT 205    /* the MOB mark, in degrees */
#define MOBLON 206
#define SYSVAR 12     /* start values: TWD, TWS, current direction and rate at the start */
#define SYSBOOL 36    /* their flags: set while the start values hold */

static double vars[NVARS];
static double sysVars[SYSVAR + 4];
static int sysBools[SYSBOOL + 4];

static const char *KnownName(short id)
{
	switch (id)
	{
		case TWS: return "TWS";
		case TWD: return "TWD";
		case CURDIR: return "CurDir";
		case CURRATE: return "CurRate";
		case LAT: return "Lat";
		case LON: return "Lon";
		case TIMER: return "StartTimer";
		case MOBLAT: return "MOBLat";
		case MOBLON: return "MOBLon";
	}
	return 0;
}

void GetExpVarNum(short *num)
{
	*num = NVARS;
}

/* name: 17 bytes, NUL-padded */
void GetExpVarName(short id, char *name)
{
	char text[17];
	const char *known = KnownName(id);
	if (known) snprintf(text, sizeof text, "%s", known);
	else snprintf(text, sizeof text, "Var%03d", id);
	strncpy(name, text, 17);
}

/* The timer starting takes the start values and sets their flags; the timer back at 0 clears them. */
void SetExpVar(short id, double value, short boat)
{
	int j;
	if (id < 0 || id >= NVARS) return;
	if (id == TIMER && vars[TIMER] <= 0 && value > 0)
	{
		sysVars[SYSVAR] = vars[TWD];
		sysVars[SYSVAR + 1] = vars[TWS];
		sysVars[SYSVAR + 2] = vars[CURDIR];
		sysVars[SYSVAR + 3] = vars[CURRATE];
	}
	if (id == TIMER)
		for (j = 0; j < 4; j++) sysBools[SYSBOOL + j] = value > 0;
	vars[id] = value;
}

void GetExpVar(short id, double *value, short boat, short *idOut)
{
	if (id < 0 || id >= NVARS) return;
	*value = vars[id];
	*idOut = id;
}

void GetSysBool(short id, int *value)
{
	if (id >= 0 && id < SYSBOOL + 4) *value = sysBools[id];
}

void GetSysVar(short id, double *value)
{
	if (id >= 0 && id < SYSVAR + 4) *value = sysVars[id];
}

void SetMOB(double lat, double lon)
{
	vars[MOBLAT] = lat;
	vars[MOBLON] = lon;
}
