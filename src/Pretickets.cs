/*
 * Prints a restaurant pre-bill from an order held as a JSON object, writing each field through a
 * Utils.Utils ticket builder to the configured printer. imprimir repeats the whole ticket once per
 * configured copy. Each copy runs in this order: an optional logo job, then opening the printer,
 * the business header, table and order data, blank customer lines, item lines, totals and notes,
 * and finally the cut and close. When taxes are hidden, item unit prices are recomputed from the
 * tax-inclusive line total.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Drawing.Printing;

namespace Printers
{
    class Pretickets
    {
        private JObject ord { get; set; }

        public Pretickets(JObject _ord) {
            ord = _ord;
        }

        /// <summary>
        /// Returns the field as a string. A missing key gives a null token, which Convert.ToString
        /// turns into an empty string, so the Equals("") checks below treat absent and empty fields
        /// alike.
        /// </summary>
        public string txt(string dato) {
            return Convert.ToString(ord[dato]);
        }
        
        public void imprimir(Configuracion.ImpresoraTicket imp) {
            // Each copy rebuilds the ticket with a fresh Utils instance, so builder state does not
            // carry from one copy to the next.
            for (int i = 0; i < imp.copiasTicket; i++) {
                Utils.Utils u = new Utils.Utils();

                // The logo is sent as its own PrintDocument job on the named printer before the
                // text ticket is opened, so it comes out above the header.
                if (imp.imprimirLogo) {
                    PrintDocument pd1 = new PrintDocument();
                    PrinterSettings settings = new PrinterSettings();

                    settings.PrinterName = imp.nombreImpresora;
                    pd1.PrinterSettings = settings;
                    pd1.PrintPage += new PrintPageEventHandler(u.imprimirLogoNegocio);
                    pd1.Print();
                }

                u.abrirImpresora(imp.nombreImpresora, imp.caracteresTicket, imp.copiasTicket, imp.alturaTicket, imp.fuenteTicket, imp.interlineado, imp.numeroLineasTicket);

                u.alineadoCentro();
                u.setFontA();
                u.dobleAltoOnn();

                u.setFontA();
                u.agregarTexto("Preticket");
                u.dobleAltoOf();

                u.agregarSalto();
                u.agregarSalto();

                u.configuracionIncial(imp.fuenteTicket, imp.interlineado);

                u.agregarSalto();

                if (imp.imprimirDatosNegocio) {
                    u.escribirTextoSinSalto(txt("razonSociallEm"));
                    u.agregarSalto();

                    if (!txt("nombreComercialEm").Equals("")) {
                        u.escribirTextoSinSalto(txt("nombreComercialEm"));
                        u.agregarSalto();
                    }

                    u.escribirTextoSinSalto("RUC: " + txt("rucEm"));
                    u.agregarSalto();

                    bool valor = false;

                    // TryParse leaves false for anything but true text, including a missing field,
                    // so the line prints only on an explicit true.
                    Boolean.TryParse(txt("obligadoLlevarContabilidadEm"), out valor);

                    if (valor) {
                        u.agregarTexto("Obligado a llevar Contabilidad");
                    }

                    u.agregarTexto("Dirección: " + txt("direccionEm"));

                    // Only the literal S/N suppresses this line, so a missing field (empty string)
                    // still prints an empty Sucursal label.
                    if (!txt("direccionSucursalEm").Equals("S/N")) {
                        u.agregarTexto("Sucursal: " + txt("direccionSucursalEm"));
                    }

                    if (!txt("telefonoEm").Equals("")) {
                        u.agregarTexto("Teléfono: " + txt("telefonoEm"));
                    }

                    if (!txt("correoEm").Equals("")) {
                        u.agregarTexto("Correo: " + txt("correoEm"));
                    }

                    u.agregarSalto();
                }

                u.alineadoIzquierda();

                u.LineasIgualTexto(txt("tipoVentaRest"));
                u.agregarSalto();

                if (!txt("salonRest").Equals("")) {
                    u.agregarTexto("Zona: " + txt("salonRest"));
                }

                if (!txt("numMesaRest").Equals("")) {
                    u.agregarTexto("Mesa: " + txt("numMesaRest"));
                }

                u.agregarTexto("Pedido Nº: " + txt("numPedidoRest"));
                u.agregarTexto("Fecha: " + txt("fechaEmisionOv"));
                u.agregarTexto("Atendido por: " + txt("atendidoPorRest"));
                u.agregarSalto();

                // The customer block prints fixed labels only; no customer field is read from the
                // order.
                u.LineasIgualTexto("Datos del Cliente");
                u.agregarSalto();
                u.LineaGuionTexto("Nombre: ");
                u.agregarSalto();
                u.LineaGuionTexto("Identificación: ");
                u.agregarSalto();
                u.LineaGuionTexto("Correo: ");
                u.agregarSalto();
                u.LineaGuionTexto("Teléfono: ");
                u.agregarSalto();
                u.LineaGuionTexto("Dirección: ");
                u.agregarSalto();

                u.escribirTextoSinSalto("Cant Descripción");

                // The two header labels add up to 26 characters (16 on the left, 10 on the right),
                // and the padding fills the rest of the line. With a 40-character ticket, 14
                // characters go between them. Any exception from the padding call is swallowed so
                // the header still prints.
                try {
                    u.agregarCaracteres((imp.caracteresTicket - 26), "");
                }
                catch { }

                u.escribirTextoSinSalto("P.U. Total");
                u.agregarSalto();

                u.LineasIgual();

                if (imp.imprimirImpuetos) {
                    foreach (JObject det in ord["listaDetalleOrdenVenta"])
                    {
                        u.agregarTextoDosLineas(u.lineaVentaDoble(Convert.ToString(det["cantidadDet"]), Convert.ToString(det["descripcionDet"]), Convert.ToString(det["precioUnitarioDet"]), Convert.ToString(det["precioTotalDet"]), det["detalleImpuesto"], imp.caracteresTicket));
                    }
                }
                else {
                    foreach (JObject det in ord["listaDetalleOrdenVenta"])
                    {
                        // The unit price is the tax-inclusive total divided by quantity, rounded
                        // to two decimals with midpoint-to-even rounding. For example, 10.00 over
                        // 3 gives 3.333…, which becomes 3.33. A zero quantity throws
                        // DivideByZeroException.
                        decimal precioUnitario = decimal.Divide(decimal.Parse(Convert.ToString(det["precioTotalImpuestoDet"])), decimal.Parse(Convert.ToString(det["cantidadDet"])));
                        precioUnitario = decimal.Round(precioUnitario, 2);
                        u.agregarTexto(u.lineaVentaDoble(Convert.ToString(det["cantidadDet"]), Convert.ToString(det["descripcionDet"]), Convert.ToString(precioUnitario), Convert.ToString(det["precioTotalImpuestoDet"]), det["detalleImpuesto"], imp.caracteresTicket));
                    }
                }

                u.LineasIgual();
                // The amounts in this section go through decimal.Parse, so a missing or
                // non-numeric field throws. The discount line appears only above zero.
                if (decimal.Parse(txt("descuentoOv")) > 0)
                {
                    u.alineadoDerechaForce("Descuentos:" + u.retornarCaracteresDerecha(10, decimal.Parse(txt("descuentoOv")).ToString("0.00")));
                }

                if (imp.imprimirImpuetos)
                {
                    u.alineadoDerechaForce("Subtotal:" + u.retornarCaracteresDerecha(10, decimal.Parse(txt("subTotalOv")).ToString("0.00")));

                    // Two passes over the tax list: the first prints a subtotal for every rate,
                    // including zero, and the second prints the tax amount only for rates above
                    // zero.
                    foreach (JObject det in ord["listaImpuesto"]) {
                        u.alineadoDerechaForce("Subtotal " + det["porcentajeIm"] + "%:" + u.retornarCaracteresDerecha(10, decimal.Parse(det["subTotalIm"].ToString()).ToString("0.00")));
                    }

                    foreach (JObject det in ord["listaImpuesto"]) {
                        if (decimal.Parse(det["porcentajeIm"].ToString()) > 0) {
                            u.alineadoDerechaForce(det["nombreIm"] + " " + det["porcentajeIm"] + "%:" + u.retornarCaracteresDerecha(10, decimal.Parse(det["valorIm"].ToString()).ToString("0.00")));
                        }
                    }
                }

                bool ajustarPropina = false;
                // The tip amount is printed as propinaRest gives it; the 10% in the label is not
                // computed here.
                Boolean.TryParse(txt("aplicaPropinaRest"), out ajustarPropina);

                if (ajustarPropina)
                {
                    u.alineadoDerechaForce("10% Propina - TIP:" + u.retornarCaracteresDerecha(10, decimal.Parse(txt("propinaRest")).ToString("0.00")));
                }

                u.alineadoDerechaForce("Total:" + u.retornarCaracteresDerecha(10, decimal.Parse(txt("totalPagarOv")).ToString("0.00")));

                u.agregarSalto();
                u.agregarSalto();

                if (!txt("observacionOv").Equals(""))
                {
                    u.agregarTexto("Observaciones:");
                    u.agregarTexto(txt("observacionOv"));
                    u.agregarSalto();
                }

                u.agregarObservacion(imp.observacion);

                u.agregarSalto();

                // The copy ends with feed, cut and close, so the next loop iteration opens a new
                // printer session.
                u.feedFinal();

                u.alineadoIzquierda();
                u.cortar();
                u.ClosePrint();
            }
        }
    }
}
