/* Stand-in for the native signing engine xWrapper.dll, which can't be had here. Built by make into
 * bin/libxWrapper.so. It makes real enveloping XAdES-BES signatures (XAdES 1.3.2, RSA-SHA256) with
 * a certificate and key from Mono's current-user "My" store; every other export only records the
 * error "<name>: not available in this stand-in". */
#include <dirent.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <openssl/evp.h>
#include <openssl/rsa.h>
#include <openssl/x509.h>

#define DS "http://www.w3.org/2000/09/xmldsig#"
#define XADES "http://uri.etsi.org/01903/v1.3.2#"
#define SHA256 "<ds:DigestMethod Algorithm=\"http://www.w3.org/2001/04/xmlenc#sha256\"></ds:DigestMethod>"
#define MAX 64

typedef struct {
	int open;
	unsigned err;
	char *errtxt, *id, *sig;
	unsigned char *data;
	long len;
	X509 *cert;
	EVP_PKEY *key;
} inst;

static inst insts[MAX];

static inst *get(int h)
{
	return h > 0 && h <= MAX && insts[h - 1].open ? &insts[h - 1] : NULL;
}

static char *fmt(const char *f, ...)
{
	va_list a, b;
	va_start(a, f);
	va_copy(b, a);
	int n = vsnprintf(NULL, 0, f, a);
	char *s = malloc(n + 1);
	vsnprintf(s, n + 1, f, b);
	va_end(a);
	va_end(b);
	return s;
}

static int fail(inst *o, char *txt)
{
	if (o) {
		free(o->errtxt);
		o->err = 1;
		o->errtxt = txt;
	} else
		free(txt);
	return 0;
}

static int ok(inst *o)
{
	o->err = 0;
	free(o->errtxt);
	o->errtxt = NULL;
	return 1;
}

static char *b64(const unsigned char *d, long n)
{
	char *s = malloc(4 * ((n + 2) / 3) + 1);
	EVP_EncodeBlock((unsigned char *)s, d, n);
	return s;
}

static char *sha256b64(const unsigned char *d, long n)
{
	unsigned char md[32];
	EVP_Digest(d, n, md, NULL, EVP_sha256(), NULL);
	return b64(md, 32);
}

/* XML text with & < > and CR escaped as canonical XML writes them. */
static char *esc(const char *s)
{
	char *r = malloc(6 * strlen(s) + 1), *p = r;
	for (; *s; s++)
		p += *s == '&' ? sprintf(p, "&amp;") : *s == '<' ? sprintf(p, "&lt;") : *s == '>' ? sprintf(p, "&gt;")
			: *s == '\r' ? sprintf(p, "&#xD;") : sprintf(p, "%c", *s);
	return r;
}

static unsigned char *readall(const char *path, long *len)
{
	FILE *f = fopen(path, "rb");
	if (!f)
		return NULL;
	unsigned char *d = NULL;
	long n = 0, r;
	do {
		d = realloc(d, n + 65536);
		r = fread(d + n, 1, 65536, f);
		n += r;
	} while (r > 0);
	fclose(f);
	*len = n;
	return d;
}

/* The folder of the current user's Mono store: $XDG_CONFIG_HOME/.mono/SUB, else ~/.config/.mono/SUB. */
static char *store(const char *sub)
{
	const char *x = getenv("XDG_CONFIG_HOME");
	return x && *x ? fmt("%s/.mono/%s", x, sub) : fmt("%s/.config/.mono/%s", getenv("HOME"), sub);
}

static BIGNUM *tag(const char *xml, const char *name)
{
	char *open = fmt("<%s>", name), *s = strstr(xml, open);
	BIGNUM *bn = NULL;
	if (s) {
		s += strlen(open);
		int n = strcspn(s, "<"), pad = 0;
		unsigned char *d = malloc(n);
		int len = EVP_DecodeBlock(d, (unsigned char *)s, n);
		while (pad < 2 && n > pad && s[n - 1 - pad] == '=')
			pad++;
		if (len >= 0)
			bn = BN_bin2bn(d, len - pad, NULL);
		free(d);
	}
	free(open);
	return bn;
}

