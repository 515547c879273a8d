/*
 * Per-printer settings that Documentos and Utils read when building a job.
 */
namespace Configuracion
{
    /// <summary>
    /// One ticket printer as the calling program configures it.
    /// </summary>
    public class ImpresoraTicket
    {
        public string nombreImpresora { get; set; }
        public string nombreDocumento { get; set; }
        /// <summary>
        /// Columns per line; every wrap and pad uses it.
        /// </summary>
        public int caracteresTicket { get; set; }
        public int copiasTicket { get; set; }
        /// <summary>
        /// Number of blank lines fed before the cut.
        /// </summary>
        public int alturaTicket { get; set; }
        public int fuenteTicket { get; set; }
        public int interlineado { get; set; }
        /// <summary>
        /// Detail rows of a pre-printed form; shorter orders are filled up to it.
        /// </summary>
        public int numeroLineasTicket { get; set; }
        public bool imprimirLogo { get; set; }
        public bool imprimirDatosNegocio { get; set; }
        public bool imprimirImpuetos { get; set; }
        public string observacion { get; set; }
    }
}
