/*
 * Prints a kitchen or bar order: the area title in double height, then zone, table and order data.
 * Each item follows as quantity and description, with its note indented beneath it, and no prices.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Printers
{
    /// <summary>
    /// Renders the order for one preparation area, without prices.
    /// </summary>
    class Comandas : Documentos
    {
        /// <summary>
        /// cuerpo reads this for the title, so imprimir must set it before the base job starts.
        /// </summary>
        private string area;

        public Comandas(JObject _ord) : base(_ord) {
            logo = false;
        }

        public void imprimir(Configuracion.ImpresoraTicket imp, string _area) {
            area = _area;
            // The program is fixed to RESTAURANTES, so table and order numbers always print.
            imprimir("RESTAURANTES", imp);
        }

        protected override void cuerpo(Utils.Utils u, string programa, Configuracion.ImpresoraTicket imp) {
            u.alineadoCentro();
            u.dobleAltoOnn();
            u.agregarTexto("Comanda " + area);
            u.dobleAltoOf();
            u.agregarSalto();
            // ESC ! 0 clears the whole print mode, so the printer's own font is applied again.
            u.configuracionIncial(imp.fuenteTicket, imp.interlineado);
            u.alineadoIzquierda();

            if (!txt("salonRest").Equals("")) {
                u.agregarTexto("Zona: " + txt("salonRest"));
            }

            restaurante(u, programa);
            u.agregarTexto("Fecha: " + txt("fechaEmisionOv"));
            u.agregarTexto("Atendido por: " + txt("atendidoPorRest"));
            u.LineasIgual();

            foreach (JObject det in ord["listaDetalleOrdenVenta"]) {
                // The quantity is right-aligned in 4 columns. At 40 columns, '   1 ' leaves 35
                // characters before the line wraps.
                u.agregarTexto(u.retornarCaracteresDerecha(4, Convert.ToString(det["cantidadDet"])) + " " + det["descripcionDet"]);

                if (!Convert.ToString(det["observacionDet"]).Equals("")) {
                    u.agregarTexto("     " + det["observacionDet"]);
                }
            }

            u.LineasIgual();
            observaciones(u);
        }
    }
}
