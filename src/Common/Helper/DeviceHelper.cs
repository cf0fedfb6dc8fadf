using System.Globalization;
using System.Linq;
using Common.Enum;
using Common.Model;

namespace Common.Helper
{
    // The item file for a device, fields separated by ';': Csv has a header and every item, Scale only the items with a PLU.
    public static class DeviceHelper
    {
        public static string GetHeaderExport(DeviceImportType type) => type == DeviceImportType.Csv ? "Codice;Descrizione;Barcode;Prezzo" : null;

        public static string GetExportRow(DeviceImportType type, ItemModel item)
        {
            var price = item.Price.ToString("0.00", CultureInfo.InvariantCulture);
            if (type == DeviceImportType.Scale)
                return item.Plu > 0 ? string.Join(";", item.Plu, item.Description, price) : null;
            return string.Join(";", item.ItemCode, item.Description, item.Barcodes?.FirstOrDefault(), price);
        }
    }
}
