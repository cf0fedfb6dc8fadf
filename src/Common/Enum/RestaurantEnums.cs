namespace Common.Enum
{
    public enum RestaurantDeviceType
    {
        WaiterTerminal = 1,
        KitchenMonitor = 2,
        TableTablet = 3,
        Totem = 4
    }

    public enum RestaurantTableStatus
    {
        Free = 0
    }

    public enum TableShape
    {
        Square = 0
    }

    public enum RestaurantOrderRowStatus
    {
        NonInviato = 0,
        Inviato = 1,
        InPreparation = 2,
        Ready = 3,
        Served = 4,
        Cancelled = 5
    }

    public enum RestaurantIngredientAction
    {
        Add = 0,
        Remove = 1
    }

    public enum SplitType
    {
        IMPORTO = 0,
        RIGHE = 1
    }

    public enum KitchenRectificationType
    {
        StornoRectification = 0,
        VariationRectification = 1
    }

    /// <summary>
    /// How the service runs: when the waiter confirms what is served, a Ready course still
    /// holds back the next one.
    /// </summary>
    public static class RestaurantServiceRules
    {
        public static bool WaiterConfirmsServed { get; set; }
    }
}