/* The key pair of the store whose modulus is the certificate's. */
static EVP_PKEY *findkey(X509 *cert)
{
	const BIGNUM *n = NULL;
	const RSA *pub = EVP_PKEY_get0_RSA(X509_get0_pubkey(cert));
	if (pub)
		RSA_get0_key(pub, &n, NULL, NULL);
	char *dir = store("keypairs");
	DIR *dp = opendir(dir);
	struct dirent *e;
	EVP_PKEY *key = NULL;
	while (n && dp && !key && (e = readdir(dp))) {
		char *path = fmt("%s/%s", dir, e->d_name);
		long len;
		char *xml = (char *)readall(path, &len);
		if (xml && (xml = realloc(xml, len + 1))) {
			xml[len] = 0;
			BIGNUM *m = tag(xml, "Modulus");
			if (m && BN_cmp(m, n) == 0) {
				RSA *rsa = RSA_new();
				RSA_set0_key(rsa, m, tag(xml, "Exponent"), tag(xml, "D"));
				RSA_set0_factors(rsa, tag(xml, "P"), tag(xml, "Q"));
				RSA_set0_crt_params(rsa, tag(xml, "DP"), tag(xml, "DQ"), tag(xml, "InverseQ"));
				key = EVP_PKEY_new();
				EVP_PKEY_assign_RSA(key, rsa);
			} else
				BN_free(m);
		}
		free(xml);
		free(path);
	}
	if (dp)
		closedir(dp);
	free(dir);
	return key;
}

int EC2XadesDLL(void)
{
	for (int i = 0; i < MAX; i++)
		if (!insts[i].open) {
			insts[i].open = 1;
			return i + 1;
		}
	return 0;
}

void EC2XadesCloseDLL(int h)
{
	inst *o = get(h);
	if (!o)
		return;
	free(o->errtxt);
	free(o->id);
	free(o->sig);
	free(o->data);
	X509_free(o->cert);
	EVP_PKEY_free(o->key);
	memset(o, 0, sizeof *o);
}

int IsOpenDLL(int h)
{
	return get(h) != NULL;
}

unsigned GetErrorCodeDLL(int h)
{
	inst *o = get(h);
	return o ? o->err : 1;
}

char *GetErrorDescriptionDLL(int h)
{
	inst *o = get(h);
	return strdup(!o ? "invalid handle" : o->errtxt ? o->errtxt : "");
}

int SetCertificateSHA1DLL(int h, const char *sha1)
{
	inst *o = get(h);
	if (!o)
		return 0;
	X509_free(o->cert);
	EVP_PKEY_free(o->key);
	o->cert = NULL;
	o->key = NULL;
	char *dir = store("certs/My");
	DIR *dp = opendir(dir);
	struct dirent *e;
	while (dp && !o->cert && (e = readdir(dp))) {
		char *path = fmt("%s/%s", dir, e->d_name), hex[41];
		unsigned char md[20];
		long len;
		unsigned char *der = strstr(e->d_name, ".cer") ? readall(path, &len) : NULL;
		if (der) {
			const unsigned char *p = der;
			EVP_Digest(der, len, md, NULL, EVP_sha1(), NULL);
			for (int i = 0; i < 20; i++)
				sprintf(hex + 2 * i, "%02X", md[i]);
			if (strcasecmp(hex, sha1) == 0)
				o->cert = d2i_X509(NULL, &p, len);
		}
		free(der);
		free(path);
	}
	if (dp)
		closedir(dp);
	free(dir);
	if (!o->cert)
		return fail(o, fmt("certificate %s not found in the store", sha1));
	if (!(o->key = findkey(o->cert)))
		return fail(o, fmt("no private key for certificate %s", sha1));
	return ok(o);
}

int SetObjectToSignDLL(int h, int nMode, int nType, const char *sData, const char *sObjectId)
{
	inst *o = get(h);
	if (!o)
		return 0;
	free(o->data);
	free(o->id);
	o->id = strdup(sObjectId);
	const char *path = strncmp(sData, "file:///", 8) == 0 ? sData + 8 : sData;
	if (!(o->data = readall(path, &o->len)))
		return fail(o, fmt("cannot read %s", path));
	return ok(o);
}

