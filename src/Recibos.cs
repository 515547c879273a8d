/*
 * Prints a payment receipt: short business header, the receipt number centred in '=', then date,
 * payer, ID, concept and payment method. The paid amount, the remaining balance and a signature
 * line follow.
 */
using Newtonsoft.Json.Linq;

namespace Printers
{
    /// <summary>
    /// Renders a payment receipt.
    /// </summary>
    class Recibos : Documentos
    {
        public Recibos(JObject _ord) : base(_ord) { }

        protected override void cuerpo(Utils.Utils u, string programa, Configuracion.ImpresoraTicket imp) {
            encabezado(u, imp, false);

            u.LineasIgualTexto("Recibo Nº " + txt("numeroRec"));
            u.agregarSalto();
            u.agregarTexto("Fecha: " + txt("fechaRec"));
            u.agregarTexto("Recibí de: " + txt("clienteRec"));
            u.agregarTexto("Identificación: " + txt("identificacionRec"));
            u.agregarTexto("Concepto: " + txt("conceptoRec"));
            u.agregarTexto("Forma de pago: " + txt("formaPagoRec"));
            u.agregarSalto();

            // Both valorRec and saldoRec must parse as decimals, or valor throws.
            valor(u, "Valor:", txt("valorRec"));
            valor(u, "Saldo:", txt("saldoRec"));
            u.agregarSalto();
            u.agregarSalto();

            u.LineaGuionTexto("Firma: ");
            u.agregarSalto();
        }
    }
}
