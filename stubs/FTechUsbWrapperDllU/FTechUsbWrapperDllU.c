/*
 * FTechUsbWrapperDllU: a plain stand-in for the USB debugger and its target chip.
 * It is NOT the vendor's library: no USB, no bus, just one debugger with one target chip
 * held in memory, answering the calls src/DllDebuggerAPI.cs declares and the program makes.
 *
 * - SetOptType(op, area) picks the operation and the memory (area) the next pass-through uses.
 * - Pass-through command 0 reads and 1 writes the byRegisterNum entries of S_PreReg in the
 *   area's memory. In the flash area (5) entry 0 is a block instead: adwRegAdd[0] = start,
 *   adwRegVal[0] = count, data in adwRegVal[1..count]; op 40 there erases the flash.
 * - Command 3 asks the target: adwRegVal[1] = 0 scans, 1 asks the link status. The answer is
 *   adwRegVal[0] = slave address (target register 0x88 >> 1), adwRegVal[1] = 0 when the target
 *   answers at the address the debugger uses, 1 when not. A scan finds it and uses its address.
 * - Command 4 writes the debugger's own registers (54 = target address); 7 clears the scan.
 * - GetNandID copies target registers (area 2) from dwStartAddr, dwDataCnt bytes.
 * - The motor: run registers 0x02 (high byte) and 0x03 (low byte) hold the speed command, and
 *   each write to area 2 sets the status block the program reads from 64 after it: the motor
 *   state at 64 (4 RUN while the command is nonzero, 0 IDLE at 0) and the running speed at 68/69,
 *   high byte first, as half the command word (the program reads 0x8000 as its base speed).
 *   Nothing else is modelled: no faults, no ramp, no timing.
 * - The target powers up with its chip ID register (1, area 0x13) at 0x01 and all else 0.
 */
#include <stdint.h>
#include <string.h>

/* Imports are StdCall (__stdcall matters on 32-bit Windows only); the callback is Cdecl. */
#if defined(_WIN32)
#define STUB_API __declspec(dllexport)
#define STUB_CALL __stdcall
#define STUB_CDECL __cdecl
#else
#define STUB_API __attribute__((visibility("default")))
#define STUB_CALL
#define STUB_CDECL
#endif

typedef int32_t BOOL32;           /* a C# bool return or field marshals as a 4-byte Win32 BOOL */
typedef uint16_t char16;          /* one UTF-16 unit (wchar_t is 32-bit on Linux) */

#define MAX_REG_NUM 384
#define MEM_SIZE 1280             /* MAX_EFUSE_NUM: the flash is the largest area */

/* Natural alignment gives the same layouts as the C# sequential structs. */
typedef struct {
    uint16_t byRegisterNum;
    uint8_t byCheckOpt[MAX_REG_NUM];
    uint32_t adwRegAdd[MAX_REG_NUM];
    uint32_t adwRegVal[MAX_REG_NUM];
} S_PreReg;

typedef struct {
    BOOL32 bDisplayd;
    uint16_t wHubIndex;
    uint16_t wPortIndex;
    char16 tszDevSN[250];
} S_DevMapInfo;

typedef struct {
    uint8_t byStatusBuf[64];
} S_ByteArrayDef;

typedef struct {
    uint32_t dwParam;
    char16 ptszParam[256];
} S_UParam;

typedef struct {
    uint8_t byFlag;
    uint16_t wCBCode;
    char16 ptszDevSN[64];
    void *hStatusReportWnd;
} S_StatusParam;

typedef struct {
    S_UParam sParam;
    int32_t eParamType;
    S_StatusParam sStatusParam;
} S_GPL32DownloaderCallbackParam;

/* Sizes the C# comments give; a wrong size fails the build. */
typedef char check_s_prereg[(sizeof(S_PreReg) == 3460) ? 1 : -1];
typedef char check_s_devmapinfo[(sizeof(S_DevMapInfo) == 508) ? 1 : -1];
typedef char check_s_bytearraydef[(sizeof(S_ByteArrayDef) == 64) ? 1 : -1];

typedef void (STUB_CDECL *PFN_GPL32DownloaderCallback)(S_GPL32DownloaderCallbackParam *psParam);

#define CB_DEVICE_UNPLUGGED 1     /* eGPL32_DOWNLOADER_CALLBACK_DEVICE_UNPLUGGED */
#define CBCODE_DEVICEPULLOUTED 2

