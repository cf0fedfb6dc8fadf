// Stands in for the FatturaElettronica library: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using FatturaElettronica.Common;

namespace FatturaElettronica.Ordinaria
{
    public class DettaglioLinee
    {
        public int NumeroLinea { get; set; }
        public string Descrizione { get; set; }
        public decimal Quantita { get; set; }
        public decimal PrezzoUnitario { get; set; }
        public decimal PrezzoTotale { get; set; }
        public decimal AliquotaIVA { get; set; }
    }

    public class DatiRiepilogo
    {
        public decimal AliquotaIVA { get; set; }
        public decimal ImponibileImporto { get; set; }
        public decimal Imposta { get; set; }
    }

    /// <summary>
    /// An ordinary electronic invoice (FatturaPA 1.2, FPR12) with one body.
    /// </summary>
    public class FatturaOrdinaria
    {
        public const string Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2";

        public string SistemaEmittente { get; set; }
        public string ProgressivoInvio { get; set; }
        public string CodiceDestinatario { get; set; } = "0000000";
        public Soggetto CedentePrestatore { get; } = new Soggetto();
        public Soggetto CessionarioCommittente { get; } = new Soggetto();
        public string TipoDocumento { get; set; } = "TD01";
        public string Divisa { get; set; } = "EUR";
        public DateTime Data { get; set; }
        public string Numero { get; set; }
        public decimal ImportoTotaleDocumento { get; set; }
        public List<DettaglioLinee> DettaglioLinee { get; } = new List<DettaglioLinee>();
        public List<DatiRiepilogo> DatiRiepilogo { get; } = new List<DatiRiepilogo>();

        /// <summary>
        /// Checks the fields that the XML needs.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            void need(string value, string name)
            {
                if (string.IsNullOrWhiteSpace(value))
                    result.Add(name, "Campo obbligatorio.");
            }
            void party(Soggetto s, string name)
            {
                if (string.IsNullOrWhiteSpace(s.IdCodice) && string.IsNullOrWhiteSpace(s.CodiceFiscale))
                    result.Add(name + ".IdFiscaleIVA", "Partita IVA o codice fiscale obbligatori.");
                need(s.Denominazione, name + ".Denominazione");
                need(s.Indirizzo, name + ".Sede.Indirizzo");
                if (s.CAP == null || s.CAP.Length != 5 || !s.CAP.All(char.IsDigit))
                    result.Add(name + ".Sede.CAP", "Il CAP deve avere 5 cifre.");
                need(s.Comune, name + ".Sede.Comune");
            }
            party(CedentePrestatore, "CedentePrestatore");
            need(CedentePrestatore.IdCodice, "CedentePrestatore.IdFiscaleIVA.IdCodice");
            need(CedentePrestatore.RegimeFiscale, "CedentePrestatore.RegimeFiscale");
            party(CessionarioCommittente, "CessionarioCommittente");
            if (CodiceDestinatario == null || CodiceDestinatario.Length < 6 || CodiceDestinatario.Length > 7)
                result.Add("CodiceDestinatario", "Il codice destinatario deve avere 6 o 7 caratteri.");
            need(Numero, "DatiGeneraliDocumento.Numero");
            if (Data == default)
                result.Add("DatiGeneraliDocumento.Data", "Campo obbligatorio.");
            if (DettaglioLinee.Count == 0)
                result.Add("DettaglioLinee", "Almeno una riga obbligatoria.");
            foreach (var line in DettaglioLinee)
                need(line.Descrizione, "DettaglioLinee[" + line.NumeroLinea + "].Descrizione");
            if (DatiRiepilogo.Count == 0)
                result.Add("DatiRiepilogo", "Almeno un riepilogo obbligatorio.");
            return result;
        }

        public void WriteXml(XmlWriter w)
        {
            void el(string name, string value)
            {
                if (!string.IsNullOrEmpty(value))
                    w.WriteElementString(name, value);
            }
            string amount(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);
            void party(string name, Soggetto s)
            {
                w.WriteStartElement(name);
                w.WriteStartElement("DatiAnagrafici");
                if (!string.IsNullOrEmpty(s.IdCodice))
                {
                    w.WriteStartElement("IdFiscaleIVA");
                    el("IdPaese", s.IdPaese);
                    el("IdCodice", s.IdCodice);
                    w.WriteEndElement();
                }
                el("CodiceFiscale", s.CodiceFiscale);
                w.WriteStartElement("Anagrafica");
                el("Denominazione", s.Denominazione);
                w.WriteEndElement();
                el("RegimeFiscale", s.RegimeFiscale);
                w.WriteEndElement();
                w.WriteStartElement("Sede");
                el("Indirizzo", s.Indirizzo);
                el("CAP", s.CAP);
                el("Comune", s.Comune);
                el("Provincia", s.Provincia);
                el("Nazione", s.Nazione);
                w.WriteEndElement();
                w.WriteEndElement();
            }

            w.WriteStartDocument();
            w.WriteStartElement("p", "FatturaElettronica", Namespace);
            w.WriteAttributeString("versione", "FPR12");
            if (!string.IsNullOrEmpty(SistemaEmittente))
                w.WriteAttributeString("SistemaEmittente", SistemaEmittente);
            w.WriteStartElement("FatturaElettronicaHeader");
            w.WriteStartElement("DatiTrasmissione");
            w.WriteStartElement("IdTrasmittente");
            el("IdPaese", CedentePrestatore.IdPaese);
            el("IdCodice", CedentePrestatore.IdCodice ?? CedentePrestatore.CodiceFiscale);
            w.WriteEndElement();
            el("ProgressivoInvio", ProgressivoInvio);
            el("FormatoTrasmissione", "FPR12");
            el("CodiceDestinatario", CodiceDestinatario);
            w.WriteEndElement();
            party("CedentePrestatore", CedentePrestatore);
            party("CessionarioCommittente", CessionarioCommittente);
            w.WriteEndElement();
            w.WriteStartElement("FatturaElettronicaBody");
            w.WriteStartElement("DatiGenerali");
            w.WriteStartElement("DatiGeneraliDocumento");
            el("TipoDocumento", TipoDocumento);
            el("Divisa", Divisa);
            el("Data", Data.ToString("yyyy-MM-dd"));
            el("Numero", Numero);
            el("ImportoTotaleDocumento", amount(ImportoTotaleDocumento));
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteStartElement("DatiBeniServizi");
            foreach (var line in DettaglioLinee)
            {
                w.WriteStartElement("DettaglioLinee");
                el("NumeroLinea", line.NumeroLinea.ToString());
                el("Descrizione", line.Descrizione);
                el("Quantita", line.Quantita.ToString("0.00######", CultureInfo.InvariantCulture));
                el("PrezzoUnitario", line.PrezzoUnitario.ToString("0.00######", CultureInfo.InvariantCulture));
                el("PrezzoTotale", amount(line.PrezzoTotale));
                el("AliquotaIVA", amount(line.AliquotaIVA));
                w.WriteEndElement();
            }
            foreach (var vat in DatiRiepilogo)
            {
                w.WriteStartElement("DatiRiepilogo");
                el("AliquotaIVA", amount(vat.AliquotaIVA));
                el("ImponibileImporto", amount(vat.ImponibileImporto));
                el("Imposta", amount(vat.Imposta));
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndDocument();
        }

        /// <summary>
        /// The invoice as XML text, whatever its validity (for the log).
        /// </summary>
        public string SerializeToString()
        {
            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb))
                WriteXml(writer);
            return sb.ToString();
        }
    }
}
