/*
 * Suffix kinds for parameter keys: key, comments, choice or none.
 */
namespace LorsaRo.Enums.AppParam
{
    public enum ParameterKeySuffixe
    {
        Key = 0,
        Comments = 1,
        Choice = 2,
        None = 3,
    }
}
