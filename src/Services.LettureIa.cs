/*
 * Loads saved AI assistant answer details from one JSON file per operation, resolves the session
 * user's name only when that user is an administrator, and serves the history of AI document
 * readings from the database. Failures are logged and turned into messages for the caller.
 */
using Common.Helper;
using Common.Helper.Extention;
using Common.Service.ServiceModel.LettureIa;
using DbManager;
using DbManager.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// I dettagli salvati nella cartella, un file per identificativo: i file mancanti o non leggibili si saltano.
        /// </summary>
        private static DettaglioDomandaAssistenteIa[] dettagliRisposteIa(string cartella, IEnumerable<Guid> ids)
        {
            var risposte = new List<DettaglioDomandaAssistenteIa>();
            // Empty Guids and duplicates are skipped. Each id maps to a file named in the
            // hyphenated "D" format plus ".json".
            foreach (var id in ids.Where(w => w != Guid.Empty).Distinct())
            {
                var file = Path.Combine(cartella, id.ToString("D") + ".json");
                if (!File.Exists(file))
                    continue;
                try
                {
                    var dettaglio = JsonSerializer.Deserialize<DettaglioDomandaAssistenteIa>(File.ReadAllBytes(file), JsonArchivioIa.Opzioni);
                    if (dettaglio == null)
                        continue;
                    // OperationId is taken from the file name and overrides any value stored
                    // inside the file.
                    dettaglio.OperationId = id;
                    risposte.Add(dettaglio);
                }
                catch (Exception ex)
                {
                    // An unreadable or malformed file is logged and skipped, so one bad file does
                    // not lose the others.
                    Logger.Error(ex);
                }
            }
            return risposte.ToArray();
        }

        private string amministratoreIa(out string problema)
        {
            // The message is set first and cleared only on success, so every null return leaves
            // the caller an explanation.
            problema = "L'assistente e' riservato agli amministratori: rientrare nel programma con un utente amministratore.";
            try
            {
                var session = GetSession(false);
                if (session == null || !session.IsAuthenticated)
                    return null;
                var nome = session.UserName;
                if (string.IsNullOrWhiteSpace(nome) && !string.IsNullOrWhiteSpace(session.UserAuthName))
                {
                    try { nome = session.UserAuthName.Base64Decode(); }
                    catch { nome = session.UserAuthName; }
                }
                if (string.IsNullOrWhiteSpace(nome))
                    return null;
                DbManager.DbManager.Instance(out IDbLogin db);
                var utente = db.GetUser(nome.Trim());
                if (utente == null || utente.UserLevel < 100)
                    return null;
                problema = null;
                // The database username is preferred over the session name, so the casing returned
                // is the stored one.
                return utente.Username ?? nome.Trim();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Lo storico delle letture, filtrato per periodo e contesto.
        /// </summary>
        public GetLettureIaResponse Any(GetLettureIaRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbLettureIa db);
                return new GetLettureIaResponse
                {
                    Letture = db.GetLettureIa(request?.Dal, request?.Al, request?.Contesto)
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                var problema = ex.GetBaseException().Message ?? "";
                return new GetLettureIaResponse(ex)
                {
                    Problema = problema.Contains("AiDocumentReadings")
                        ? "nel database del gestionale manca la tabella dello storico (AiDocumentReadings): va eseguito l'aggiornamento del database."
                        : "storico non leggibile: " + problema,
                };
            }
        }
    }
}
