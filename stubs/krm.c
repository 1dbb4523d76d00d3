/*
 * Stand-in for krm.dll, the native purchase-wizard module that welvavia.KRM drives. It is a
 * billing service and is not rebuilt: this plain Linux shared object (named krm.dll) exports just
 * the functions that krm.cs imports, keeps what is set, reports its steps through the callback and
 * answers unpaid: the user cancels. Only a test's own call to krmStubSetPaid makes it answer paid;
 * the results are then made from the values that the wrapper sent.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

typedef struct { unsigned int size, major, minor, build; } TKRMVersionInfo;
typedef void (*krmCallback)(int status, int value, const char *text);

enum { MAX_ID = 0x2000, MAX_PRICES = 32 };

static char *str_data[MAX_ID + 1];
static int int_data[MAX_ID + 1];
static struct { char currency[4]; double price; } prices[MAX_PRICES];
static int price_count;
static char *results[0x21];
static int status_code, test_order, last_error, running, closed, paid, runs;
static krmCallback callback;

void krmStubSetPaid(int value) { paid = value; }

int krmGetVersion(TKRMVersionInfo *info)
{
	info->major = 1;
	info->minor = 1;
	info->build = 3;
	return 1;
}

int krmSetDataStr(int id, const char *value)
{
	if (id < 0 || id > MAX_ID) {
		last_error = -7;
		return 0;
	}
	free(str_data[id]);
	str_data[id] = strdup(value ? value : "");
	return 1;
}

int krmSetDataInt(int id, int value)
{
	if (id < 0 || id > MAX_ID) {
		last_error = -7;
		return 0;
	}
	int_data[id] = value;
	return 1;
}

int krmAddPrice(const char *currency, double price, const char *base)
{
	int i;

	(void)base;
	if (currency == NULL || strlen(currency) != 3 || !isalpha((unsigned char)currency[0])
		|| !isalpha((unsigned char)currency[1]) || !isalpha((unsigned char)currency[2])) {
		last_error = -17;
		return 0;
	}
	for (i = 0; i < price_count && strcmp(prices[i].currency, currency) != 0; i++)
		;
	if (i == MAX_PRICES) {
		last_error = -7;
		return 0;
	}
	strcpy(prices[i].currency, currency);
	prices[i].price = price;
	if (i == price_count)
		price_count++;
	return 1;
}

void krmSetCallback(krmCallback cb, unsigned int user)
{
	(void)user;
	callback = cb;
}

/* Reports one step; false once the wizard has been closed from a handler. */
static int report(int status, int value, const char *text)
{
	if (callback)
		callback(status, value, text ? text : "");
	return !closed;
}

static const char *sent(int id) { return str_data[id] ? str_data[id] : ""; }

static char *format(const char *fmt, const char *a, const char *b, int n)
{
	char *s = malloc(strlen(fmt) + strlen(a) + strlen(b) + 16);
	sprintf(s, fmt, a, b, n);
	return s;
}

/* Every value that was sent, and every price, as the order XML. */
static char *order_xml(void)
{
	size_t size = 64;
	char *xml, *end;
	int i;

	for (i = 0; i <= MAX_ID; i++)
		size += 40 + (str_data[i] ? strlen(str_data[i]) : 0);
	size += MAX_PRICES * 64;
	xml = malloc(size);
	end = xml + sprintf(xml, "<order>");
	for (i = 0; i <= MAX_ID; i++) {
		if (str_data[i] && *str_data[i])
			end += sprintf(end, "<data id=\"%d\">%s</data>", i, str_data[i]);
		else if (int_data[i])
			end += sprintf(end, "<data id=\"%d\">%d</data>", i, int_data[i]);
	}
	for (i = 0; i < price_count; i++)
		end += sprintf(end, "<price currency=\"%s\">%.2f</price>", prices[i].currency, prices[i].price);
	strcpy(end, "</order>");
	return xml;
}

static int run(void)
{
	static const int required[][2] = {
		{ 0x101, -11 }, { 0x113, -12 }, { 0x110, -13 }, { 0x112, -14 }, { 0x121, -15 }, { 0x120, -16 }
	};
	unsigned int i, key = 5381;

	for (i = 0; i < sizeof results / sizeof *results; i++) {
		free(results[i]);
		results[i] = NULL;
	}
	status_code = 0;
	test_order = int_data[0x1010];
	last_error = 0;
	for (i = 0; i < sizeof required / sizeof *required; i++) {
		if (*sent(required[i][0]) == 0) {
			last_error = required[i][1];
			report(0x00, last_error, "");
			return 0;
		}
	}

	results[0x12] = strdup(sent(0x001));	/* the name the user confirms in the wizard */
	running = 1;
	closed = 0;
	if (!report(0x10, 0, "") || !report(0x30, 0, "") || !paid) {
		running = 0;
		last_error = -30;
		report(0x01, last_error, "");
		return 0;
	}
	report(0x40, 0, "");
	status_code = 5000;
	for (i = 0; results[0x12][i]; i++)
		key = key * 33 + (unsigned char)results[0x12][i];
	results[0x11] = format("%s-%s-%d", sent(0x101), sent(0x112), ++runs);
	results[0x10] = format("%s-%s-%d", sent(0x110), results[0x11], (int)(key % 100000));
	results[0x13] = format("%s-%s-%05d", sent(0x110), results[0x12], (int)(key % 100000));
	results[0x20] = order_xml();
	report(0x41, status_code, "");
	report(0x42, 0, results[0x11]);
	report(0x43, 0, results[0x10]);
	report(0x44, test_order, "");
	report(0x45, 0, results[0x12]);
	report(0x46, 0, results[0x13]);
	report(0x47, 0, results[0x20]);
	running = 0;
	return 1;
}

int krmExec(void) { return run(); }

int krmExecModal(void *parent)
{
	(void)parent;
	return run();
}

int krmCloseWizard(void)
{
	if (!running)
		return 0;
	closed = 1;
	return 1;
}

int krmGetLastError(void) { return last_error; }

int krmGetResultStr(int id, char *buffer, int size)
{
	const char *value = (id >= 0 && id < (int)(sizeof results / sizeof *results)) ? results[id] : NULL;
	int needed = value && *value ? (int)strlen(value) + 1 : 0;

	if (buffer && size > 0) {
		strncpy(buffer, value ? value : "", size - 1);
		buffer[size - 1] = 0;
	}
	return needed;
}

int krmGetResultInt(int id, int *value)
{
	if (id == 0x00)
		*value = status_code;
	else if (id == 0x01)
		*value = test_order;
	else
		return 0;
	return 1;
}
