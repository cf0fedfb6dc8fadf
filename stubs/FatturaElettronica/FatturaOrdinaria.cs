// Stands in for the FatturaElettronica library: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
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
        /// Checks only the two parties, the seller's tax regime, the recipient code, the number,
        /// the date and the lines. The library's validator applies the full FatturaPA rule set, so
        /// a document that passes here can still fail there.
        /// </summary>
        public ValidationResult Validate()
        {
            var result = new ValidationResult();
            void check(bool wrong, string name, string message = "Campo obbligatorio.")
            {
                if (wrong)
                    result.Errors.Add(new ValidationError { PropertyName = name, ErrorMessage = message });
            }
            foreach (var (s, name) in new[] { (CedentePrestatore, "CedentePrestatore"), (CessionarioCommittente, "CessionarioCommittente") })
            {
                check(string.IsNullOrWhiteSpace(s.IdCodice) && string.IsNullOrWhiteSpace(s.CodiceFiscale), name + ".IdFiscaleIVA", "Partita IVA o codice fiscale obbligatori.");
                check(string.IsNullOrWhiteSpace(s.Denominazione), name + ".Denominazione");
                check(string.IsNullOrWhiteSpace(s.Indirizzo), name + ".Sede.Indirizzo");
                check(s.CAP?.Length != 5 || !s.CAP.All(char.IsDigit), name + ".Sede.CAP", "Il CAP deve avere 5 cifre.");
                check(string.IsNullOrWhiteSpace(s.Comune), name + ".Sede.Comune");
            }
            check(string.IsNullOrWhiteSpace(CedentePrestatore.RegimeFiscale), "CedentePrestatore.RegimeFiscale");
            // Accepts 6 characters even though versione is always FPR12, whereas the library's
            // rules allow 6 only for FPA12 and require 7 for a private invoice.
            check(CodiceDestinatario?.Length is not (6 or 7), "CodiceDestinatario", "Il codice destinatario deve avere 6 o 7 caratteri.");
            check(string.IsNullOrWhiteSpace(Numero), "DatiGeneraliDocumento.Numero");
            check(Data == default, "DatiGeneraliDocumento.Data");
            check(DettaglioLinee.Count == 0, "DettaglioLinee", "Almeno una riga obbligatoria.");
            check(DettaglioLinee.Any(l => string.IsNullOrWhiteSpace(l.Descrizione)), "DettaglioLinee.Descrizione");
            return result;
        }

        public void WriteXml(XmlWriter w)
        {
            XNamespace p = Namespace;
            string n(decimal d, string format = "0.00") => d.ToString(format, CultureInfo.InvariantCulture);
            XElement v(string name, string value) => string.IsNullOrEmpty(value) ? null : new XElement(name, value);
            XElement party(string name, Soggetto s) => new XElement(name,
                new XElement("DatiAnagrafici",
                    string.IsNullOrEmpty(s.IdCodice) ? null : new XElement("IdFiscaleIVA", v("IdPaese", s.IdPaese), v("IdCodice", s.IdCodice)),
                    v("CodiceFiscale", s.CodiceFiscale),
                    new XElement("Anagrafica", v("Denominazione", s.Denominazione)),
                    v("RegimeFiscale", s.RegimeFiscale)),
                new XElement("Sede", v("Indirizzo", s.Indirizzo), v("CAP", s.CAP), v("Comune", s.Comune), v("Provincia", s.Provincia), v("Nazione", s.Nazione)));
            new XDocument(new XElement(p + "FatturaElettronica",
                new XAttribute(XNamespace.Xmlns + "p", p),
                new XAttribute("versione", "FPR12"),
                string.IsNullOrEmpty(SistemaEmittente) ? null : new XAttribute("SistemaEmittente", SistemaEmittente),
                new XElement("FatturaElettronicaHeader",
                    new XElement("DatiTrasmissione",
                        new XElement("IdTrasmittente", v("IdPaese", CedentePrestatore.IdPaese), v("IdCodice", CedentePrestatore.IdCodice ?? CedentePrestatore.CodiceFiscale)),
                        v("ProgressivoInvio", ProgressivoInvio),
                        v("FormatoTrasmissione", "FPR12"),
                        v("CodiceDestinatario", CodiceDestinatario)),
                    party("CedentePrestatore", CedentePrestatore),
                    party("CessionarioCommittente", CessionarioCommittente)),
                new XElement("FatturaElettronicaBody",
                    new XElement("DatiGenerali", new XElement("DatiGeneraliDocumento",
                        v("TipoDocumento", TipoDocumento), v("Divisa", Divisa), v("Data", Data.ToString("yyyy-MM-dd")), v("Numero", Numero),
                        v("ImportoTotaleDocumento", n(ImportoTotaleDocumento)))),
                    new XElement("DatiBeniServizi",
                        DettaglioLinee.Select(l => new XElement("DettaglioLinee",
                            v("NumeroLinea", l.NumeroLinea.ToString()), v("Descrizione", l.Descrizione), v("Quantita", n(l.Quantita, "0.00######")),
                            v("PrezzoUnitario", n(l.PrezzoUnitario, "0.00######")), v("PrezzoTotale", n(l.PrezzoTotale)), v("AliquotaIVA", n(l.AliquotaIVA)))),
                        DatiRiepilogo.Select(r => new XElement("DatiRiepilogo",
                            v("AliquotaIVA", n(r.AliquotaIVA)), v("ImponibileImporto", n(r.ImponibileImporto)), v("Imposta", n(r.Imposta)))))))).WriteTo(w);
        }

        public string SerializeToString()
        {
            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb))
                WriteXml(writer);
            return sb.ToString();
        }
    }
}
