/* Stand-in for the product's native WsCore.dll (mapped as libwscore.so by app.config).
 * Licence manager (LM) part: a licence manager that holds no licence and sells none.
 * StartLM starts it, LMGetLicenseState answers that the purchase failed and no licence
 * is held, LMKillLicense drops the licence (there is none), DeInitializeLCS stops it.
 * No key, setting or date changes its answer. */

/* OpenbitPayment.PaymentResponse and OpenbitPayment.LicenseType */
#define LM_UNLOADED 3
#define LM_PAYMENT_FAILED 12
#define LM_LICENSE_NONE (-1)

typedef struct { int day, month, year, hour, minute; } TLMTime;

static int lm_started;

void StartLM(void) { lm_started = 1; }

void LMKillLicense(void) { }

void DeInitializeLCS(void) { lm_started = 0; }

int LMGetLicenseState(int *type, int *periodic_days, int *periodic_days_left,
                      int *trial_minutes, int *trial_minutes_left, TLMTime *expiration)
{
    *type = LM_LICENSE_NONE;
    *periodic_days = *periodic_days_left = *trial_minutes = *trial_minutes_left = 0;
    expiration->day = expiration->month = expiration->year = expiration->hour = expiration->minute = 0;
    return lm_started ? LM_PAYMENT_FAILED : LM_UNLOADED;
}
