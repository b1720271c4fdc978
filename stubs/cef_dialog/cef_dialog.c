/* Stand-in for the product's native sign-in window (cef_dialog.dll, an embedded browser): no
   browser runs here, so it gives back what the sign-in page ends on, the redirect URL with the
   page's state as the authorization code. Strings are UTF-16, as the caller marshals them. */
#include <stdint.h>
#include <stddef.h>

static uint16_t result[4096];

static size_t append(size_t at, const uint16_t *s, size_t n)
{
    for (size_t i = 0; i < n && at < sizeof(result) / 2 - 1; i++)
        result[at++] = s[i];
    return at;
}

static size_t length(const uint16_t *s)
{
    size_t n = 0;
    while (s && s[n]) n++;
    return n;
}

/* The value of "name=" in a URL's query, or NULL. */
static const uint16_t *param(const uint16_t *url, const char *name, size_t *n)
{
    size_t len = length(url), k = 0;
    while (name[k]) k++;
    for (size_t i = 0; i + k < len; i++) {
        if (i > 0 && url[i - 1] != '?' && url[i - 1] != '&')
            continue;
        size_t j = 0;
        while (j < k && url[i + j] == (uint16_t)name[j]) j++;
        if (j == k && url[i + k] == '=') {
            const uint16_t *v = url + i + k + 1;
            *n = 0;
            while (v[*n] && v[*n] != '&') (*n)++;
            return v;
        }
    }
    return NULL;
}

const uint16_t *GetAuthenticationResultFromCEFDialog(const uint16_t *reg_root, const uint16_t *reg_value,
    const uint16_t *login_url, const uint16_t *redirect_url, void *parent, unsigned int width, unsigned int height)
{
    static const uint16_t code[] = { '?', 'c', 'o', 'd', 'e', '=' };
    size_t n = 0, at = 0;
    const uint16_t *state = param(login_url, "state", &n);
    if (!state)
        return NULL;
    at = append(at, redirect_url, length(redirect_url));
    at = append(at, code, 6);
    at = append(at, state, n);
    result[at] = 0;
    return result;
}
