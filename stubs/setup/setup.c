/*
 * Stand-in for setup.dll, the native Windows helper library that JustInbox calls
 * through src/setup.cs. The original is not available, so this file supplies the
 * members the C# code calls, built as libsetup.so for Mono (DllImport "setup.dll").
 *
 * - The registry's part is played by one key=value text file, Settings.txt, in the
 *   options folder ($XDG_CONFIG_HOME, else $HOME/.config, + /JustInbox).
 * - CheckEmail keeps the 28-day trial: the first call records the day, and from 28
 *   days after it the call returns 42.
 * - Run starts a program without waiting, SendIt sends mail through libcurl's SMTP.
 * - Play is a plain stand-in: there is no sound device, so it only checks the file.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <dlfcn.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <sys/wait.h>
#include <curl/curl.h>

#define MAX_LINE 1024

static void app_path(char *path, size_t size)
{
	const char *base = getenv("XDG_CONFIG_HOME");
	if (base != NULL && base[0] != '\0')
		snprintf(path, size, "%s/JustInbox", base);
	else
		snprintf(path, size, "%s/.config/JustInbox", getenv("HOME") ? getenv("HOME") : ".");
}

static void make_dirs(const char *path)
{
	char tmp[MAX_LINE];
	snprintf(tmp, sizeof tmp, "%s", path);
	for (char *p = tmp + 1; *p; p++) {
		if (*p == '/') {
			*p = '\0';
			mkdir(tmp, 0700);
			*p = '/';
		}
	}
	mkdir(tmp, 0700);
}

static void store_path(char *path, size_t size)
{
	char dir[MAX_LINE];
	app_path(dir, sizeof dir);
	make_dirs(dir);
	snprintf(path, size, "%s/Settings.txt", dir);
}

/* Reads the value of key into value; returns 1 when the key is present. */
static int store_get(const char *key, char *value, size_t size)
{
	char path[MAX_LINE], line[MAX_LINE];
	size_t klen = strlen(key);
	int found = 0;
	store_path(path, sizeof path);
	FILE *f = fopen(path, "r");
	value[0] = '\0';
	if (f == NULL)
		return 0;
	while (fgets(line, sizeof line, f) != NULL) {
		if (strncmp(line, key, klen) == 0 && line[klen] == '=') {
			line[strcspn(line, "\r\n")] = '\0';
			snprintf(value, size, "%s", line + klen + 1);
			found = 1;
		}
	}
	fclose(f);
	return found;
}

static int store_put(const char *key, const char *value)
{
	char path[MAX_LINE], tmppath[MAX_LINE + 8], line[MAX_LINE];
	size_t klen = strlen(key);
	store_path(path, sizeof path);
	snprintf(tmppath, sizeof tmppath, "%s.new", path);
	FILE *in = fopen(path, "r");
	FILE *out = fopen(tmppath, "w");
	if (out == NULL) {
		if (in != NULL)
			fclose(in);
		return 0;
	}
	if (in != NULL) {
		while (fgets(line, sizeof line, in) != NULL) {
			if (!(strncmp(line, key, klen) == 0 && line[klen] == '='))
				fputs(line, out);
		}
		fclose(in);
	}
	fprintf(out, "%s=%s\n", key, value ? value : "");
	fclose(out);
	return rename(tmppath, path) == 0;
}

static int store_get_int(const char *key)
{
	char value[64];
	store_get(key, value, sizeof value);
	return atoi(value);
}

static int store_put_int(const char *key, int value)
{
	char text[32];
	snprintf(text, sizeof text, "%d", value);
	return store_put(key, text);
}

/* The C# callers size their buffers: titles and users 64, servers 128, passwords 32. */
static int get_account_string(const char *name, int index, char *buffer, size_t size)
{
	char key[64];
	snprintf(key, sizeof key, "%s%d", name, index);
	store_get(key, buffer, size);
	return (int)strlen(buffer);
}

static int put_account_string(const char *name, int index, const char *value)
{
	char key[64];
	snprintf(key, sizeof key, "%s%d", name, index);
	return store_put(key, value);
}

static int get_account_int(const char *name, int index)
{
	char key[64];
	snprintf(key, sizeof key, "%s%d", name, index);
	return store_get_int(key);
}

static int put_account_int(const char *name, int index, int value)
{
	char key[64];
	snprintf(key, sizeof key, "%s%d", name, index);
	return store_put_int(key, value);
}

int CreateAppPath(char *path)
{
	char dir[MAX_LINE];
	app_path(dir, sizeof dir);
	make_dirs(dir);
	strcpy(path, dir);
	return 1;
}

int FindInstalledPath(char *path)
{
	Dl_info info;
	if (dladdr((void *)FindInstalledPath, &info) == 0 || info.dli_fname == NULL)
		return 0;
	strcpy(path, info.dli_fname);
	char *slash = strrchr(path, '/');
	if (slash == NULL)
		strcpy(path, "./");
	else
		slash[1] = '\0';
	return 1;
}

int GetTitle(int i, char *v) { return get_account_string("Title", i, v, 64); }
int GetServer(int i, char *v) { return get_account_string("Server", i, v, 128); }
int GetAccount(int i, char *v) { return get_account_string("Account", i, v, 64); }
int GetPassword(int i, char *v) { return get_account_string("Password", i, v, 32); }
int GetPort(int i) { return get_account_int("Port", i); }
int GetActive(int i) { return get_account_int("Active", i) != 0; }
int GetInUse(int i) { return get_account_int("InUse", i) != 0; }

