/*
 * Serializable visitor record: email identifier, optional password and session id; the two
 * non-nullable strings start null until set.
 */
namespace LorsaRo.BO.Com
{
    [Serializable]
    public class Visitor
    {
        public Visitor() { }

        public string EmailIdentifier { get; set; } = null!;
        public string? Password { get; set; }

        public string SessionID { get; set; } = null!;
    }
}
