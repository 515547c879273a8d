using System;
using Newtonsoft.Json.Linq;

namespace Printers
{
    /// <summary>
    /// Prints an invoice's values on a pre-printed form, which holds the labels and the business
    /// data. The form is torn off, so there is no cut.
    /// </summary>
    class FacturasPreimpresas : Documentos
    {
        public FacturasPreimpresas(JObject _ord) : base(_ord) {
            logo = false;
            cortar = false;
        }

        protected override void cuerpo(Utils.Utils u, string programa, Configuracion.ImpresoraTicket imp) {
            u.agregarTexto(txt("fechaEmisionOv"));
            u.agregarTexto(txt("nombreCli"));
            u.agregarTexto(txt("identificacionCli"));
            u.agregarTexto(txt("direccionCli"));
            u.agregarTexto(txt("telefonoCli"));
            restaurante(u, programa);
            u.agregarSalto();

            // One row per item, then empty rows up to the form's detail rows, so the totals always
            // fall in its boxes.
            int filas = 0;

            foreach (JObject det in ord["listaDetalleOrdenVenta"]) {
                string linea = u.lineaVentaDoble(Convert.ToString(det["cantidadDet"]), Convert.ToString(det["descripcionDet"]), Convert.ToString(det["precioUnitarioDet"]), Convert.ToString(det["precioTotalDet"]), det["detalleImpuesto"], imp.caracteresTicket);
                u.agregarTexto(linea.Substring(0, imp.caracteresTicket));
                filas++;
            }

            for (; filas < imp.numeroLineasTicket; filas++) {
                u.agregarSalto();
            }

            valor(u, "", txt("subTotalOv"));
            valor(u, "", txt("descuentoOv"));

            foreach (JObject det in ord["listaImpuesto"]) {
                if (decimal.Parse(det["porcentajeIm"].ToString()) > 0) {
                    valor(u, "", det["valorIm"].ToString());
                }
            }

            propina(u, programa);
            valor(u, "", txt("totalPagarOv"));
        }
    }
}
