/*
 * Holds one document as parsed JSON and prints it. imprimir runs once per copy: it opens a fresh
 * Utils buffer and lets the subclass's cuerpo lay out the body. It then adds the printer's note,
 * the final feed and the cut before sending. The helpers below write the shared blocks, all
 * reading fields through txt. Subclasses turn logo or cortar off in their constructors.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Drawing.Printing;

namespace Printers
{
    /// <summary>
    /// What the formatters after Pretickets share, printed the way Pretickets prints it: the
    /// copies, the logo job, the business header, the items and the totals.
    /// </summary>
    abstract class Documentos
    {
        protected JObject ord { get; set; }

        public Documentos(JObject _ord) {
            ord = _ord;
        }

        /// <summary>
        /// A missing key gives an empty string, which the Equals("") checks below rely on.
        /// </summary>
        public string txt(string dato) {
            return Convert.ToString(ord[dato]);
        }

        /// <summary>
        /// Subclasses clear these in their constructors. A logo also needs imprimirLogo set on the
        /// printer.
        /// </summary>
        protected bool logo = true, cortar = true;

        protected abstract void cuerpo(Utils.Utils u, string programa, Configuracion.ImpresoraTicket imp);

        // Each copy is its own job: the logo job when asked, then the text, the printer's note and the cut.
        public void imprimir(string programa, Configuracion.ImpresoraTicket imp) {
            for (int i = 0; i < imp.copiasTicket; i++) {
                // A new Utils per copy gives each copy an empty buffer.
                Utils.Utils u = new Utils.Utils();

                if (logo && imp.imprimirLogo) {
                    // The logo is a separate PrintDocument job sent before the text job, so it
                    // comes out above it.
                    PrintDocument pd1 = new PrintDocument();
                    PrinterSettings settings = new PrinterSettings();

                    settings.PrinterName = imp.nombreImpresora;
                    pd1.PrinterSettings = settings;
                    pd1.PrintPage += new PrintPageEventHandler(u.imprimirLogoNegocio);
                    pd1.Print();
                }

                // This must come before cuerpo, because it sets the width that every wrapping and
                // padding call uses.
                u.abrirImpresora(imp.nombreImpresora, imp.caracteresTicket, imp.copiasTicket, imp.alturaTicket, imp.fuenteTicket, imp.interlineado, imp.numeroLineasTicket);
                cuerpo(u, programa, imp);
                u.agregarObservacion(imp.observacion);
                u.feedFinal();

                if (cortar) {
                    u.alineadoIzquierda();
                    u.cortar();
                }

                u.ClosePrint();
            }
        }

        // The full header adds the trade name and the accounting flag.
        protected void encabezado(Utils.Utils u, Configuracion.ImpresoraTicket imp, bool completo) {
            if (imp.imprimirDatosNegocio) {
                u.alineadoCentro();
                u.agregarTexto(txt("razonSociallEm"));

                if (completo && !txt("nombreComercialEm").Equals("")) {
                    u.agregarTexto(txt("nombreComercialEm"));
                }

                u.agregarTexto("RUC: " + txt("rucEm"));

                // TryParse leaves false for an empty or non-boolean value, and the flag line is
                // then skipped.
                bool valor = false;
                Boolean.TryParse(txt("obligadoLlevarContabilidadEm"), out valor);

                if (completo && valor) {
                    u.agregarTexto("Obligado a llevar Contabilidad");
                }

                u.agregarTexto("Dirección: " + txt("direccionEm"));
                u.agregarSalto();
                u.alineadoIzquierda();
            }
        }

        protected void valor(Utils.Utils u, string etiqueta, string monto) {
            // The label is followed by the amount right-aligned in 10, and the whole line is
            // pushed to the right edge. For example, "Total:" with 24.7 gives "Total:     24.70".
            // The amount must parse as a decimal, so an empty field throws.
            u.alineadoDerechaForce(etiqueta + u.retornarCaracteresDerecha(10, decimal.Parse(monto).ToString("0.00")));
        }

        protected void restaurante(Utils.Utils u, string programa) {
            if (programa == "RESTAURANTES") {
                if (!txt("numMesaRest").Equals("")) {
                    u.agregarTexto("Mesa: " + txt("numMesaRest"));
                }

                // In the restaurant program the order number always prints, and the table only
                // when present.
                u.agregarTexto("Pedido Nº: " + txt("numPedidoRest"));
            }
        }

        protected void propina(Utils.Utils u, string programa) {
            bool ajustarPropina = false;
            Boolean.TryParse(txt("aplicaPropinaRest"), out ajustarPropina);

            // The tip line needs both the restaurant program and aplicaPropinaRest parsing as
            // true.
            if (programa == "RESTAURANTES" && ajustarPropina) {
                valor(u, "10% Propina - TIP:", txt("propinaRest"));
            }
        }

        // The column header and the taxed item lines, as Pretickets prints them.
        protected void detalle(Utils.Utils u, Configuracion.ImpresoraTicket imp) {
            u.escribirTextoSinSalto("Cant Descripción");

            try {
                // Pads between the two header halves so the row fills the width: 16 +
                // (caracteresTicket − 26) + 10. Below 26 columns the width is negative, the call
                // throws, and the halves print joined.
                u.agregarCaracteres((imp.caracteresTicket - 26), "");
            }
            catch { }

            u.escribirTextoSinSalto("P.U. Total");
            u.agregarSalto();
            u.LineasIgual();

            foreach (JObject det in ord["listaDetalleOrdenVenta"]) {
                u.agregarTextoDosLineas(u.lineaVentaDoble(Convert.ToString(det["cantidadDet"]), Convert.ToString(det["descripcionDet"]), Convert.ToString(det["precioUnitarioDet"]), Convert.ToString(det["precioTotalDet"]), det["detalleImpuesto"], imp.caracteresTicket));
            }

            u.LineasIgual();
        }

        protected void totales(Utils.Utils u, string programa) {
            // A zero discount hides its line. descuentoOv must be numeric.
            if (decimal.Parse(txt("descuentoOv")) > 0) {
                valor(u, "Descuentos:", txt("descuentoOv"));
            }

            valor(u, "Subtotal:", txt("subTotalOv"));

            // One subtotal is printed per tax entry, 0% rates included. The tax amounts below list
            // only rates above 0.
            foreach (JObject det in ord["listaImpuesto"]) {
                valor(u, "Subtotal " + det["porcentajeIm"] + "%:", det["subTotalIm"].ToString());
            }

            foreach (JObject det in ord["listaImpuesto"]) {
                if (decimal.Parse(det["porcentajeIm"].ToString()) > 0) {
                    valor(u, det["nombreIm"] + " " + det["porcentajeIm"] + "%:", det["valorIm"].ToString());
                }
            }

            propina(u, programa);
            valor(u, "Total:", txt("totalPagarOv"));
            u.agregarSalto();
        }

        protected void observaciones(Utils.Utils u) {
            if (!txt("observacionOv").Equals("")) {
                u.agregarTexto("Observaciones:");
                u.agregarTexto(txt("observacionOv"));
                u.agregarSalto();
            }
        }
    }
}
