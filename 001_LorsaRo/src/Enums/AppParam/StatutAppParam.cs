/*
 * Parameter status: default value only, or cloned to the local account.
 */
namespace LorsaRo.Enums.AppParam
{
    public enum StatutAppParam
    {
        DefaultOnly = 0,
        LocalAccountCloned = 1
    }
}