int SignDLL(int h, short nMode)
{
	inst *o = get(h);
	if (!o)
		return 0;
	free(o->sig);
	o->sig = NULL;
	if (!o->key)
		return fail(o, fmt("no certificate set"));
	if (!o->data)
		return fail(o, fmt("no object to sign"));

	unsigned char *der = NULL, sv[1024];
	long dlen = i2d_X509(o->cert, &der);
	char when[32], *issuer, *serial, *sp, *si;
	time_t now = time(NULL);
	strftime(when, sizeof when, "%Y-%m-%dT%H:%M:%SZ", gmtime(&now));
	BIGNUM *bn = ASN1_INTEGER_to_BN(X509_get0_serialNumber(o->cert), NULL);
	serial = BN_bn2dec(bn);
	BIO *bio = BIO_new(BIO_s_mem());
	X509_NAME_print_ex(bio, X509_get_issuer_name(o->cert), 0, XN_FLAG_RFC2253 & ~ASN1_STRFLGS_ESC_MSB);
	BIO_write(bio, "", 1);
	BIO_get_mem_data(bio, &issuer);
	issuer = esc(issuer);
	char *certb64 = b64(der, dlen), *certdig = sha256b64(der, dlen), *datadig = sha256b64(o->data, o->len);

	sp = fmt("<xades:SignedProperties xmlns:ds=\"" DS "\" xmlns:xades=\"" XADES "\" Id=\"SignedProperties-1\">"
		"<xades:SignedSignatureProperties><xades:SigningTime>%s</xades:SigningTime><xades:SigningCertificate><xades:Cert>"
		"<xades:CertDigest>" SHA256 "<ds:DigestValue>%s</ds:DigestValue></xades:CertDigest><xades:IssuerSerial>"
		"<ds:X509IssuerName>%s</ds:X509IssuerName><ds:X509SerialNumber>%s</ds:X509SerialNumber></xades:IssuerSerial>"
		"</xades:Cert></xades:SigningCertificate></xades:SignedSignatureProperties></xades:SignedProperties>",
		when, certdig, issuer, serial);
	char *spdig = sha256b64((unsigned char *)sp, strlen(sp));
	si = fmt("<ds:SignedInfo xmlns:ds=\"" DS "\">"
		"<ds:CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"></ds:CanonicalizationMethod>"
		"<ds:SignatureMethod Algorithm=\"http://www.w3.org/2001/04/xmldsig-more#rsa-sha256\"></ds:SignatureMethod>"
		"<ds:Reference URI=\"#%s\"><ds:Transforms><ds:Transform Algorithm=\"" DS "base64\"></ds:Transform></ds:Transforms>"
		SHA256 "<ds:DigestValue>%s</ds:DigestValue></ds:Reference>"
		"<ds:Reference Type=\"http://uri.etsi.org/01903#SignedProperties\" URI=\"#SignedProperties-1\">"
		SHA256 "<ds:DigestValue>%s</ds:DigestValue></ds:Reference></ds:SignedInfo>", o->id, datadig, spdig);

	size_t svlen = sizeof sv;
	EVP_MD_CTX *ctx = EVP_MD_CTX_new();
	int signedok = EVP_DigestSignInit(ctx, NULL, EVP_sha256(), NULL, o->key) == 1
		&& EVP_DigestSign(ctx, sv, &svlen, (unsigned char *)si, strlen(si)) == 1;
	EVP_MD_CTX_free(ctx);
	if (signedok) {
		char *svb64 = b64(sv, svlen), *datab64 = b64(o->data, o->len);
		o->sig = fmt("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<ds:Signature xmlns:ds=\"" DS "\" Id=\"Signature-1\">%s"
			"<ds:SignatureValue>%s</ds:SignatureValue><ds:KeyInfo><ds:X509Data><ds:X509Certificate>%s</ds:X509Certificate>"
			"</ds:X509Data></ds:KeyInfo><ds:Object Encoding=\"" DS "base64\" Id=\"%s\">%s</ds:Object><ds:Object>"
			"<xades:QualifyingProperties xmlns:xades=\"" XADES "\" Target=\"#Signature-1\">%s</xades:QualifyingProperties>"
			"</ds:Object></ds:Signature>\n", si, svb64, certb64, o->id, datab64, sp);
		free(svb64);
		free(datab64);
	}
	OPENSSL_free(der);
	OPENSSL_free(serial);
	BN_free(bn);
	BIO_free(bio);
	free(issuer);
	free(certb64);
	free(certdig);
	free(datadig);
	free(spdig);
	free(sp);
	free(si);
	return signedok ? ok(o) : fail(o, fmt("signing failed"));
}

