/*
 * Checks the printed output of the Printers jobs. Each test clears the printer's .prn file, runs
 * one job against the service address in AMBIENTE, and asserts on the written text. The text is
 * decoded in code page 850, the same encoding the sender used. Parallel runs are disabled because
 * jobs share printer files and the logo job count. The expected rows trace the layout code: fixed
 * sale columns, 10-wide amounts and wrapping at the width.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Configuracion;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job runs through Printers against the service stand-in (AMBIENTE, set by stubs/preparar.sh)
// and reads what the spooler stand-in wrote to <printer>.prn.
public class PrintersTests
{
    static string ambiente = Environment.GetEnvironmentVariable("AMBIENTE");

    static ImpresoraTicket impresora(string nombre, int caracteres = 40, bool impuestos = true) {
        // Defaults: one copy, 2 feed lines and 5 form rows, with business data and taxes on.
        return new ImpresoraTicket { nombreImpresora = nombre, nombreDocumento = nombre, caracteresTicket = caracteres, copiasTicket = 1, alturaTicket = 2, numeroLineasTicket = 5, imprimirDatosNegocio = true, imprimirImpuetos = impuestos };
    }

    // Runs a job with printer T from the constructor and returns what it printed.
    static string ticket(Action<Printers.Printers> trabajo) {
        return ticket("T", () => trabajo(new Printers.Printers(impresora("T"), ambiente)));
    }

    static string ticket(string nombre, Action trabajo) {
        // Deleting first means a job that prints nothing reads as "" rather than as earlier
        // output.
        File.Delete(nombre + ".prn");
        trabajo();
        return File.Exists(nombre + ".prn") ? File.ReadAllText(nombre + ".prn", Encoding.GetEncoding(850)) : "";
    }

    static int veces(string texto, string parte) {
        // Counts by splitting: n matches give n + 1 parts.
        return texto.Split(new[] { parte }, StringSplitOptions.None).Length - 1;
    }

    [Fact]
    public void PreticketImprimeNegocioItemsImpuestosPropinaYTotal() {
        string t = ticket(p => p.preticket("1", "/ventas/"));
        Assert.Contains("Cafeteria Nandu S.A.\n", t);
        // Quantity takes 5 columns, the description 19, then the tax mark, the unit price in 8 and
        // the total in 7. The long description continues on the next row.
        Assert.Contains("3    Cafe americano     *    3.33  10.00\n1    Hamburguesa doble c*    8.00   8.00\n     on queso y tocino\n2    Agua sin gas            1.00   2.00\n", t);
        Assert.Contains("IVA 15%:      2.70\n", t);
        Assert.Contains("10% Propina - TIP:      2.00\n", t);
        // The items total 20.00, and 15% on the two marked items (18.00) is 2.70. With the 2.00
        // tip, 20.00 + 2.70 + 2.00 = 24.70.
        Assert.Contains("Total:     24.70\n", t);
        Assert.DoesNotContain("Descuentos:", t);
        // The cut is the last thing written, after the feed.
        Assert.EndsWith("\x1DV\x01", t);
    }

    [Fact]
    public void PreticketSinImpuestosDerivaElPrecioDelTotalConImpuestos() {
        string t = ticket("T", () => new Printers.Printers(impresora("T", 40, false), ambiente).preticket("1", "/ventas/"));
        // With taxes off, the line shows the taxed prices: 10.00 × 1.15 = 11.50, and 11.50 / 3 =
        // 3.83.
        Assert.Contains("3    Cafe americano     *    3.83  11.50\n", t);
        Assert.DoesNotContain("Subtotal", t);
    }

    [Fact]
    public void PreticketConLogoEnviaUnLogoPorCopia() {
        ImpresoraTicket imp = impresora("PRUEBA");
        imp.imprimirLogo = true;
        imp.copiasTicket = 2;
        // The count is taken before the job, so only the two new logo jobs are compared.
        int antes = trabajosLogo();
        string t = ticket("PRUEBA", () => new Printers.Printers(imp, ambiente).preticket("1", "/ventas/"));
        Assert.Equal(2, veces(t, "Preticket"));
        Assert.Equal(antes + 2, trabajosLogo());
    }

    static int trabajosLogo() {
        // lpstat -W all -o lists the destination's finished and pending jobs, one line per job,
        // each starting with the destination name and a dash.
        Process lpstat = Process.Start(new ProcessStartInfo("lpstat", "-W all -o PRUEBA") { RedirectStandardOutput = true, UseShellExecute = false });
        string salida = lpstat.StandardOutput.ReadToEnd();
        lpstat.WaitForExit();
        return veces(salida, "PRUEBA-");
    }

    [Fact]
    public void TicketAngostoImprimeLaCabeceraDeColumnas() {
        string t = ticket("T", () => new Printers.Printers(impresora("T", 24), ambiente).preticket("1", "/ventas/"));
        // At 24 columns the gap width is −2, so the header halves print joined.
        Assert.Contains("Cant DescripciónP.U. Total\n", t);
    }

    [Fact]
    public void ComandaVaALaImpresoraDeSuAreaSinPrecios() {
        Dispositivos dis = new Dispositivos { ambiente = ambiente, impresorasTicket = new List<ImpresoraTicket> { impresora("COMANDA_COCINA"), impresora("COMANDA_BARRA") } };
        Action<string> comanda = numero => new Printers.Printers(impresora("T"), ambiente, dis).comanda(numero, "/ventas/", "IMPRESION_COMANDA");
        string cocina = ticket("COMANDA_COCINA", () => comanda("1"));
        string barra = ticket("COMANDA_BARRA", () => comanda("2"));
        Assert.Contains("Comanda COCINA\n", cocina);
        // '   1 ' takes 5 columns, so at 40 columns the description wraps after 35 characters.
        Assert.Contains("   1 Hamburguesa doble con queso y tocin\no\n     Sin cebolla\n", cocina);
        Assert.DoesNotContain("10.00", cocina);
        Assert.Contains("Comanda BARRA\n", barra);

        dis.impresorasTicket.RemoveAt(1);
        File.Delete("T.prn");
        // With the bar printer removed, the second comanda prints nowhere, not even on printer T.
        Assert.Equal("", ticket("COMANDA_BARRA", () => comanda("2")));
        Assert.False(File.Exists("T.prn"));
        // Without a Dispositivos list, no comanda prints.
        Assert.Equal("", ticket("T", () => new Printers.Printers(impresora("T"), ambiente).comanda("2", "/ventas/", "IMPRESION_COMANDA")));
    }

    [Fact]
    public void EtiquetasImprimeUnaEtiquetaPorProductoConSuCantidad() {
        string t = ticket("E", () => new Printers.Printers().imprimirEtiquetas("1", "/etiquetas/", "E", ambiente, "TIENDA"));
        // Each label is one ^XA block, and ^PQ carries how many copies to print.
        Assert.Equal(2, veces(t, "^XA"));
        Assert.Contains("^FDCafe molido 500 g^FS^FO30,60^BCN,80,Y,N,N^FD7861234500011^FS^FO30,180^A0N,36,36^FD$ 6.50^FS^PQ3^XZ", t);
        Assert.Contains("^FD7861234500028^FS^FO30,180^A0N,36,36^FD$ 12.00^FS^PQ1^XZ", t);
    }

    // Not a number, a number the service does not hold (its 404 page), a service that does not answer,
    // an environment that is no URL.
    [Theory]
    [InlineData("abc", null)]
    [InlineData("99", null)]
    [InlineData("1", "http://127.0.0.1:9")]
    [InlineData("1", "sin servicio")]
    public void ErrorDelServicioNoImprimeNada(string numero, string servicio) {
        // A null service falls back to AMBIENTE.
        Assert.Equal("", ticket("T", () => new Printers.Printers(impresora("T"), servicio ?? ambiente).preticket(numero, "/ventas/")));
    }

    [Fact]
    public void ReciboImprimeElPagoYLaFirma() {
        string t = ticket(p => p.recibo("1", "RESTAURANTES", "/recibos/"));
        // The 16-character title gets 12 '=' on each side at 40 columns.
        Assert.Contains("=Recibo Nº 000087=", t);
        Assert.Contains("Recibí de: Maria Perez\n", t);
        Assert.Contains("Saldo:      9.70\n", t);
        Assert.Contains("Firma: ____", t);
    }

    [Fact]
    public void CierreCajaImprimeCadaFormaDePagoYLosTotales() {
        string t = ticket(p => p.cierreCaja("1", "RESTAURANTES", "/cierres/"));
        Assert.Contains("Cierre de Caja\n", t);
        // The label is followed by the amount right-aligned in 10 columns.
        Assert.Contains("Efectivo:    310.25\n", t);
        Assert.Contains("Total en caja:    360.25\n", t);
    }

    [Fact]
    public void CotizacionDetalladaImprimePreciosDescuentoEImpuestos() {
        string t = ticket(p => p.cotizacionDetallada("2", "TIENDA", "/ventas/"));
        Assert.Contains("2    Cerveza artesanal  *    3.00   6.00\n", t);
        // 6.00 − 0.60 = 5.40, and adding 15% (0.81) gives 6.21.
        Assert.Contains("Descuentos:      0.60\n", t);
        Assert.Contains("Total:      6.21\n", t);
    }

    [Fact]
    public void CotizacionResumidaImprimeItemsSinPrecios() {
        string t = ticket(p => p.cotizacionResumida("1", "TIENDA", "/ventas/"));
        Assert.Contains("   3 Cafe americano\n", t);
        Assert.Contains("Total:     24.70\n", t);
        // The item's unit price must not appear.
        Assert.DoesNotContain("3.33", t);
    }

    [Fact]
    public void FacturaElectronicaDeRestauranteImprimeClaveMesaImpuestosYPropina() {
        string t = ticket(p => p.facturaElectronica("1", "RESTAURANTES", "/ventas/"));
        // The access key wraps at 40 columns onto the next row.
        Assert.Contains("Clave de acceso:\n1312202601099123456700110010010000001231\n234567811\n", t);
        Assert.Contains("Mesa: 7\nPedido Nº: 45\n", t);
        Assert.Contains("10% Propina - TIP:      2.00\n", t);
    }

    [Fact]
    public void FacturaPreimpresaDejaLosTotalesEnLasMismasFilas() {
        string[] larga = ticket(p => p.facturaPreimpresa("1", "TIENDA", "/ventas/")).Split('\n');
        string[] corta = ticket(p => p.facturaPreimpresa("2", "TIENDA", "/ventas/")).Split('\n');
        // Because the detail rows are padded to numeroLineasTicket, the total lands on the same
        // row whatever the item count.
        Assert.Equal(Array.FindIndex(larga, l => l.EndsWith(" 24.70")), Array.FindIndex(corta, l => l.EndsWith(" 6.21")));
        Assert.Equal(14, Array.FindIndex(corta, l => l.EndsWith(" 6.21")));
        // TIENDA orders print no restaurant data.
        Assert.DoesNotContain("Mesa:", string.Join("\n", larga));
    }
}
