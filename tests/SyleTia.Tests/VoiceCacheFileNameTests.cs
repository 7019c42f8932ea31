using LorsaRo.Voice;

namespace SyleTia.Tests;

public class VoiceCacheFileNameTests
{
    [Fact]
    public void Build_JoinsTextVoiceAndTrim_AndReplacesInvalidCharacters()
    {
        string name = VoiceCacheFileName.Build("Ticket A/12: guichet 3", 0, 100, "fr-FR", 250, "wav");

        // "/" and ":" each become "_" while spaces stay; a trim of 250 adds "_T250" before the
        // extension.
        Assert.Equal("Ticket A_12_ guichet 3_0_100.fr-FR_T250.wav", name);
    }

    [Fact]
    public void Build_WithoutTrim_AddsNoMarker()
    {
        // A trim of 0 leaves the trim marker out.
        Assert.Equal("Bonjour_1_80.v.mp3", VoiceCacheFileName.Build("Bonjour", 1, 80, "v", 0, "mp3"));
    }

    [Fact]
    public void LegacyCandidates_GiveTheTruncatedSuffixNames()
    {
        string idVoice = "Loc-fr-FR_HortenseNeuralLong";

        var candidates = VoiceCacheFileName.LegacyCandidates("Bonjour", 0, 100, idVoice, 120, "wav");

        // "_0_100." + idVoice is 35 characters: older builds kept its first 25.
        string truncated = ("_0_100." + idVoice).Substring(0, 25);
        // The untrimmed candidate comes first, then the trimmed one.
        Assert.Equal(new[] { "Bonjour" + truncated + ".wav", "Bonjour" + truncated + "_T120.wav" }, candidates);
    }
}
