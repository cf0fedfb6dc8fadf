/*
 * Numbering sequence of a given type whose code joins Prefix, Value and Suffix. For example, "F",
 * 42 and "/A" give "F42/A", and a null prefix or suffix adds nothing.
 */
using Common.Enum;

namespace Common.Model
{
    public class NumerationsModel
    {
        public long ID { get; set; }
        public NumerationType NumerationType { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public long Value { get; set; }
        public bool Default { get; set; }

        /// <summary>
        /// The number with its prefix and suffix.
        /// </summary>
        public string GetNumerationCode() => Prefix + Value + Suffix;
    }
}
