/*
 * Collects one ticket in a buffer and sends it as one spooler document. abrirImpresora fixes the
 * printer name, column width and final feed and writes the reset. The formatting calls append
 * alignment codes and text, wrapped at the width, and ClosePrint sends everything. lineaVentaDoble
 * builds sale lines in fixed columns. The static enviarImpresora opens the named printer through
 * winspool and is also called directly for label jobs.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Utils
{
    /// <summary>
    /// Builds one ESC/POS text job for a ticket printer and sends it raw through the spooler.
    /// </summary>
    public class Utils
    {
        private const string ESC = "\x1B";
        private const string GS = "\x1D";

        private string nombreImpresora;
        private int caracteres;
        private int altura;
        /// <summary>
        /// The job accumulates here until ClosePrint sends it. Nothing clears it, so one instance
        /// serves one job.
        /// </summary>
        private StringBuilder texto = new StringBuilder();

        // copias and numeroLineas are not used here: the callers print each copy, and the formatter fills the form's rows.
        public void abrirImpresora(string nombre, int _caracteres, int copias, int _altura, int fuente, int interlineado, int numeroLineas) {
            nombreImpresora = nombre;
            caracteres = _caracteres;
            altura = _altura;

            // ESC @ resets the printer, ESC t 2 selects code page 850.
            texto.Append(ESC + "@" + ESC + "t\x02");
            configuracionIncial(fuente, interlineado);
        }

        public void configuracionIncial(int fuente, int interlineado) {
            // ESC M n selects font n and ESC 3 n sets the line spacing to n units. Each number
            // goes out as one raw character.
            texto.Append(ESC + "M" + (char)fuente + ESC + "3" + (char)interlineado);
        }

        public void alineadoIzquierda() { texto.Append(ESC + "a\x00"); }
        public void alineadoCentro() { texto.Append(ESC + "a\x01"); }
        public void setFontA() { texto.Append(ESC + "M\x00"); }
        /// <summary>
        /// ESC ! 0x10 turns double height on. ESC ! 0 clears every print-mode bit, not only the
        /// height.
        /// </summary>
        public void dobleAltoOnn() { texto.Append(ESC + "!\x10"); }
        public void dobleAltoOf() { texto.Append(ESC + "!\x00"); }
        public void cortar() { texto.Append(GS + "V\x01"); }
        public void agregarSalto() { texto.Append("\n"); }

        public void feedFinal() {
            texto.Append('\n', altura);
        }

        public void escribirTextoSinSalto(string t) {
            texto.Append(t);
        }

        public void agregarTexto(string t) {
            foreach (string linea in lineas(t)) {
                texto.Append(linea + "\n");
            }
        }

        public void agregarTextoDosLineas(string t) {
            // Rows after the second are dropped, so a description needing more than one
            // continuation row is cut.
            foreach (string linea in lineas(t).Take(2)) {
                texto.Append(linea + "\n");
            }
        }

        private string[] lineas(string t) {
            // The row count is the length divided by the width, rounded up, with a minimum of one.
            // For example, 45 characters at 40 columns give rows of 40 and 5, and an empty string
            // gives one empty row. abrirImpresora must run first, or caracteres is 0.
            int n = Math.Max(1, (t.Length + caracteres - 1) / caracteres);
            return Enumerable.Range(0, n).Select(i => t.Substring(i * caracteres, Math.Min(caracteres, t.Length - i * caracteres))).ToArray();
        }

        public void LineasIgual() {
            agregarTexto(new string('=', caracteres));
        }

        public void LineasIgualTexto(string t) {
            // Centres t between '=' signs. 'Recibo Nº 000087' (16 characters) at 40 columns gets
            // 12 on the left and, after PadRight, 12 on the right. A title wider than the line
            // gets none and wraps.
            int izquierda = Math.Max(0, (caracteres - t.Length) / 2);
            agregarTexto((new string('=', izquierda) + t).PadRight(caracteres, '='));
        }

        public void LineaGuionTexto(string t) {
            agregarTexto(t.PadRight(caracteres, '_'));
        }

        public void agregarObservacion(string obs) {
            if (!String.IsNullOrEmpty(obs)) {
                agregarTexto(obs);
            }
        }

        // A negative n throws ArgumentOutOfRangeException.
        public void agregarCaracteres(int n, string t) {
            // Pads or cuts t to exactly n characters.
            texto.Append(t.PadRight(n).Substring(0, n));
        }

        public string retornarCaracteresDerecha(int n, string t) {
            // PadLeft never cuts, so a value wider than n keeps its length and shifts the row.
            return t.PadLeft(n);
        }

        public void alineadoDerechaForce(string t) {
            // Right-aligns by padding on the left to the width; a longer text wraps instead.
            agregarTexto(t.PadLeft(caracteres));
        }

        // Columns: 5 of quantity, the description, '*' when a rate above 0 applies, 8 of unit price
        // and 7 of total. The rest of a long description follows the full line.
        public string lineaVentaDoble(string cantidad, string descripcion, string precioUnitario, string total, JToken impuestos, int caracteres) {
            // The fixed columns take 21 characters (5 + 1 + 8 + 7), leaving 19 for the description
            // at 40 columns.
            int ancho = caracteres - 21;
            // The mark appears when any tax entry has a rate above 0. A missing tax list counts as
            // untaxed.
            bool gravado = impuestos != null && impuestos.Any(im => decimal.Parse(Convert.ToString(im["porcentajeIm"])) > 0);

            string linea = cantidad.PadRight(5).Substring(0, 5) + descripcion.PadRight(ancho).Substring(0, ancho) + (gravado ? "*" : " ")
                + retornarCaracteresDerecha(8, decimal.Parse(precioUnitario).ToString("0.00")) + retornarCaracteresDerecha(7, decimal.Parse(total).ToString("0.00"));

            if (descripcion.Length > ancho) {
                // The rest of the description follows after 5 spaces. Because the first part fills
                // exactly the width, the wrap puts it on the second row under the description.
                linea += new string(' ', 5) + descripcion.Substring(ancho);
            }

            return linea;
        }

        public string formatoText(string t) {
            string con = "áéíóúÁÉÍÓÚñÑ", sin = "aeiouAEIOUnN";

            for (int i = 0; i < con.Length; i++) {
                t = t.Replace(con[i], sin[i]);
            }

            return t;
        }

        public void ClosePrint() {
            // A failed send is only written to the console; the caller is not told.
            if (!enviarImpresora(nombreImpresora, "Ticket", texto.ToString())) {
                Console.WriteLine("No se pudo imprimir en " + nombreImpresora);
            }
        }

        public void imprimirLogoNegocio(object sender, PrintPageEventArgs e) {
            // logo.png is read from the application folder on every page and drawn at the top-left
            // corner. A missing file makes Image.FromFile throw.
            using (Image logo = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo.png"))) {
                e.Graphics.DrawImage(logo, 0, 0);
            }
        }

        /// <summary>
        /// Matches the Win32 DOC_INFO_1 layout field for field, as StartDocPrinter level 1 expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class DOCINFOA
        {
            public string pDocName;
            public string pOutputFile;
            public string pDataType;
        }

        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi)]
        private static extern bool OpenPrinter(string szPrinter, out IntPtr hPrinter, IntPtr pd);
        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", CharSet = CharSet.Ansi)]
        private static extern bool StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFOA di);
        [DllImport("winspool.Drv")]
        private static extern bool StartPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.Drv")]
        private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);
        [DllImport("winspool.Drv")]
        private static extern bool EndPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.Drv")]
        private static extern bool EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.Drv")]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        // Sends the text, in code page 850, as one RAW document to the printer.
        public static bool enviarImpresora(string nombre, string documento, string contenido) {
            byte[] bytes = Encoding.GetEncoding(850).GetBytes(contenido);
            IntPtr h;
            int escritos = 0;

            if (!OpenPrinter(nombre, out h, IntPtr.Zero)) {
                return false;
            }

            // The RAW data type makes the spooler pass the bytes unchanged, so the ESC/POS codes
            // reach the printer.
            if (StartDocPrinter(h, 1, new DOCINFOA { pDocName = documento, pDataType = "RAW" })) {
                if (StartPagePrinter(h)) {
                    WritePrinter(h, bytes, bytes.Length, out escritos);
                    EndPagePrinter(h);
                }

                // Each End call runs only when its Start succeeded. ClosePrinter runs whenever the
                // open succeeded.
                EndDocPrinter(h);
            }

            ClosePrinter(h);
            // Success means every byte was written. A failed StartDoc or StartPage leaves escritos
            // at 0.
            return escritos == bytes.Length;
        }
    }
}
