/* Stand-in for the Windows print spooler (winspool.drv) and the ticket printer behind it: only the
   calls that the project makes. Each document is appended, byte for byte, to "<printer name>.prn"
   in the current directory. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { char nombre[256]; FILE *archivo; } Impresora;

int OpenPrinterA(const char *nombre, Impresora **h, void *defaults)
{
    if (nombre == NULL || (*h = calloc(1, sizeof(Impresora))) == NULL) return 0;
    snprintf((*h)->nombre, sizeof (*h)->nombre, "%s.prn", nombre);
    return 1;
}

int StartDocPrinterA(Impresora *h, int nivel, void *info)
{
    return (h->archivo = fopen(h->nombre, "ab")) != NULL;
}

int StartPagePrinter(Impresora *h) { return 1; }
int EndPagePrinter(Impresora *h) { return 1; }

int WritePrinter(Impresora *h, const void *datos, int n, int *escritos)
{
    *escritos = (int)fwrite(datos, 1, n, h->archivo);
    return *escritos == n;
}

int EndDocPrinter(Impresora *h)
{
    int ok = fclose(h->archivo) == 0;
    h->archivo = NULL;
    return ok;
}

int ClosePrinter(Impresora *h)
{
    free(h);
    return 1;
}
