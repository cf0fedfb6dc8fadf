/*
 * A generic, mutable pair of a name and a value, both set by the constructor.
 */
namespace Common.Helper
{
    public class Coppia<TNome, TValore>
    {
        public TNome Nome { get; set; }
        public TValore Valore { get; set; }

        public Coppia(TNome nome, TValore valore)
        {
            Nome = nome;
            Valore = valore;
        }
    }
}
