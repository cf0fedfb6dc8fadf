/*
 * Declares storage and analysis for AI readings and assistant questions: adding one returns a long
 * ID, reads take an optional date range, and the analysis, order and promotion calls share one
 * parameter type.
 */
using System;
using Common.Model;
using Common.Service.ServiceModel.LettureIa;

namespace DbManager.Interfaces
{
    public interface IDbLettureIa
    {
        long AddLetturaIa(LetturaIaModel model);
        LetturaIaModel[] GetLettureIa(DateTime? dal, DateTime? al, string contesto);
        long AddDomandaAssistenteIa(DomandaAssistenteIaModel model);
        DomandaAssistenteIaModel[] GetDomandeAssistenteIa(DateTime? dal, DateTime? al);
        TabellaIa AnalisiIa(string strumento, ParametriAnalisiIa parametri);
        /// <summary>
        /// OrdiniIa and PromozioneIa return a problem text through an out parameter beside their
        /// result.
        /// </summary>
        OrderModel[] OrdiniIa(ParametriAnalisiIa parametri, out string problema);
        SellPromoModel PromozioneIa(ParametriAnalisiIa parametri, out string problema);
    }
}
