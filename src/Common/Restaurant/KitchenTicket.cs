/*
 * Builds and sends kitchen tickets. A KitchenTicket holds the table header and its lines.
 * KitchenTicketPrinter.Send checks the printer address, opens a TCP connection with a five-second
 * limit and writes the ticket as plain UTF-8 text built by render. render groups lines by course
 * and marks oversold lines. Send reports failure by returning false and setting message;
 * exceptions from connecting or writing are caught and turned into Italian text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Common.Model;

namespace Common.Restaurant
{
    /// <summary>
    /// What a kitchen printer prints for an order: the table and the lines of one printer.
    /// </summary>
    public class KitchenTicket
    {
        public string TableName { get; set; }
        public string HallName { get; set; }
        public int Covers { get; set; }
        public string Operator { get; set; }
        public string Notice { get; set; }
        public List<KitchenTicketLine> Lines { get; set; }
    }

    public class KitchenTicketLine
    {
        public int CourseNumber { get; set; }
        /// <summary>
        /// A double, printed with up to three decimals.
        /// </summary>
        public double Quantity { get; set; }
        public string Description { get; set; }
        public string[] Variations { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Ordered beyond what was left of a sold-out item.
        /// </summary>
        public bool OverSold { get; set; }
    }

    /// <summary>
    /// Prints a ticket on a network kitchen printer: the ticket as text over raw TCP to Address ("host:port").
    /// </summary>
    public static class KitchenTicketPrinter
    {
        /// <summary>
        /// Returns true once the text is written to the socket, which does not confirm that it was
        /// printed. On false, message holds the reason; on success it is left unchanged.
        /// </summary>
        public static bool Send(RestaurantPrinterModel printer, KitchenTicket ticket, ref string message)
        {
            var address = printer.Address ?? "";
            // The port follows the last colon, so "kitchen:9100" gives host "kitchen" and port
            // 9100. No colon (-1) or an empty host (0) fails here, and a missing or non-numeric
            // port fails TryParse.
            int colon = address.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(address.Substring(colon + 1), out int port))
            {
                message = $"indirizzo della stampante non valido (\"{address}\").";
                return false;
            }
            try
            {
                // Disposing the client closes the connection after the write or on an exception.
                using var client = new TcpClient();
                // Wait returns false after 5000 ms, which becomes a TimeoutException. A failed
                // connect makes Wait throw an AggregateException, which GetBaseException below
                // unwraps.
                if (!client.ConnectAsync(address.Substring(0, colon), port).Wait(5000))
                    throw new TimeoutException("tempo scaduto");
                client.GetStream().Write(Encoding.UTF8.GetBytes(render(ticket)));
                return true;
            }
            catch (Exception ex)
            {
                message = $"stampante non raggiungibile su {address} ({ex.GetBaseException().Message}).";
                return false;
            }
        }

        private static string render(KitchenTicket ticket)
        {
            var text = new StringBuilder()
                .AppendLine($"TAVOLO {ticket.TableName}" + (ticket.HallName == null ? "" : $" - SALA {ticket.HallName}"))
                .AppendLine($"COPERTI {ticket.Covers} - OPERATORE {ticket.Operator}")
                .AppendLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm"));
            if (!string.IsNullOrEmpty(ticket.Notice))
                text.AppendLine($"*** {ticket.Notice} ***");
            // A null Lines prints no courses. Courses come in ascending number, and lines keep
            // their order within a course: courses 2, 1, 2 print course 1 first, then both
            // course-2 lines.
            foreach (var course in (ticket.Lines ?? new List<KitchenTicketLine>()).GroupBy(l => l.CourseNumber).OrderBy(g => g.Key))
            {
                text.AppendLine($"----- PORTATA {course.Key} -----");
                foreach (var line in course)
                {
                    // 0.### drops trailing zeros, so 2 prints "2" and 0.3333 prints "0.333", using
                    // the current culture's decimal separator.
                    text.AppendLine($"{line.Quantity:0.###} x {line.Description}" + (line.OverSold ? "  [ESAURITO]" : ""));
                    // Null variations are skipped; each variation is indented four spaces.
                    foreach (var variation in line.Variations ?? Array.Empty<string>())
                        text.AppendLine("    " + variation);
                    // Whitespace-only notes are skipped.
                    if (!string.IsNullOrWhiteSpace(line.Note))
                        text.AppendLine("    NOTA: " + line.Note);
                }
            }
            // A blank line ends the ticket.
            return text.AppendLine().ToString();
        }
    }
}
