using System.Globalization;
using System.Linq;
using Common.Enum;
using Common.Model;

namespace Common.Helper
{
    /// <summary>
    /// The item file for a device, fields separated by ';': Csv has a header and every item;
    /// Scale only the items with a PLU; Terminal only the items with a barcode (the first one).
    /// </summary>
    public static class DeviceHelper
    {
        public static string GetHeaderExport(DeviceImportType type) => type == DeviceImportType.Csv ? "Codice;Descrizione;Barcode;Prezzo" : null;

        public static string GetExportRow(DeviceImportType type, ItemModel item)
        {
            var barcode = item.Barcodes?.FirstOrDefault();
            var price = item.Price.ToString("0.00", CultureInfo.InvariantCulture);
            switch (type)
            {
                case DeviceImportType.Csv:
                    return string.Join(";", item.ItemCode, item.Description, barcode, price);
                case DeviceImportType.Scale:
                    return item.Plu > 0 ? string.Join(";", item.Plu, item.Description, price) : null;
                case DeviceImportType.Terminal:
                    return barcode != null ? string.Join(";", barcode, item.ItemCode, item.Description) : null;
                default:
                    return null;
            }
        }
    }
}
