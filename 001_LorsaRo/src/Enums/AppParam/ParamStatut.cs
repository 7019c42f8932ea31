/*
 * Whether a parameter stays on account 0 or is cloned locally.
 */
namespace LorsaRo.Enums.AppParam
{
    public enum ParamStatut
    {
        OnlyOnAccount0 = 0,
        CloneToLocalAccount = 1,
    }
}
