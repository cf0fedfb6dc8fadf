using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.Model;
using DbManager.DbOperatons;

namespace DbManager
{
    /// <summary>
    /// The sales files that the registers leave in the import folder: "yyyyMMdd*.csv", one sale
    /// line a row: "register ID;item code;quantity;amount" (decimal point).
    /// </summary>
    public static class PosRevHelper
    {
        /// <summary>
        /// Replaces the stored sales of the day with those of its files; false when the day has none.
        /// </summary>
        public static bool ReImportDailySell(string path, DateTime date)
        {
            var files = Directory.Exists(path) ? Directory.GetFiles(path, date.ToString("yyyyMMdd") + "*.csv") : Array.Empty<string>();
            if (files.Length == 0)
                return false;
            var sells = files.SelectMany(file => File.ReadAllLines(file).Where(l => l.Trim() != "").Select(line =>
            {
                var f = line.Split(';');
                if (f.Length != 4 || !long.TryParse(f[0], out var cash) || !decimal.TryParse(f[2], NumberStyles.Number, CultureInfo.InvariantCulture, out var quantity)
                    || !decimal.TryParse(f[3], NumberStyles.Number, CultureInfo.InvariantCulture, out var amount))
                    throw new FormatException($"Riga non valida nel file {Path.GetFileName(file)}: {line}");
                return new DailySellModel { Date = date.Date, CashBarrierID = cash, ItemCode = f[1].Trim(), Quantity = quantity, Amount = amount };
            })).ToArray();
            using var db = new DatabaseEntities(false);
            db.DailySells.RemoveRange(db.DailySells.Where(w => w.Date == date.Date));
            db.DailySells.AddRange(sells);
            db.SaveChanges();
            return true;
        }
    }
}
