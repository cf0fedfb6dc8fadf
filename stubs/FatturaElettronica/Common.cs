// Stands in for the FatturaElettronica library: only the members this project calls.
using System.Collections.Generic;

namespace FatturaElettronica.Common
{
    public class Soggetto
    {
        public string IdPaese { get; set; } = "IT";
        public string IdCodice { get; set; }
        public string CodiceFiscale { get; set; }
        public string Denominazione { get; set; }
        public string RegimeFiscale { get; set; }
        public string Indirizzo { get; set; }
        public string CAP { get; set; }
        public string Comune { get; set; }
        public string Provincia { get; set; }
        public string Nazione { get; set; } = "IT";
    }

    public class ValidationError
    {
        public string PropertyName { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class ValidationResult
    {
        public List<ValidationError> Errors { get; } = new List<ValidationError>();
        public bool IsValid => Errors.Count == 0;
    }
}
