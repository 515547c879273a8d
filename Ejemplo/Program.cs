/*
 * Sets up a cash-desk printer with logo, taxes and a closing note, plus kitchen and bar printers
 * gathered in a Dispositivos list, then runs each kind of print job through Printers against the
 * service address. Most jobs share one Printers instance built on the cash-desk printer. The
 * preticket without taxes, the pre-printed invoice and the labels each get their own instance. The
 * two comandas use order numbers 1 and 2.
 */
using System.Collections.Generic;
using Configuracion;

namespace Ejemplo
{
    // Builds the configuration and calls every job once; the argument is the service's address.
    class Program
    {
        /// <summary>
        /// Fills in what every printer here shares: 40 columns, one copy, 4 feed lines, spacing 30
        /// and 6 form rows, with business data always on.
        /// </summary>
        static ImpresoraTicket impresora(string nombre, string documento, bool logo, bool impuestos) {
            return new ImpresoraTicket { nombreImpresora = nombre, nombreDocumento = documento, caracteresTicket = 40, copiasTicket = 1, alturaTicket = 4, interlineado = 30, numeroLineasTicket = 6, imprimirLogo = logo, imprimirDatosNegocio = true, imprimirImpuetos = impuestos };
        }

        static void Main(string[] args) {
            // With no argument this throws before anything prints.
            string ambiente = args[0];
            ImpresoraTicket caja = impresora("CAJA", "FACTURA", true, true);
            caja.observacion = "Gracias por su visita";
            Dispositivos dis = new Dispositivos { ambiente = ambiente, impresorasTicket = new List<ImpresoraTicket> { caja, impresora("COCINA", "COMANDA_COCINA", false, false), impresora("BARRA", "COMANDA_BARRA", false, false) } };

            Printers.Printers p = new Printers.Printers(caja, ambiente, dis);

            p.preticket("1", "/ventas/");
            new Printers.Printers(impresora("CAJA_SIN_IVA", "PRETICKET", false, false), ambiente).preticket("1", "/ventas/");
            p.recibo("1", "RESTAURANTES", "/recibos/");
            p.facturaElectronica("1", "RESTAURANTES", "/ventas/");
            new Printers.Printers(impresora("FORMULARIO", "FACTURA", false, true), ambiente).facturaPreimpresa("1", "RESTAURANTES", "/ventas/");
            p.cotizacionDetallada("1", "TIENDA", "/ventas/");
            p.cotizacionResumida("1", "TIENDA", "/ventas/");
            p.cierreCaja("1", "RESTAURANTES", "/cierres/");
            // The comanda goes last: routing it changes the printer of p.
            p.comanda("1", "/ventas/", "IMPRESION_COMANDA");
            p.comanda("2", "/ventas/", "IMPRESION_COMANDA");
            new Printers.Printers().imprimirEtiquetas("1", "/etiquetas/", "ETIQUETAS", ambiente, "TIENDA");
        }
    }
}
