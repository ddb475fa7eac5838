/* Stand-in for Windows' winscard.dll: one PC/SC reader with the SafeKeeper SK1032
   card in it, the card kept in a file. The card is present while the file exists
   (path from $SAFEKEEPER_CARD, else "card.sk"); an empty file is a factory-new card.
   The card's whole state is written back to the file after every change. */
#define _POSIX_C_SOURCE 200809L
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

/* Windows layouts: DWORD 32 bits, handles pointer-sized. */
typedef struct { uint32_t dwProtocol; uint32_t cbPciLength; } SCARD_IO_REQUEST;
typedef struct {
    const char *szReader;
    void *pvUserData;
    uint32_t dwCurrentState;
    uint32_t dwEventState;
    uint32_t cbAtr;
    uint8_t rgbAtr[32];
} SCARD_READERSTATE;

#define SCARD_S_SUCCESS             ((int32_t)0)
#define SCARD_E_INVALID_HANDLE      ((int32_t)0x80100003)
#define SCARD_E_INVALID_PARAMETER   ((int32_t)0x80100004)
#define SCARD_E_INSUFFICIENT_BUFFER ((int32_t)0x80100008)
#define SCARD_E_UNKNOWN_READER      ((int32_t)0x80100009)
#define SCARD_E_TIMEOUT             ((int32_t)0x8010000A)
#define SCARD_E_NO_SMARTCARD        ((int32_t)0x8010000C)
#define SCARD_E_CARD_UNSUPPORTED    ((int32_t)0x8010001C)
#define SCARD_E_UNSUPPORTED_FEATURE ((int32_t)0x80100022)
#define SCARD_W_REMOVED_CARD        ((int32_t)0x80100069)

#define SCARD_STATE_CHANGED 0x02
#define SCARD_STATE_EMPTY   0x10
#define SCARD_STATE_PRESENT 0x20
#define SCARD_PROTOCOL_T0   1
#define SCARD_ATTR_ATR_STRING 0x00090303
#define INFINITE 0xFFFFFFFFu

static const char READER[] = "SafeKeeper Stand-in Reader 0";
/* TS, T0 (7 historical bytes), "SK1032", file-system version 4 */
static const uint8_t ATR[9] = { 0x3B, 0x07, 'S', 'K', '1', '0', '3', '2', 0x04 };

/* The card. File layout: MAGIC, then struct card byte for byte (all uint8_t, so no padding). */
#define MEM_SIZE 32768
#define CODE_MAX 16
enum { PIN = 0, PUK = 1 };
static const uint8_t MAX_TRIES[2] = { 3, 10 };
static const char MAGIC[8] = "SK1032s1";

static struct card {
    uint8_t mem[MEM_SIZE];
    uint8_t code[2][CODE_MAX];  /* PIN, PUK */
    uint8_t len[2];
    uint8_t tries[2];
} card;

static int verified[2];         /* since connect */
static uintptr_t card_handle;   /* 0: not connected */
static uintptr_t next_handle = 1;

static const char *card_path(void)
{
    const char *p = getenv("SAFEKEEPER_CARD");
    return p && *p ? p : "card.sk";
}

static int card_present(void)
{
    struct stat st;
    return stat(card_path(), &st) == 0;
}

static void factory_card(void)
{
    memset(&card, 0, sizeof card);
    memcpy(card.code[PIN], "1234", 4);
    card.len[PIN] = 4;
    memcpy(card.code[PUK], "123456789", 9);
    card.len[PUK] = 9;
    card.tries[PIN] = MAX_TRIES[PIN];
    card.tries[PUK] = MAX_TRIES[PUK];
}

/* Loads the card from its file; 0 on success. */
static int load_card(void)
{
    int fd = open(card_path(), O_RDONLY);
    if (fd < 0)
        return -1;
    struct stat st;
    char magic[sizeof MAGIC];
    int ok = fstat(fd, &st) == 0;
    if (ok && st.st_size == 0) {
        factory_card();
    } else {
        ok = ok && st.st_size == (off_t)(sizeof magic + sizeof card)
            && read(fd, magic, sizeof magic) == (ssize_t)sizeof magic
            && memcmp(magic, MAGIC, sizeof magic) == 0
            && read(fd, &card, sizeof card) == (ssize_t)sizeof card;
        for (int i = 0; ok && i < 2; i++)
            ok = card.len[i] >= 1 && card.len[i] <= CODE_MAX && card.tries[i] <= MAX_TRIES[i];
    }
    close(fd);
    return ok ? 0 : -1;
}

