/*
 * Prints a cash closing without a logo. The business name and title are centred, followed by the
 * till, user and opening and closing times. Then come the opening fund, one amount per payment
 * method, the sales and cash totals and a signature line.
 */
using Newtonsoft.Json.Linq;

namespace Printers
{
    /// <summary>
    /// Renders a cash closing.
    /// </summary>
    class CierresCajas : Documentos
    {
        public CierresCajas(JObject _ord) : base(_ord) {
            logo = false;
        }

        protected override void cuerpo(Utils.Utils u, string programa, Configuracion.ImpresoraTicket imp) {
            u.alineadoCentro();
            u.agregarTexto(txt("razonSociallEm"));
            u.agregarSalto();
            u.agregarTexto("Cierre de Caja");
            u.alineadoIzquierda();
            u.agregarSalto();

            u.agregarTexto("Caja: " + txt("cajaCie"));
            u.agregarTexto("Usuario: " + txt("usuarioCie"));
            u.agregarTexto("Apertura: " + txt("fechaAperturaCie"));
            u.agregarTexto("Cierre: " + txt("fechaCierreCie"));
            u.LineasIgual();

            valor(u, "Fondo inicial:", txt("montoAperturaCie"));

            // The order must hold listaFormaPago, and each entry needs a numeric totalFp, because
            // valor parses it as a decimal.
            foreach (JObject fp in ord["listaFormaPago"]) {
                valor(u, fp["nombreFp"] + ":", fp["totalFp"].ToString());
            }

            valor(u, "Total ventas:", txt("totalVentasCie"));
            valor(u, "Total en caja:", txt("totalCajaCie"));
            u.agregarSalto();
            u.agregarSalto();

            // The label is padded with underscores to the full width, which leaves room to sign.
            u.LineaGuionTexto("Firma: ");
            u.agregarSalto();
        }
    }
}
