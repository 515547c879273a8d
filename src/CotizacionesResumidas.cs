/*
 * Prints a short quotation: short header, number, date and client. Then comes one line per item
 * with right-aligned quantity and description, and the total, with no unit prices, taxes or
 * subtotals.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Printers
{
    /// <summary>
    /// Renders a quotation with its items and total only.
    /// </summary>
    class CotizacionesResumidas : Documentos
    {
        public CotizacionesResumidas(JObject _ord) : base(_ord) { }

        protected override void cuerpo(Utils.Utils u, string programa, Configuracion.ImpresoraTicket imp) {
            encabezado(u, imp, false);

            u.LineasIgualTexto("Cotización Nº " + txt("numeroOv"));
            u.agregarSalto();
            u.agregarTexto("Fecha: " + txt("fechaEmisionOv"));
            u.agregarTexto("Cliente: " + txt("nombreCli"));
            u.LineasIgual();

            // Unlike detalle, nothing here is cut to the width: a long description wraps onto the
            // following rows.
            foreach (JObject det in ord["listaDetalleOrdenVenta"]) {
                u.agregarTexto(u.retornarCaracteresDerecha(4, Convert.ToString(det["cantidadDet"])) + " " + det["descripcionDet"]);
            }

            u.LineasIgual();
            valor(u, "Total:", txt("totalPagarOv"));
            u.agregarSalto();
            observaciones(u);
        }
    }
}
