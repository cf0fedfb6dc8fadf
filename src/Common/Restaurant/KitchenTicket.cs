using System.Collections.Generic;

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
        public double Quantity { get; set; }
        public string Description { get; set; }
        public string[] Variations { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Ordered beyond what was left of a sold-out item.
        /// </summary>
        public bool OverSold { get; set; }
    }
}
