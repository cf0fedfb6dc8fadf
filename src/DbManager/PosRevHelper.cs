using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    /// <summary>
    /// The sales files that the registers leave in the import folder: "yyyyMMdd*.csv", one sale
    /// line a row: "register ID;item code;quantity;amount" (decimal point).
    /// </summary>
    public static class PosRevHelper
    {
        /// <summary>
        /// Each register's rows of the day become one confirmed receipt of that register, numbered
        /// "IMPORT-yyyyMMdd"; the receipts an earlier import of the day wrote are taken back. False when the day has no files.
        /// </summary>
        public static bool ReImportDailySell(string path, DateTime date)
        {
            var files = Directory.Exists(path) ? Directory.GetFiles(path, date.ToString("yyyyMMdd") + "*.csv") : Array.Empty<string>();
            if (files.Length == 0)
                return false;
            var sells = files.OrderBy(file => file).SelectMany(file => File.ReadAllLines(file).Where(l => l.Trim() != "").Select(line =>
            {
                var f = line.Split(';');
                if (f.Length != 4 || !long.TryParse(f[0], out var cash) || !decimal.TryParse(f[2], NumberStyles.Number, CultureInfo.InvariantCulture, out var quantity)
                    || !decimal.TryParse(f[3], NumberStyles.Number, CultureInfo.InvariantCulture, out var amount))
                    throw new FormatException($"Riga non valida nel file {Path.GetFileName(file)}: {line}");
                return (Cash: cash, ItemCode: f[1].Trim(), Quantity: (double)quantity, Amount: (double)amount);
            })).ToArray();
            var code = "IMPORT-" + date.ToString("yyyyMMdd");
            var codes = sells.Select(s => s.ItemCode).Distinct().ToArray();
            ItemModel[] items;
            using (var db = new DatabaseEntities(true))
                items = db.Items.Where(i => codes.Contains(i.ItemCode) && !i.Deleted).ToArray();
            DbManager.Instance<IDbDocuments>(out var documents);
            var earlier = documents.GetDocuments(new DocumentsFilter { DocType = DocumentType.RECEIPT, DateFrom = date, DateTo = date, Search = code })
                .Where(d => d.DocumentCode == code).Select(d => d.ID).ToArray();
            documents.RevertDocuments(earlier, code);
            documents.DeleteDocuments(earlier);
            foreach (var register in sells.GroupBy(s => s.Cash))
            {
                var receipt = new DocumentsModel(DocumentType.RECEIPT) { DocumentCode = code, DocumentDate = date.Date, CashBarrierId = register.Key };
                receipt.DocLinesModel.AddRange(register.Select(s => (Sell: s, Item: items.FirstOrDefault(i => i.ItemCode == s.ItemCode))).Select(x => new DocumentLinesModel
                {
                    ItemId = x.Item?.ID, Description = x.Item?.Description ?? x.Sell.ItemCode, Quantity = x.Sell.Quantity, TotalLineVat = x.Sell.Amount,
                    UnitPrice = x.Sell.Quantity == 0 ? 0 : Math.Round(x.Sell.Amount / x.Sell.Quantity, 4), CashBarrierId = register.Key
                }));
                documents.AddOrUpdateDocument(receipt, true);
            }
            return true;
        }
    }
}
