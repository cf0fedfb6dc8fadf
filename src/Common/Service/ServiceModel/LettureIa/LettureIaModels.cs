using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Common.Service.ServiceModel.LettureIa
{
    public class PaginaIa
    {
        public string NomeFile { get; set; }
        public string MediaType { get; set; }
        public byte[] Immagine { get; set; }
    }

    public class DocumentoLettoIa
    {
        public string TipoDocumento { get; set; }
        public FornitoreLettoIa Fornitore { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime? DataDocumento { get; set; }
        public List<RigaLettaIa> Righe { get; set; }
    }

    public class FornitoreLettoIa
    {
        public string RagioneSociale { get; set; }
        public string PartitaIva { get; set; }
    }

    public class RigaLettaIa
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public double Quantita { get; set; }
        public double Prezzo { get; set; }
    }

    /// <summary>
    /// What every call to the AI service records: who asked, how it ended, its model, time and cost.
    /// </summary>
    public abstract class AttivitaIaModel
    {
        public long ID { get; set; }
        public string UserName { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
        public string Model { get; set; }
        public decimal? ServiceSeconds { get; set; }
        public decimal TotalSeconds { get; set; }
        public decimal CostEur { get; set; }
        public decimal? BalanceAfter { get; set; }
        public Guid OperationId { get; set; }
    }

    public class LetturaIaModel : AttivitaIaModel
    {
        public DateTime ReadingDate { get; set; }
        public string Context { get; set; }
        public string Files { get; set; }
        public int Pages { get; set; }
        public string DocumentType { get; set; }
        public string SupplierName { get; set; }
        public string SupplierVat { get; set; }
        public string DocumentNumber { get; set; }
        public DateTime? DocumentDate { get; set; }
        public int Lines { get; set; }
    }

    public class DomandaAssistenteIaModel : AttivitaIaModel
    {
        public DateTime QuestionDate { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
        public string Sources { get; set; }
    }

    public class TurnoAssistenteIa
    {
        public string Domanda { get; set; }
        public string Risposta { get; set; }
    }

    /// <summary>
    /// An analysis made while answering: the tool, its parameters (JSON text) and the title of its table.
    /// </summary>
    public class AnalisiIaModel
    {
        public int Numero { get; set; }
        public string Strumento { get; set; }
        public string Parametri { get; set; }
        public string Titolo { get; set; }
    }

    public class GraficoIa
    {
        public string Titolo { get; set; }
        public string Tipo { get; set; }
        public string[] Etichette { get; set; }
        public SerieGraficoIa[] Serie { get; set; }
    }

    public class SerieGraficoIa
    {
        public string Nome { get; set; }
        public double[] Valori { get; set; }
    }

    public class FileIa
    {
        public string Nome { get; set; }
        public string Formato { get; set; }
        public string Testo { get; set; }
        public AnalisiIaModel[] Analisi { get; set; }
        public string[] Colonne { get; set; }
    }

    public class DettaglioDomandaAssistenteIa
    {
        public Guid OperationId { get; set; }
        public AnalisiIaModel[] AnalisiFatte { get; set; }
        public GraficoIa[] Grafici { get; set; }
        public FileIa[] File { get; set; }
    }

    /// <summary>
    /// The parameters of a data tool as the assistant writes them.
    /// </summary>
    [DataContract]
    public class ParametriAnalisiIa
    {
        [DataMember(Name = "sezioni")]
        public string[] Sezioni { get; set; }
        // Dates as "AAAA-MM-GG" text, both days included.
        [DataMember(Name = "dal")]
        public string Dal { get; set; }
        [DataMember(Name = "al")]
        public string Al { get; set; }
        // The customer, item, order or supplier the tool is about.
        [DataMember(Name = "id")]
        public long? Id { get; set; }
        [DataMember(Name = "testo")]
        public string Testo { get; set; }
        [DataMember(Name = "limite")]
        public int? Limite { get; set; }
        [DataMember(Name = "fornitore")]
        public long? Fornitore { get; set; }
        [DataMember(Name = "articoli")]
        public long[] Articoli { get; set; }
        [DataMember(Name = "magazzino")]
        public long? Magazzino { get; set; }
        [DataMember(Name = "sconto")]
        public double? Sconto { get; set; }
        /// <summary>
        /// Set by the server, never by the assistant: the table keeps all its rows.
        /// </summary>
        public bool Esportazione { get; set; }
    }

    [DataContract]
    public class ParametriGraficoIa
    {
        [DataMember(Name = "analisi")]
        public int? Analisi { get; set; }
        [DataMember(Name = "tipo")]
        public string Tipo { get; set; }
        [DataMember(Name = "etichette")]
        public string Etichette { get; set; }
        [DataMember(Name = "valori")]
        public string[] Valori { get; set; }
        [DataMember(Name = "massimo_punti")]
        public int? MassimoPunti { get; set; }
        [DataMember(Name = "titolo")]
        public string Titolo { get; set; }
    }

    [DataContract]
    public class ParametriFileIa
    {
        [DataMember(Name = "nome")]
        public string Nome { get; set; }
        [DataMember(Name = "formato")]
        public string Formato { get; set; }
        [DataMember(Name = "testo")]
        public string Testo { get; set; }
        [DataMember(Name = "analisi")]
        public int[] Analisi { get; set; }
        [DataMember(Name = "colonne")]
        public string[] Colonne { get; set; }
    }

    /// <summary>
    /// A table of data computed for the assistant, or the reason why it could not be.
    /// </summary>
    public class TabellaIa
    {
        public string Titolo { get; set; }
        public string[] Colonne { get; set; }
        public List<string[]> Righe { get; set; } = new List<string[]>();
        public string Errore { get; set; }

        /// <summary>
        /// The table as text for the model: the title, then one line per row with the cells
        /// separated by " | "; the error alone when there is one.
        /// </summary>
        public string Testo()
        {
            if (Errore != null)
                return Errore;
            var righe = new[] { Titolo, string.Join(" | ", Colonne ?? new string[0]) }
                .Concat(Righe.Select(r => string.Join(" | ", r)));
            return string.Join("\n", righe);
        }
    }

    public static class FileAssistenteIa
    {
        /// <summary>
        /// The file name for a file made by the assistant: its name without characters that
        /// files cannot hold ("analisi" when none is left) and the format as extension.
        /// </summary>
        public static string NomeFile(string nome, string formato)
        {
            var pulito = new string((nome ?? "").Where(c => !Path.GetInvalidFileNameChars().Contains(c) && c != '\\').ToArray()).Trim();
            if (pulito.EndsWith("." + formato, StringComparison.OrdinalIgnoreCase))
                pulito = pulito.Substring(0, pulito.Length - formato.Length - 1);
            return (pulito.Length == 0 ? "analisi" : pulito) + "." + formato;
        }
    }
}
