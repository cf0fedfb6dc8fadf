/*
 * Holds the restaurant service's user-facing texts as constants. Those with placeholders are meant
 * for string.Format: most need {0}, and three also need {1}. Being const, their values are
 * compiled into the calling code, so changing a text means rebuilding its callers.
 */
namespace StandardHelper.MessageDictionary._LR_Message
{
    /// <summary>
    /// The messages of the restaurant service shown to its users.
    /// </summary>
    public static class LR_Message
    {
        public const string RestaurantOrderAlreadyClosed = "La comanda è già chiusa.";
        /// <summary>
        /// The escaped quotes put the {0} value inside literal double quotes in the shown text.
        /// </summary>
        public const string RestaurantLineInPreparation = "La riga \"{0}\" è già in preparazione: non è stata modificata.";
        public const string RestaurantLineRemovedElsewhere = "La riga \"{0}\" è stata eliminata da un altro dispositivo.";
        public const string RestaurantSoldOutOrdered = "Articolo esaurito ordinato: {0}.";
        public const string TableNameRequired = "Indicare il nome del tavolo.";
        public const string DefaultHallName = "Sala";
        public const string TableCreationFailed = "Impossibile creare il tavolo.";
        /// <summary>
        /// Needs two arguments, {0} and then {1}; string.Format throws a FormatException if only
        /// one is passed.
        /// </summary>
        public const string TableAlreadyExists = "Il tavolo \"{0}\" esiste già nella sala \"{1}\".";
        public const string OrderNotFound = "Comanda non trovata.";
        public const string RestaurantCashBarrierNotConfigured = "Nessuna cassa configurata per chiudere la comanda.";
        /// <summary>
        /// Both course messages take two arguments in the same order, {0} and then {1}.
        /// </summary>
        public const string KitchenCourseBlocked = "La portata {0} attende che la portata {1} sia servita.";
        public const string KitchenCourseNotReady = "La portata {0} attende che la portata {1} sia pronta.";
        public const string KitchenPrinterNotConfigured = "Nessuna stampante configurata per \"{0}\".";
        public const string KitchenNothingToReprint = "Nessuna riga da ristampare.";
        /// <summary>
        /// This and DefaultHallName have no placeholder and can be shown as they are.
        /// </summary>
        public const string KitchenReprintNotice = "RISTAMPA";
    }
}
