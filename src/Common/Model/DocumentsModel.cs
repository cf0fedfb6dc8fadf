/*
 * Models a document of any DocumentType together with its lines, the ingredient changes on a line,
 * and a statistic result row. One DocumentsModel class covers every kind of document: the table,
 * covers, ticket, register, supplier and customer fields are nullable and stay empty where they do
 * not apply. The lines sit in DocLinesModel, which is not mapped on the document, and each line
 * points back to its document through DocumentId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Common.Enum;

namespace Common.Model
{
    public class DocumentsModel
    {
        public long ID { get; set; }
        public DocumentType DocumentType { get; set; }
        public string DocumentCode { get; set; }
        public bool Confirmed { get; set; }
        public bool Closed { get; set; }
        public double Total { get; set; }
        public double? TotalToPaid { get; set; }
        public long? TableId { get; set; }
        public string TableCode { get; set; }
        public int? Covers { get; set; }
        public string ClientGuid { get; set; }
        public string UpdateBy { get; set; }
        public DateTime? UpdateDate { get; set; }
        public DateTime DocumentDate { get; set; }
        public long? SupplierId { get; set; }
        public long? CustomerId { get; set; }
        public long? CashBarrierId { get; set; }
        public int? TicketNo { get; set; }
        public bool Deleted { get; set; }
        [NotMapped] // stored as the DocumentLines of DbManager.DbOperatons.Model.Document
        public List<DocumentLinesModel> DocLinesModel { get; set; }

        /// <summary>
        /// This constructor leaves DocLinesModel null, so code that reads the lines must allow for
        /// that; the typed constructor below starts with an empty list instead.
        /// </summary>
        public DocumentsModel() { }

        public DocumentsModel(DocumentType documentType)
        {
            // Sets the kind of the new document; all other fields keep their defaults until they
            // are filled in.
            DocumentType = documentType;
            DocLinesModel = new List<DocumentLinesModel>();
        }
    }

    public class DocumentLinesModel
    {
        public long ID { get; set; }
        public long DocumentId { get; set; }
        /// <summary>
        /// A Common.Enums.DocumentLineTypeEnum value.
        /// </summary>
        public long LineType { get; set; }
        /// <summary>
        /// The document this line comes from (converted or transferred into this one).
        /// </summary>
        public long? RefDocId { get; set; }
        public long? ItemId { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double UnitPrice { get; set; }
        public double BaseUnitPrice { get; set; }
        /// <summary>
        /// Added to UnitPrice by PriceWithIngredients; for example, a unit price of 8.00 with 1.50
        /// of ingredient variations gives 9.50.
        /// </summary>
        public double UnitIngredientsVariation { get; set; }
        /// <summary>
        /// Both line totals are stored values; nothing in this class computes them from Quantity,
        /// UnitPrice or VatRate.
        /// </summary>
        public double TotalLineVat { get; set; }
        public double TotalLineNoVat { get; set; }
        public double VatRate { get; set; }
        public string Info { get; set; }
        public long CashBarrierId { get; set; }
        public string LineGuid { get; set; }
        public int? CourseNumber { get; set; }
        public long? FormatId { get; set; }
        public string HalfGroupId { get; set; }
        /// <summary>
        /// The ingredients added to or removed from this line, each with its own Price.
        /// </summary>
        public DocumentLineIngredientModel[] Ingredients { get; set; }
        /// <summary>
        /// Nullable, so a line can have no kitchen status at all; SentAt, ReadyAt and ServedAt are
        /// separate nullable times kept beside it and are not set by this class.
        /// </summary>
        public RestaurantOrderRowStatus? KitchenStatus { get; set; }
        public DateTime? SentAt { get; set; }
        public DateTime? ReadyAt { get; set; }
        public DateTime? ServedAt { get; set; }
        public long? SplitPaymentId { get; set; }

        /// <summary>
        /// The unit price with the ingredient variations added.
        /// </summary>
        public double PriceWithIngredients() => UnitPrice + UnitIngredientsVariation;
    }

    public class DocumentLineIngredientModel
    {
        public long IngredientId { get; set; }
        public string IngredientDescription { get; set; }
        /// <summary>
        /// Whether the ingredient is added to the line or removed from it.
        /// </summary>
        public RestaurantIngredientAction Action { get; set; }
        public double Price { get; set; }
    }

    /// <summary>
    /// One result row of a statistic: a Key with its Description, Quantity and Total.
    /// </summary>
    public class StatisticModel
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double Total { get; set; }
    }
}
