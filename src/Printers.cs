/*
 * Fetches a document as JSON from a web service by numeric id and hands it to the renderer for
 * that document type, along with the selected printer. Every print method follows the same path:
 * consultarWebService, then validarJson, then the renderer, and it prints only when both steps
 * produced a value. Failures are reported in auto-closing message boxes and as null results
 * instead of exceptions. comanda also routes the printer by the order's print area through
 * buscarImpresora, which searches the devices configuration and overwrites the shared selected
 * printer.
 */
using System;
using RestSharp;
using Utils;
using System.Windows.Forms;

namespace Printers
{
    public class Printers
    {
        /// <summary>
        /// Only set by the three-argument constructor; without it buscarImpresora finds no printer, so
        /// the comanda's routing by area needs that constructor.
        /// </summary>
        private Configuracion.Dispositivos dis;
        /// <summary>
        /// Printer used by every document method. comanda and buscarImpresora overwrite it, so a
        /// routed printer stays selected for later calls on the same instance.
        /// </summary>
        private Configuracion.ImpresoraTicket impSeleccionada { get; set; }
        /// <summary>
        /// Prefixed to every request URI as its base address; the SHOWROOM value switches to a
        /// per-programa host instead.
        /// </summary>
        private string ambiente { get; set; }

        /// <summary>
        /// Set on the first successful search and never cleared in this class, so after one match
        /// the not-configured message stops appearing for this instance.
        /// </summary>
        private bool impresoraEncontrada;

        /// <summary>
        /// Leaves impSeleccionada and ambiente null. imprimirEtiquetas takes its own ambiente and
        /// printer name, so it works without them.
        /// </summary>
        public Printers() { }

        public Printers(Configuracion.ImpresoraTicket _impSeleccionada, string _ambiente) {
            impSeleccionada = _impSeleccionada;
            ambiente = _ambiente;
        }

        public Printers(Configuracion.ImpresoraTicket _impSeleccionada, string _ambiente, Configuracion.Dispositivos _dis)
        {
            impSeleccionada = _impSeleccionada;
            ambiente = _ambiente;
            dis = _dis;
        }

        public void recibo(string dato, string programa, string url)
        {
            // A failed fetch or parse has already been reported to the user by the time
            // contenidoObject is null, so the method just returns without printing.
            var contenidoJson = consultarWebService(dato, url, ambiente, programa);
            Newtonsoft.Json.Linq.JObject contenidoObject = validarJson(contenidoJson);

            if (contenidoObject != null)
            {
                Recibos v = new Recibos(contenidoObject);
                v.imprimir(programa, impSeleccionada);
            }
        }

        public void preticket(string dato, string url)
        {
            // Pre-tickets and comandas always query with the RESTAURANTES programa.
            var contenidoJson = consultarWebService(dato, url, ambiente, "RESTAURANTES");
            Newtonsoft.Json.Linq.JObject contenidoObject = validarJson(contenidoJson);

            if (contenidoObject != null)
            {
                Pretickets v = new Pretickets(contenidoObject);
                v.imprimir(impSeleccionada);
            }
        }

        public void comanda(string dato, string url, string comando)
        {
            var contenidoJson = consultarWebService(dato, url, ambiente, "RESTAURANTES");
            Newtonsoft.Json.Linq.JObject contenidoObject = validarJson(contenidoJson);

            if (contenidoObject != null)
            {
                // The print area chooses the printer from the command plus a suffix. For example,
                // IMPRESION_COMANDA with BARRA becomes COMANDA_BARRA once buscarImpresora strips
                // IMPRESION_. Any other area keeps the current printer.
                string area = Convert.ToString(contenidoObject["areaImpresionPed"]);

                switch (area) {
                    case "OTROS": impSeleccionada = buscarImpresora(comando + "_OTROS"); break;
                    case "BARRA": impSeleccionada = buscarImpresora(comando + "_BARRA"); break;
                    case "COCINA": impSeleccionada = buscarImpresora(comando + "_COCINA"); break;
                }

                // Returns without printing when no printer is configured for the area.
                if (impSeleccionada == null) { return; }

                Comandas v = new Comandas(contenidoObject);
                v.imprimir(impSeleccionada, area);
            }
        }