/* Writes the card to its file, never creating it; 0 on success. */
static int save_card(void)
{
    int fd = open(card_path(), O_WRONLY | O_TRUNC);
    if (fd < 0)
        return -1;
    int ok = write(fd, MAGIC, sizeof MAGIC) == (ssize_t)sizeof MAGIC
        && write(fd, &card, sizeof card) == (ssize_t)sizeof card;
    return (close(fd) == 0 && ok) ? 0 : -1;
}

/* ---- Contexts and the reader ---- */

int32_t SCardEstablishContext(uint32_t dwScope, const void *r1, const void *r2, uintptr_t *phContext)
{
    (void)dwScope; (void)r1; (void)r2;
    if (!phContext)
        return SCARD_E_INVALID_PARAMETER;
    *phContext = next_handle++;
    return SCARD_S_SUCCESS;
}

int32_t SCardReleaseContext(uintptr_t hContext)
{
    return hContext ? SCARD_S_SUCCESS : SCARD_E_INVALID_HANDLE;
}

int32_t SCardListReadersA(uintptr_t hContext, const char *mszGroups, char *mszReaders, uint32_t *pcchReaders)
{
    (void)mszGroups;
    uint32_t need = sizeof READER + 1;  /* name, NUL, final NUL */
    if (!hContext)
        return SCARD_E_INVALID_HANDLE;
    if (!pcchReaders)
        return SCARD_E_INVALID_PARAMETER;
    if (mszReaders && *pcchReaders < need) {
        *pcchReaders = need;
        return SCARD_E_INSUFFICIENT_BUFFER;
    }
    *pcchReaders = need;
    if (mszReaders) {
        memcpy(mszReaders, READER, sizeof READER);
        mszReaders[sizeof READER] = '\0';
    }
    return SCARD_S_SUCCESS;
}

static int is_reader(const char *name)
{
    return name && strcmp(name, READER) == 0;
}

/* Only looks at whether the file exists: may run beside SCardTransmit. */
int32_t SCardGetStatusChangeA(uintptr_t hContext, uint32_t dwTimeout, SCARD_READERSTATE *rgReaderStates, uint32_t cReaders)
{
    if (!hContext)
        return SCARD_E_INVALID_HANDLE;
    if (cReaders && !rgReaderStates)
        return SCARD_E_INVALID_PARAMETER;
    for (uint32_t i = 0; i < cReaders; i++)
        if (!is_reader(rgReaderStates[i].szReader))
            return SCARD_E_UNKNOWN_READER;

    uint32_t waited = 0;
    for (;;) {
        int present = card_present(), changed = 0;
        uint32_t now = present ? SCARD_STATE_PRESENT : SCARD_STATE_EMPTY;
        for (uint32_t i = 0; i < cReaders; i++) {
            SCARD_READERSTATE *rs = &rgReaderStates[i];
            rs->cbAtr = present ? sizeof ATR : 0;
            if (present)
                memcpy(rs->rgbAtr, ATR, sizeof ATR);
            rs->dwEventState = now;
            if ((rs->dwCurrentState & (SCARD_STATE_PRESENT | SCARD_STATE_EMPTY)) != now) {
                rs->dwEventState |= SCARD_STATE_CHANGED;
                changed = 1;
            }
        }
        if (changed)
            return SCARD_S_SUCCESS;
        if (dwTimeout != INFINITE && waited >= dwTimeout)
            return SCARD_E_TIMEOUT;
        uint32_t step = 100;
        if (dwTimeout != INFINITE && dwTimeout - waited < step)
            step = dwTimeout - waited;
        struct timespec ts = { 0, (long)step * 1000000L };
        nanosleep(&ts, NULL);
        waited += step;
    }
}

/* ---- The card connection ---- */

