/*
 * Prints a priced quotation: the short business header, the number centred between '=' signs, the
 * date and client, then the taxed item table and the totals block with discount, taxes and tip.
 */
using Newtonsoft.Json.Linq;

namespace Printers
{
    /// <summary>
    /// Renders a quotation with every price.
    /// </summary>
    class CotizacionesDetalladas : Documentos
    {
        public CotizacionesDetalladas(JObject _ord) : base(_ord) { }

        protected override void cuerpo(Utils.Utils u, string programa, Configuracion.ImpresoraTicket imp) {
            encabezado(u, imp, false);

            u.LineasIgualTexto("Cotización Nº " + txt("numeroOv"));
            u.agregarSalto();
            u.agregarTexto("Fecha: " + txt("fechaEmisionOv"));
            u.agregarTexto("Cliente: " + txt("nombreCli"));
            u.agregarTexto("Identificación: " + txt("identificacionCli"));
            u.agregarSalto();

            detalle(u, imp);
            totales(u, programa);
            observaciones(u);
        }
    }
}
