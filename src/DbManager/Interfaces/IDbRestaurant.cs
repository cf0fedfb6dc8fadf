using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public partial interface IDbRestaurant
    {
        RestaurantHallModel[] GetRestaurantHalls(RestaurantHallsFilter filter);
        RestaurantTableModel[] GetRestaurantTables(RestaurantTablesFilter filter);
        RestaurantFormatModel[] GetRestaurantFormats(RestaurantFormatsFilter filter);
    }
}