int32_t SCardConnectA(uintptr_t hContext, const char *szReader, uint32_t dwShareMode,
                      uint32_t dwPreferredProtocols, uintptr_t *phCard, uint32_t *pdwActiveProtocol)
{
    (void)dwShareMode; (void)dwPreferredProtocols;
    if (!hContext)
        return SCARD_E_INVALID_HANDLE;
    if (!phCard)
        return SCARD_E_INVALID_PARAMETER;
    if (!is_reader(szReader))
        return SCARD_E_UNKNOWN_READER;
    if (!card_present())
        return SCARD_E_NO_SMARTCARD;
    if (load_card() != 0)
        return SCARD_E_CARD_UNSUPPORTED;  /* a file that is not a card */
    verified[PIN] = verified[PUK] = 0;
    card_handle = next_handle++;
    *phCard = card_handle;
    if (pdwActiveProtocol)
        *pdwActiveProtocol = SCARD_PROTOCOL_T0;
    return SCARD_S_SUCCESS;
}

int32_t SCardDisconnect(uintptr_t hCard, uint32_t dwDisposition)
{
    (void)dwDisposition;
    if (!hCard || hCard != card_handle)
        return SCARD_E_INVALID_HANDLE;
    card_handle = 0;
    verified[PIN] = verified[PUK] = 0;
    return SCARD_S_SUCCESS;
}

int32_t SCardBeginTransaction(uintptr_t hCard)
{
    return hCard && hCard == card_handle ? SCARD_S_SUCCESS : SCARD_E_INVALID_HANDLE;
}

int32_t SCardEndTransaction(uintptr_t hCard, uint32_t dwDisposition)
{
    (void)dwDisposition;
    return hCard && hCard == card_handle ? SCARD_S_SUCCESS : SCARD_E_INVALID_HANDLE;
}

int32_t SCardGetAttrib(uintptr_t hCard, uint32_t dwAttrId, uint8_t *pbAttr, uint32_t *pcbAttrLen)
{
    if (!hCard || hCard != card_handle)
        return SCARD_E_INVALID_HANDLE;
    if (!pcbAttrLen)
        return SCARD_E_INVALID_PARAMETER;
    if (dwAttrId != SCARD_ATTR_ATR_STRING)
        return SCARD_E_UNSUPPORTED_FEATURE;
    if (!card_present())
        return SCARD_W_REMOVED_CARD;
    if (pbAttr && *pcbAttrLen < sizeof ATR) {
        *pcbAttrLen = sizeof ATR;
        return SCARD_E_INSUFFICIENT_BUFFER;
    }
    *pcbAttrLen = sizeof ATR;
    if (pbAttr)
        memcpy(pbAttr, ATR, sizeof ATR);
    return SCARD_S_SUCCESS;
}

/* ---- The SK1032 commands ---- */

#define SAVE_FAILED (-1)  /* the card file went away while writing */

/* "63Cx" with x tries left, or "6983" when blocked. */
static int tries_sw(int who)
{
    return card.tries[who] ? 0x63C0 | card.tries[who] : 0x6983;
}

/* Checks a code as VERIFY does; returns the status word or SAVE_FAILED. */
static int check_code(int who, const uint8_t *code, uint32_t len)
{
    if (card.tries[who] == 0)
        return 0x6983;
    int match = len == card.len[who] && memcmp(code, card.code[who], len) == 0;
    if (match)
        card.tries[who] = MAX_TRIES[who];
    else
        card.tries[who]--;
    verified[who] = match;
    if (save_card() != 0)
        return SAVE_FAILED;
    return match ? 0x9000 : tries_sw(who);
}

/* Runs one APDU; puts response data in out (SW excluded), sets *outlen,
   returns the status word or SAVE_FAILED. */