#define AREA_RUN 2                /* run and status registers */
#define AREA_PARAM 0x13           /* parameter registers 0x85.., chip ID, address */
#define AREA_FLASH 5
#define OP_ERASE 40
#define REG_CHIP_ID 1             /* reads 0x01 on this target */
#define REG_I2CADDR 0x88          /* (slave address << 1) | UVLO disable */
#define REG_SPD_CMD 0x02          /* run area: speed command high byte, 0x03 the low byte */
#define REG_STATUS 64             /* run area: status block, +0 motor state, +4/+5 running speed */
#define MOTOR_IDLE 0
#define MOTOR_RUN 4
#define DBG_TGT_ADDR 54           /* debugger register: address of the target it talks to */
#define NO_ADDR 0xFF

#define ERR_NODEV 1
#define ERR_VALUE 3

static const char k_serial[] = "STANDIN-DBG-0001";
static const uint16_t k_hub = 0, k_port = 1;

static int g_present, g_selected, g_powered;
static uint8_t g_op, g_area;
static uint32_t g_mem[256][MEM_SIZE];   /* target memory per area */
static uint32_t g_dbg[256];             /* the debugger's own registers */
static PFN_GPL32DownloaderCallback g_callback;

static int is_serial(const char16 *s)
{
    size_t i;
    if (s == NULL)
        return 0;
    for (i = 0; k_serial[i] != '\0'; i++)
        if (s[i] != (char16)k_serial[i])
            return 0;
    return s[i] == 0;
}

static void put_serial(char16 *dst)
{
    size_t i;
    for (i = 0; k_serial[i] != '\0'; i++)
        dst[i] = (char16)k_serial[i];
    dst[i] = 0;
}

static uint8_t target_addr(void)
{
    return (uint8_t)((g_mem[AREA_PARAM][REG_I2CADDR] & 0xFF) >> 1);
}

STUB_API BOOL32 STUB_CALL DLL_GPL32DownloaderInitialize(const char16 *ptszConfigFile, const char16 *ptszScriptFile,
                                                        PFN_GPL32DownloaderCallback pfnCallback)
{
    (void)ptszConfigFile;
    (void)ptszScriptFile;
    g_callback = pfnCallback;
    return 1;
}

STUB_API BOOL32 STUB_CALL DLL_GPL32DownloaderEnumerateDevices(void)
{
    /* The stand-in debugger is always on the bus; the target powers up with it once. */
    g_present = 1;
    if (!g_powered) {
        g_mem[AREA_PARAM][REG_CHIP_ID] = 0x01;
        g_dbg[DBG_TGT_ADDR] = NO_ADDR;
        g_powered = 1;
    }
    return 1;
}

STUB_API int32_t STUB_CALL DLL_GPL32DownloaderGetDeviceCount(void)
{
    return g_present ? 1 : 0;
}

STUB_API int32_t STUB_CALL DLL_GPL32DownloaderGetDeviceSerial(int32_t i32DeviceIndex, char16 *strBldDevSn)
{
    if (strBldDevSn == NULL)
        return -1;
    if (!g_present || i32DeviceIndex != 0) {
        strBldDevSn[0] = 0;
        return -1;
    }
    put_serial(strBldDevSn);
    return 0;
}

STUB_API BOOL32 STUB_CALL DLL_GPL32DownloadPlugOutDevice(uint16_t wHubId, uint16_t wPortId, const char16 *ptszDeviceSN)
{
    S_GPL32DownloaderCallbackParam sParam;
    if (!g_present || wHubId != k_hub || wPortId != k_port || !is_serial(ptszDeviceSN))
        return 0;
    g_present = 0;
    g_selected = 0;
    if (g_callback != NULL) {
        memset(&sParam, 0, sizeof(sParam));
        sParam.eParamType = CB_DEVICE_UNPLUGGED;
        sParam.sStatusParam.wCBCode = CBCODE_DEVICEPULLOUTED;
        put_serial(sParam.sStatusParam.ptszDevSN);
        g_callback(&sParam);
    }
    return 1;
}

STUB_API BOOL32 STUB_CALL DLL_GPL32DownloaderSelectDevice(const char16 *ptszDeviceSN)
{
    g_selected = g_present && is_serial(ptszDeviceSN);
    return g_selected;
}

STUB_API BOOL32 STUB_CALL DLL_GPDwnLibGetUSBPortInfoByIdx(int32_t i32DevIndex, S_DevMapInfo *psMapInfo)
{
    if (!g_present || i32DevIndex != 0 || psMapInfo == NULL)
        return 0;
    memset(psMapInfo, 0, sizeof(*psMapInfo));
    psMapInfo->bDisplayd = 1;
    psMapInfo->wHubIndex = k_hub;
    psMapInfo->wPortIndex = k_port;
    put_serial(psMapInfo->tszDevSN);
    return 1;
}

