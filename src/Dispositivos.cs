/*
 * Pairs the service address with the ticket printers available to jobs.
 */
using System.Collections.Generic;

namespace Configuracion
{
    public class Dispositivos
    {
        public string ambiente { get; set; }
        public List<ImpresoraTicket> impresorasTicket { get; set; }
    }
}
