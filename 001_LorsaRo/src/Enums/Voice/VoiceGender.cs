/*
 * Voice gender: NotSet 0, Male 1, then Female and Neutral as 2 and 3.
 */
namespace LorsaRo.Enums.Voice
{
    public enum VoiceGender
    {
        NotSet = 0,
        Male = 1,
        Female,
        Neutral
    }
}