int PutTitle(int i, const char *v) { return put_account_string("Title", i, v); }
int PutServer(int i, const char *v) { return put_account_string("Server", i, v); }
int PutAccount(int i, const char *v) { return put_account_string("Account", i, v); }
int PutPassword(int i, const char *v) { return put_account_string("Password", i, v); }
int PutPort(int i, int v) { return put_account_int("Port", i, v); }
int PutActive(int i, int v) { return put_account_int("Active", i, v != 0); }
int PutInUse(int i, int v) { return put_account_int("InUse", i, v != 0); }

int GetSMTPServer(char *v) { store_get("SMTPServer", v, 256); return (int)strlen(v); }
int GetSMTPUsername(char *v) { store_get("SMTPUsername", v, 256); return (int)strlen(v); }
int GetSMTPPassword(char *v) { store_get("SMTPPassword", v, 256); return (int)strlen(v); }
int GetSMTPSender(char *v) { store_get("SMTPSender", v, 256); return (int)strlen(v); }
int GetSMTPPort(void) { return store_get_int("SMTPPort"); }
int GetSMTPReqAuth(void) { return store_get_int("SMTPReqAuth") != 0; }

int SetSMTPServer(const char *v) { return store_put("SMTPServer", v); }
int SetSMTPUsername(const char *v) { return store_put("SMTPUsername", v); }
int SetSMTPPassword(const char *v) { return store_put("SMTPPassword", v); }
int SetSMTPSender(const char *v) { return store_put("SMTPSender", v); }
int SetSMTPPort(int v) { return store_put_int("SMTPPort", v); }
int SetSMTPReqAuth(int v) { return store_put_int("SMTPReqAuth", v != 0); }

int StartupViaRegistry(void) { return store_put_int("StartWithSystem", 1); }
int RemoveStartupViaRegistry(void) { return store_put_int("StartWithSystem", 0); }
int CheckExistsStartupViaRegistry(void) { return store_get_int("StartWithSystem") != 0; }

/* The 28-day trial: the day of the first call is kept, and is never moved. */
int CheckEmail(void)
{
	char value[64];
	long today = (long)(time(NULL) / 86400);
	if (!store_get("TrialStart", value, sizeof value)) {
		snprintf(value, sizeof value, "%ld", today);
		store_put("TrialStart", value);
	}
	if (today - atol(value) >= 28)
		return 42;
	return 0;
}

/* ShellExecute's job: start the file without waiting; above 32 means started. */
int Run(const char *file)
{
	if (file == NULL || access(file, F_OK) != 0)
		return 2;
	if (access(file, X_OK) != 0)
		return 5;
	pid_t child = fork();
	if (child < 0)
		return 0;
	if (child == 0) {
		if (fork() == 0) {
			setsid();
			execl(file, file, (char *)NULL);
			_exit(127);
		}
		_exit(0);
	}
	waitpid(child, NULL, 0);
	return 42;
}

struct mail_text {
	const char *data;
	size_t left;
};

static size_t read_mail(char *buffer, size_t size, size_t count, void *user)
{
	struct mail_text *text = user;
	size_t n = size * count < text->left ? size * count : text->left;
	memcpy(buffer, text->data, n);
	text->data += n;
	text->left -= n;
	return n;
}

int SendIt(const char *to, const char *from, const char *subject, const char *msg)
{
	char server[256], user[256], password[256], url[600];
	int port = GetSMTPPort();
	GetSMTPServer(server);
	if (server[0] == '\0' || to == NULL || to[0] == '\0')
		return 1;
	snprintf(url, sizeof url, "smtp://%s:%d", server, port ? port : 25);

	size_t length = strlen(to) + strlen(from) + strlen(subject) + strlen(msg) + 64;
	char *payload = malloc(length);
	snprintf(payload, length, "To: %s\r\nFrom: %s\r\nSubject: %s\r\n\r\n%s\r\n", to, from, subject, msg);
	struct mail_text text = { payload, strlen(payload) };

	CURL *curl = curl_easy_init();
	if (curl == NULL) {
		free(payload);
		return 1;
	}
	struct curl_slist *recipients = curl_slist_append(NULL, to);
	curl_easy_setopt(curl, CURLOPT_URL, url);
	curl_easy_setopt(curl, CURLOPT_MAIL_FROM, from);
	curl_easy_setopt(curl, CURLOPT_MAIL_RCPT, recipients);
	curl_easy_setopt(curl, CURLOPT_READFUNCTION, read_mail);
	curl_easy_setopt(curl, CURLOPT_READDATA, &text);
	curl_easy_setopt(curl, CURLOPT_UPLOAD, 1L);
	curl_easy_setopt(curl, CURLOPT_TIMEOUT, 30L);
	if (GetSMTPReqAuth()) {
		GetSMTPUsername(user);
		GetSMTPPassword(password);
		curl_easy_setopt(curl, CURLOPT_USERNAME, user);
		curl_easy_setopt(curl, CURLOPT_PASSWORD, password);
	}
	CURLcode result = curl_easy_perform(curl);
	curl_slist_free_all(recipients);
	curl_easy_cleanup(curl);
	free(payload);
	return result == CURLE_OK ? 0 : 1;
}

/* No sound device here: nonzero when the file exists, nothing is played. */
int Play(const char *file)
{
	return file != NULL && access(file, F_OK) == 0;
}