static int run_apdu(const uint8_t *a, uint32_t n, uint8_t *out, uint32_t *outlen)
{
    *outlen = 0;
    if (n < 4)
        return 0x6700;
    if (a[0] != 0x00)
        return 0x6E00;
    uint8_t ins = a[1], p1 = a[2], p2 = a[3];
    uint32_t off = (uint32_t)p1 << 8 | p2;
    uint32_t lc = n > 4 ? a[4] : 0;     /* Lc, or Le for READ BINARY */
    const uint8_t *data = a + 5;

    switch (ins) {
    case 0xB0: {  /* READ BINARY */
        uint32_t le = lc ? lc : 256;
        if (n != 5)
            return 0x6700;
        if (!verified[PIN] && !verified[PUK])
            return 0x6982;
        if (off + le > MEM_SIZE)
            return 0x6B00;
        memcpy(out, card.mem + off, le);
        *outlen = le;
        return 0x9000;
    }
    case 0xD6:    /* UPDATE BINARY */
        if (n < 6 || n != 5 + lc)
            return 0x6700;
        if (!verified[PIN] && !verified[PUK])
            return 0x6982;
        if (off + lc > MEM_SIZE)
            return 0x6B00;
        memcpy(card.mem + off, data, lc);
        return save_card() == 0 ? 0x9000 : SAVE_FAILED;

    case 0x20:    /* VERIFY */
    case 0x24:    /* CHANGE REFERENCE DATA */
    case 0x2C: {  /* RESET RETRY COUNTER (PIN only) */
        if (p1 != 0 || (p2 != 1 && p2 != 2) || (ins == 0x2C && p2 != 1))
            return 0x6A86;
        if (n != 4 && n != 5 + lc)
            return 0x6700;
        int who = (ins == 0x2C || p2 == 2) ? PUK : PIN;  /* the code to check */
        if (ins == 0x20) {
            if (lc == 0)  /* no data: is it verified now? */
                return verified[who] ? 0x9000 : tries_sw(who);
            return check_code(who, data, lc);
        }
        uint32_t old = card.len[who], extra = lc > old ? lc - old : 0;
        if (ins == 0x24 ? (extra < 1 || extra > CODE_MAX) : (lc < old || extra > CODE_MAX))
            return 0x6700;
        int sw = check_code(who, data, old);
        if (sw != 0x9000)
            return sw;
        if (ins == 0x24) {          /* store the new code */
            memcpy(card.code[who], data + old, extra);
            card.len[who] = (uint8_t)extra;
        } else {                    /* unblock the PIN, maybe with a new one */
            if (extra) {
                memcpy(card.code[PIN], data + old, extra);
                card.len[PIN] = (uint8_t)extra;
            }
            card.tries[PIN] = MAX_TRIES[PIN];
        }
        return save_card() == 0 ? 0x9000 : SAVE_FAILED;
    }
    default:
        return 0x6D00;
    }
}

int32_t SCardTransmit(uintptr_t hCard, const SCARD_IO_REQUEST *pioSendPci, const uint8_t *pbSendBuffer,
                      uint32_t cbSendLength, SCARD_IO_REQUEST *pioRecvPci, uint8_t *pbRecvBuffer,
                      uint32_t *pcbRecvLength)
{
    (void)pioSendPci;
    uint8_t resp[256 + 2];
    uint32_t len;
    if (!hCard || hCard != card_handle)
        return SCARD_E_INVALID_HANDLE;
    if (!pbSendBuffer || !pbRecvBuffer || !pcbRecvLength)
        return SCARD_E_INVALID_PARAMETER;
    if (!card_present())
        return SCARD_W_REMOVED_CARD;
    int sw = run_apdu(pbSendBuffer, cbSendLength, resp, &len);
    if (sw == SAVE_FAILED)
        return SCARD_W_REMOVED_CARD;
    resp[len++] = (uint8_t)(sw >> 8);
    resp[len++] = (uint8_t)sw;
    if (*pcbRecvLength < len) {
        *pcbRecvLength = len;
        return SCARD_E_INSUFFICIENT_BUFFER;
    }
    memcpy(pbRecvBuffer, resp, len);
    *pcbRecvLength = len;
    if (pioRecvPci) {
        pioRecvPci->dwProtocol = SCARD_PROTOCOL_T0;
        pioRecvPci->cbPciLength = sizeof *pioRecvPci;
    }
    return SCARD_S_SUCCESS;
}

/* ---- The same functions without the A suffix ---- */

int32_t SCardListReaders(uintptr_t hContext, const char *mszGroups, char *mszReaders, uint32_t *pcchReaders)
{
    return SCardListReadersA(hContext, mszGroups, mszReaders, pcchReaders);
}

int32_t SCardConnect(uintptr_t hContext, const char *szReader, uint32_t dwShareMode,
                     uint32_t dwPreferredProtocols, uintptr_t *phCard, uint32_t *pdwActiveProtocol)
{
    return SCardConnectA(hContext, szReader, dwShareMode, dwPreferredProtocols, phCard, pdwActiveProtocol);
}

int32_t SCardGetStatusChange(uintptr_t hContext, uint32_t dwTimeout, SCARD_READERSTATE *rgReaderStates, uint32_t cReaders)
{
    return SCardGetStatusChangeA(hContext, dwTimeout, rgReaderStates, cReaders);
}