        public void facturaPreimpresa(string dato, string programa, string url)
        {
            var contenidoJson = consultarWebService(dato, url, ambiente, programa);
            Newtonsoft.Json.Linq.JObject contenidoObject = validarJson(contenidoJson);

            if (contenidoObject != null)
            {
                FacturasPreimpresas v = new FacturasPreimpresas(contenidoObject);
                v.imprimir(programa, impSeleccionada);
            }
        }

        public void facturaElectronica(string dato, string programa, string url)
        {
            var contenidoJson = consultarWebService(dato, url, ambiente, programa);
            Newtonsoft.Json.Linq.JObject contenidoObject = validarJson(contenidoJson);

            if (contenidoObject != null)
            {
                FacturasElectronicas v = new FacturasElectronicas(contenidoObject);
                v.imprimir(programa, impSeleccionada);
            }
        }

        public void cotizacionDetallada(string dato, string programa, string url)
        {
            var contenidoJson = consultarWebService(dato, url, ambiente, programa);
            Newtonsoft.Json.Linq.JObject contenidoObject = validarJson(contenidoJson);

            if (contenidoObject != null)
            {
                CotizacionesDetalladas v = new CotizacionesDetalladas(contenidoObject);
                v.imprimir(programa, impSeleccionada);
            }
        }

        public void cotizacionResumida(string dato, string programa, string url)
        {
            var contenidoJson = consultarWebService(dato, url, ambiente, programa);
            Newtonsoft.Json.Linq.JObject contenidoObject = validarJson(contenidoJson);

            if (contenidoObject != null)
            {
                CotizacionesResumidas v = new CotizacionesResumidas(contenidoObject);
                v.imprimir(programa, impSeleccionada);
            }
        }

        public void cierreCaja(string dato, string programa, string url)
        {
            var contenidoJson = consultarWebService(dato, url, ambiente, programa);
            Newtonsoft.Json.Linq.JObject contenidoObject = validarJson(contenidoJson);

            if (contenidoObject != null)
            {
                CierresCajas v = new CierresCajas(contenidoObject);
                v.imprimir(programa, impSeleccionada);
            }
        }

        /// <summary>
        /// Returns the deserialized value (a JObject for a JSON object) or null. A null input means
        /// the fetch failed and an invalid body means parsing failed; each case is shown in a
        /// message box that closes after 2000 ms.
        /// </summary>
        public dynamic validarJson(string json) {
            if (json != null)
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject(json);
                }
                catch (Exception err)
                {
                    AutoClosingMessageBox.Show("Ha ocurrido un error al convertir la información recibida.", "", 2000, MessageBoxButtons.OK);
                    Console.WriteLine(err.StackTrace);
                }
            }
            else {
                Console.WriteLine("Ha ocurrido un errror al Consultar Web Service en " + ambiente);
                AutoClosingMessageBox.Show("Ha ocurrido un errror al Consultar Web Service en " + ambiente + ".", "", 2000, MessageBoxButtons.OK);
            }

