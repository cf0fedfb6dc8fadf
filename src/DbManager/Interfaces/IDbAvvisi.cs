/*
 * Declares the contract behind AvvisoModel entries: reading and saving their settings, per-user
 * state keyed by string, and user actions that mark cases read, postpone one type or mark types
 * shown. Each action is stamped with a time the caller passes. CalcolaAvvisi also takes its
 * settings and the current time as arguments.
 */
using System;
using System.Collections.Generic;
using Common.Service.ServiceModel.Avvisi;

namespace DbManager.Interfaces
{
    public interface IDbAvvisi
    {
        ImpostazioniAvvisiModel GetImpostazioniAvvisi();
        bool SalvaImpostazioniAvvisi(ImpostazioniAvvisiModel model);
        Dictionary<string, StatoAvvisoUtente> GetStatoAvvisi(long userId);
        bool AvvisiLetti(long userId, Dictionary<TipoAvviso, long[]> casi, DateTime adesso);
        bool RimandaAvviso(long userId, TipoAvviso tipo, DateTime fino);
        bool AvvisiMostrati(long userId, TipoAvviso[] tipi, DateTime adesso);
        AvvisoModel[] CalcolaAvvisi(ImpostazioniAvvisiModel soglie, DateTime adesso);
    }
}