char *GetSignedDLL(int h)
{
	inst *o = get(h);
	if (!o || !o->sig)
		return fail(o, fmt("nothing signed")), NULL;
	ok(o);
	return strdup(o->sig);
}

char *GetBase64SignedDLL(int h)
{
	inst *o = get(h);
	if (!o || !o->sig)
		return fail(o, fmt("nothing signed")), NULL;
	ok(o);
	return b64((unsigned char *)o->sig, strlen(o->sig));
}

/* The rest of the engine: not available in this stand-in. */
static void na(int h, const char *name)
{
	fail(get(h), fmt("%s: not available in this stand-in", name));
}

#define NA(type, name, zero, params) type name params { na(h, #name); return zero; }
typedef const char *str;

NA(int, SetSignatureFileDLL, 0, (int h, short m, str d))
NA(int, SetXMLToSignDLL, 0, (int h, short m, str u, str d))
NA(int, SetFileToSignDLL, 0, (int h, short m, str u, str d))
NA(int, SignExDLL, 0, (int h, short m, str p1, str p2, uint64_t t1, uint64_t t2))
NA(int, SignXadesTDLL, 0, (int h, short m, str d, str s, str l, str p))
NA(int, SetXMLToVerifyDLL, 0, (int h, short m, str d))
NA(short, GetNumberOfSignaturesDLL, 0, (int h))
NA(int, VerifySignatureDLL, 0, (int h, short n))
NA(char *, GetCertificateDLL, NULL, (int h, short n))
NA(int, InstallCRLDLL, 0, (int h, short m, str c))
NA(int, SetCertificateDatabaseDLL, 0, (int h, str c, str u, str p))
NA(int, LogAllOperationsDLL, 0, (int h, str f))
NA(int, SetFileContentDLL, 0, (int h, short m, str u, str d))
NA(int, SetOCSPAddressDLL, 0, (int h, short m, str c, str a))
NA(int, SignXadesXLDLL, 0, (int h, short m, str d))
NA(int, SignXadesADLL, 0, (int h, short m, str d, str s, str l, str p))
NA(int, SetCommitmentTypeDLL, 0, (int h, short m))
NA(short, GetCommitmentTypeDLL, 0, (int h))
NA(char *, GetCommitmentTypeStrDLL, NULL, (int h))
NA(char *, GetTSCertificateDLL, NULL, (int h, short m))
NA(char *, GetTSDateDLL, NULL, (int h, short m))
NA(int, GetCountersignedChildrenDLL, 0, (int h, str id))
NA(char *, GetCountersignedChildIdDLL, NULL, (int h, str id, int n))
NA(char *, GetCountersignedCertDLL, NULL, (int h, str id))
NA(char *, GetCountersignedIssuerNameDLL, NULL, (int h, str id))
NA(char *, GetCountersignedNameDLL, NULL, (int h, str id))
NA(char *, GetCountersignedDateDLL, NULL, (int h, str id))
NA(int, SignCountersignedDLL, 0, (int h, str id, str sha1))
NA(int, VerifyCountersignedDLL, 0, (int h, str id))

int VerifyCertificateExDLL(int h, short n, str date, int crl, int ocsp, int limit, short *checks)
{
	*checks = 0;
	na(h, "VerifyCertificateExDLL");
	return 0;
}

int VerifyCountersignedCertificateDLL(int h, str id, str date, int crl, int ocsp, int limit, str cert, short *checks)
{
	*checks = 0;
	na(h, "VerifyCountersignedCertificateDLL");
	return 0;
}