            return null;
        }

        /// <summary>
        /// The ambiente parameter hides the property of the same name, which lets imprimirEtiquetas
        /// pass its own environment.
        /// </summary>
        public string consultarWebService(string dato, string url, string ambiente, string programa) {
            // WEB SERVICE

            try {
                long aux = 0;

                // The id must parse as a long. For example, "00125" becomes 125, so the URI ends
                // in 125 without the leading zeros. Any other input shows a message and returns
                // null.
                if (long.TryParse(dato, out aux)) {
                    Console.WriteLine("CONSULTANDO WEB SERVICE");
                    Console.WriteLine("ambiente " + ambiente);
                    Console.WriteLine("url " + url);
                    Console.WriteLine("norden " + aux);
                    
                    // The URI is plain concatenation of environment, path and id, so separators
                    // have to come from ambiente and url.
                    string uri = ambiente + url + aux;
                    Console.WriteLine("uri "+uri);
                    string jsonRes = "";

                    if (ambiente == "SHOWROOM") {
                        uri = "http://" + programa + ".negocios.example" + url + aux;
                    }

                    Console.WriteLine("11111111111 ");

                    Console.WriteLine("4444444444 ");
                    Console.WriteLine(uri);

                    var client = new RestClient(uri);
                    var request = new RestRequest();
                    // RestRequest defaults to GET. Execute reports transport failures in
                    // ErrorException rather than throwing, and that check runs before the body is
                    // used.
                    IRestResponse response = client.Execute(request);

                    jsonRes = response.Content;

                    Console.WriteLine("========== CONTENIDO ==========\n" + response.Content + "\n============================\n");
                    Console.WriteLine("========== ESTADO ==========\n" + response.ResponseStatus.ToString() + "\n============================\n");

                    if (response.ErrorException != null)
                    {
                        Console.WriteLine("========== ERROR AL CONSULTAR ==========\n" + response.ErrorException + "\n============================\n");
                        Console.WriteLine("========== MENSAJE DE ERROR ==========\n" + response.ErrorMessage + "\n============================\n");
                        return null;
                    }

                    // An empty body is also returned as null, so validarJson then shows the fetch
                    // error.
                    if (jsonRes.Equals(""))
                    {
                        return null;
                    }

                    var utils = new Utils.Utils();

                    jsonRes = utils.formatoText(jsonRes);

                    return jsonRes;
                }
                else {
                    Console.WriteLine("Ha ocurrido un errror al Consultar Web Service en " + ambiente + "\n\n============================\n\n");
                    AutoClosingMessageBox.Show("Ha ocurrido un errror al Consultar Web Service en " + ambiente + ". " + url, "", 2000, MessageBoxButtons.OK);
                    return null;
                }
            }
            catch (Exception exc) {
                // Any exception, such as one from an invalid URI, is logged, shown and turned into
                // null, so callers receive only a string or null.
                Console.WriteLine("Ha ocurrido un errror al Consultar Web Service en " + ambiente + "\n\n============================\n\n"+exc);
                AutoClosingMessageBox.Show("Ha ocurrido un errror al Consultar Web Service en " + ambiente + ". " + url, "", 2000, MessageBoxButtons.OK);
                return null;
            }
        }

        public Configuracion.ImpresoraTicket buscarImpresora(string documentoSolicitado) {
            // Every IMPRESION_ occurrence is removed, then nombreDocumento is compared exactly and
            // case-sensitively. The first match in list order wins and also becomes
            // impSeleccionada. When dis is null, the loop is skipped and null is returned.
            documentoSolicitado = documentoSolicitado.Replace("IMPRESION_", "");

            if (dis != null)
            foreach (Configuracion.ImpresoraTicket dato in dis.impresorasTicket) {
                if (dato.nombreDocumento.Equals(documentoSolicitado))
                {
                    impSeleccionada = dato;
                    impresoraEncontrada = true;
                    return dato;
                }
            }

            if (!impresoraEncontrada) {
                AutoClosingMessageBox.Show("No se ha configurado una impresora para imprimir " + documentoSolicitado + ".", "", 2000, MessageBoxButtons.OK);
            }
            
            return null;
        }

        public void imprimirEtiquetas(string dato, string url, string impNombre, string ambiente, string programa) {
            try
            {
                // A null fetch result is passed to Etiquetas unchanged, and any exception while
                // printing labels is only written to the console.
                var contenidoJson = consultarWebService(dato, url, ambiente, programa);
                var etiquetas = new Etiquetas();
                etiquetas.imprimirEtiquetas(contenidoJson, impNombre);
            }
            catch (Exception exc) {
                Console.WriteLine("Ha ocurrido un errror al imprimir las Etiquetas" + exc);
            }
        }
    }
}
