/*
 * Voice gender with explicit values: Female 0, Male 1.
 */
namespace LorsaRo.Enums.AzureVoice
{
    public enum Gender
    {
        Female = 0,
        Male = 1
    }
}
