/*
 * Defines the alert types, the three alert levels and the model of one alert as carried in
 * GetAvvisiResponse.Avvisi.
 */
using System;

namespace Common.Service.ServiceModel.Avvisi
{
    /// <summary>
    /// The members have no explicit values, so they are numbered 0 to 11 in declared order;
    /// inserting one in the middle shifts the numbers of every later member wherever they are kept
    /// as integers.
    /// </summary>
    public enum TipoAvviso
    {
        CreditoFatture,
        FattureEmesse,
        StatisticheDaCalcolare,
        BackupDatabase,
        Aggiornamenti,
        FrasiRigatexti,
        SaldoIaBasso,
        LottiScaduti,
        LottiCritici,
        LottiImportanti,
        PagamentiInScadenza,
        PromoInScadenza
    }

    /// <summary>
    /// Explicit values keep each level's number fixed if members are reordered and let levels be
    /// compared, e.g. Critico (2) &gt; Importante (1).
    /// </summary>
    public enum LivelloAvviso
    {
        Informativo = 0,
        Importante = 1,
        Critico = 2
    }

    public class AvvisoModel
    {
        public TipoAvviso Tipo { get; set; }
        public LivelloAvviso Livello { get; set; }
        public int Numero { get; set; }
        public double? Importo { get; set; }
        public int? Giorni { get; set; }
        public DateTime? Data { get; set; }
        public string Esempio { get; set; }
        public DateTime? ElencoDal { get; set; }
        public DateTime? ElencoAl { get; set; }
        public string[] Promozioni { get; set; }
        public string[] Articoli { get; set; }
        /// <summary>
        /// The ids of the cases behind the alert: read means every case was read.
        /// </summary>
        public long[] Casi { get; set; }
        public DateTime? RimandatoFino { get; set; }
        public bool Letto { get; set; }
        public bool DaMostrare { get; set; }
    }
}