STUB_API BOOL32 STUB_CALL DLL_GPLB32SetOptType(uint8_t byOptType, uint8_t byAccType)
{
    if (!g_selected)
        return 0;
    g_op = byOptType;
    g_area = byAccType;
    return 1;
}

static void motor_follow(void)
{
    uint32_t *run = g_mem[AREA_RUN];
    uint32_t cmd = ((run[REG_SPD_CMD] & 0xFF) << 8) | (run[REG_SPD_CMD + 1] & 0xFF);
    run[REG_STATUS] = cmd != 0 ? MOTOR_RUN : MOTOR_IDLE;
    run[REG_STATUS + 4] = (cmd >> 1) >> 8;
    run[REG_STATUS + 5] = (cmd >> 1) & 0xFF;
}

static int32_t flash_block(uint8_t byWriteData, S_PreReg *p)
{
    uint32_t start = p->adwRegAdd[0], cnt = p->adwRegVal[0], i;
    if (byWriteData == 1 && g_op == OP_ERASE) {
        memset(g_mem[AREA_FLASH], 0, sizeof(g_mem[AREA_FLASH]));
        return 0;
    }
    if (cnt >= MAX_REG_NUM || start > MEM_SIZE || cnt > MEM_SIZE - start)
        return ERR_VALUE;
    for (i = 0; i < cnt; i++) {
        if (byWriteData == 0)
            p->adwRegVal[i + 1] = g_mem[AREA_FLASH][start + i];
        else
            g_mem[AREA_FLASH][start + i] = p->adwRegVal[i + 1];
    }
    return 0;
}

static int32_t pass_through(uint8_t byWriteData, S_PreReg *p)
{
    uint32_t i, n;
    if (!g_selected)
        return ERR_NODEV;
    if (p == NULL || p->byRegisterNum > MAX_REG_NUM)
        return ERR_VALUE;
    n = p->byRegisterNum;
    switch (byWriteData) {
    case 0:
    case 1:
        if (g_area == AREA_FLASH)
            return flash_block(byWriteData, p);
        for (i = 0; i < n; i++)
            if (p->adwRegAdd[i] >= MEM_SIZE)
                return ERR_VALUE;
        for (i = 0; i < n; i++) {
            if (byWriteData == 0)
                p->adwRegVal[i] = g_mem[g_area][p->adwRegAdd[i]];
            else
                g_mem[g_area][p->adwRegAdd[i]] = p->adwRegVal[i];
        }
        if (byWriteData == 1 && g_area == AREA_RUN)
            motor_follow();
        return 0;
    case 3:
        if (n < 2)
            return ERR_VALUE;
        if (p->adwRegVal[1] == 0)
            g_dbg[DBG_TGT_ADDR] = target_addr();
        if (g_dbg[DBG_TGT_ADDR] == target_addr()) {
            p->adwRegVal[0] = target_addr();
            p->adwRegVal[1] = 0;
        } else {
            p->adwRegVal[0] = g_dbg[DBG_TGT_ADDR];
            p->adwRegVal[1] = 1;
        }
        return 0;
    case 4:
        for (i = 0; i < n; i++)
            if (p->adwRegAdd[i] >= 256)
                return ERR_VALUE;
        for (i = 0; i < n; i++)
            g_dbg[p->adwRegAdd[i]] = p->adwRegVal[i];
        return 0;
    case 7:
        g_dbg[DBG_TGT_ADDR] = NO_ADDR;
        return 0;
    default:
        return ERR_VALUE;
    }
}

STUB_API int32_t STUB_CALL DLL_GPLB32CmdPassThrough(uint8_t byWriteData, S_PreReg *psPreReg)
{
    return pass_through(byWriteData, psPreReg);
}

STUB_API int32_t STUB_CALL DLL_FT8215CmdPassThrough(uint8_t byWriteData, S_PreReg *psPreReg)
{
    return pass_through(byWriteData, psPreReg);
}

STUB_API int32_t STUB_CALL DLL_GPLB32DownloaderGetNandID(const char16 *ptszDeviceSN, uint32_t dwStartAddr,
                                                         S_ByteArrayDef *pbyNandID, uint32_t dwDataCnt)
{
    uint32_t i;
    if (!g_selected || !is_serial(ptszDeviceSN))
        return ERR_NODEV;
    if (pbyNandID == NULL || dwDataCnt > sizeof(pbyNandID->byStatusBuf) || dwStartAddr > 256 || dwDataCnt > 256 - dwStartAddr)
        return ERR_VALUE;
    for (i = 0; i < dwDataCnt; i++)
        pbyNandID->byStatusBuf[i] = (uint8_t)g_mem[AREA_RUN][dwStartAddr + i];
    return 0;
}
