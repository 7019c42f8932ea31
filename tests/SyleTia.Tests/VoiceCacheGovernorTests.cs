using LorveRia.Voice;

namespace SyleTia.Tests;

public class VoiceCacheGovernorTests
{
    /// <summary>
    /// Any two distinct values serve; the tests rely only on their being unequal.
    /// </summary>
    private const string SignatureA = "0123456789abcdef";
    private const string SignatureB = "fedcba9876543210";

    /// <summary>A voices folder holding one spoken word (in a voice subfolder) and one gong.</summary>
    private static (string Folder, string Word, string Gong) VoicesFolder()
    {
        // Each test gets its own temporary folder, so a state file written by one test never
        // reaches another.
        string folder = Directory.CreateTempSubdirectory("syletia-voices").FullName;
        Directory.CreateDirectory(Path.Combine(folder, "fr-FR"));
        string word = Path.Combine(folder, "fr-FR", "Bonjour_0_100.fr-FR.wav");
        string gong = Path.Combine(folder, "bell5.wav");
        File.WriteAllBytes(word, new byte[] { 1, 2, 3 });
        File.WriteAllBytes(gong, new byte[] { 4, 5, 6 });
        return (folder, word, gong);
    }

    [Fact]
    public async Task ChangedSignature_PurgesTheCachedWords_AndKeepsTheGongs()
    {
        var (folder, word, gong) = VoicesFolder();
        // Stored signature A is the baseline, so fetching B counts as a change.
        VoiceCacheGovernor.WriteState(folder, SignatureA);
        var governor = new VoiceCacheGovernor(folder, _ => Task.FromResult(SignatureB), minInterval: TimeSpan.Zero);

        var outcome = await governor.CheckAsync();

        Assert.Equal(VoiceCacheOutcome.Purged, outcome);
        Assert.False(File.Exists(word));
        // Only spoken words are purged; the gong in the folder root survives.
        Assert.True(File.Exists(gong));
        Assert.Equal(SignatureB, governor.CurrentState);
    }

    [Fact]
    public async Task UnchangedSignature_KeepsTheCachedWords()
    {
        var (folder, word, _) = VoicesFolder();
        VoiceCacheGovernor.WriteState(folder, SignatureA);
        var governor = new VoiceCacheGovernor(folder, _ => Task.FromResult(SignatureA), minInterval: TimeSpan.Zero);

        var outcome = await governor.CheckAsync();

        Assert.Equal(VoiceCacheOutcome.Unchanged, outcome);
        Assert.True(File.Exists(word));
    }

    [Fact]
    public async Task UnreachableSignature_KeepsTheCachedWords()
    {
        var (folder, word, _) = VoicesFolder();
        VoiceCacheGovernor.WriteState(folder, SignatureA);
        // A failing fetch must neither purge the words nor overwrite the stored signature A.
        var governor = new VoiceCacheGovernor(folder, _ => throw new HttpRequestException("refused"), minInterval: TimeSpan.Zero);

        var outcome = await governor.CheckAsync();

        Assert.Equal(VoiceCacheOutcome.Unknown, outcome);
        Assert.True(File.Exists(word));
        Assert.Equal(SignatureA, governor.CurrentState);
    }
}
