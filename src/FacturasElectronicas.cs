/*
 * Prints the ticket copy of an electronic invoice: the full business header, the invoice number,
 * the access key, the date and restaurant data. Then come the customer's name, ID, address and
 * email, the item table, the totals and the order note.
 */
using Newtonsoft.Json.Linq;

namespace Printers
{
    /// <summary>
    /// Renders the ticket copy of an electronic invoice.
    /// </summary>
    class FacturasElectronicas : Documentos
    {
        public FacturasElectronicas(JObject _ord) : base(_ord) { }

        protected override void cuerpo(Utils.Utils u, string programa, Configuracion.ImpresoraTicket imp) {
            encabezado(u, imp, true);

            u.LineasIgualTexto("Factura Nº " + txt("numeroOv"));
            u.agregarSalto();
            u.agregarTexto("Clave de acceso:");
            // The key wraps at the ticket width onto further rows.
            u.agregarTexto(txt("claveAccesoOv"));
            u.agregarTexto("Fecha: " + txt("fechaEmisionOv"));
            restaurante(u, programa);
            u.agregarSalto();

            u.agregarTexto("Nombre: " + txt("nombreCli"));
            u.agregarTexto("Identificación: " + txt("identificacionCli"));
            u.agregarTexto("Dirección: " + txt("direccionCli"));
            u.agregarTexto("Correo: " + txt("correoCli"));
            u.agregarSalto();

            detalle(u, imp);
            totales(u, programa);
            observaciones(u);
        }
    }
}
