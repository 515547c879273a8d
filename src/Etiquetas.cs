using System;
using Newtonsoft.Json.Linq;

namespace Utils
{
    /// <summary>
    /// Prints product labels in ZPL, raw on a label printer.
    /// </summary>
    public class Etiquetas
    {
        /// <summary>
        /// A null json means the fetch failed and has told so: nothing is printed.
        /// </summary>
        public void imprimirEtiquetas(string json, string impresora) {
            if (json == null) {
                return;
            }

            string zpl = "";

            foreach (JObject eti in JObject.Parse(json)["listaEtiquetas"]) {
                zpl += "^XA^CI0"
                    + "^FO30,20^A0N,28,28^FD" + eti["descripcionEti"] + "^FS"
                    + "^FO30,60^BCN,80,Y,N,N^FD" + eti["codigoEti"] + "^FS"
                    + "^FO30,180^A0N,36,36^FD$ " + decimal.Parse(eti["precioEti"].ToString()).ToString("0.00") + "^FS"
                    + "^PQ" + eti["cantidadEti"] + "^XZ\n";
            }

            if (!Utils.enviarImpresora(impresora, "Etiquetas", zpl)) {
                Console.WriteLine("No se pudo imprimir en " + impresora);
            }
        }
    }
}
