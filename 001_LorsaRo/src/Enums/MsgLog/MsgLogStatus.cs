/*
 * Message log status: Inactif 0, Actif 1, declared on one line.
 */
namespace LorsaRo.Enums.MsgLog
{
    public enum MsgLogStatus
    {
        Inactif = 0, Actif = 1 
    }
}
