using LorveRia.Controller;
using SyleTia.Classes;

namespace SyleTia.Tests;

public class ConfirmRdvTests
{
    /// <summary>
    /// The message the confirmation widget shows for the server's return code, with the site's window
    /// (MinConfirmRDV -2, MaxConfirmRDV 0.5: from 2 h before to 30 min after the appointment).
    /// </summary>
    private static (string Message, int Delay) MessageFor(string code, int codeRetour)
    {
        TestSetup.UseSettings("http://127.0.0.1:1/");
        string message = SharedInscriptionController.GetMessageConfirmationRendezVous("-2", "0.5", code, codeRetour, AppContextParams.Ci, out int delay);
        return (message, delay);
    }

    [Fact]
    public void KnownCode_IsConfirmed()
    {
        var (message, delay) = MessageFor("4821", 1);

        Assert.Equal("Confirmation du code 4821 : le rendez-vous est confirmé", message);
        Assert.Equal(5000, delay);
    }

    [Fact]
    public void UnknownCode_IsRefused_WithTheConfirmationWindow()
    {
        var (message, delay) = MessageFor("9999", -1);

        Assert.Equal("Problème avec le code 9999 : la confirmation est possible de 2:00 à 0:30 après le rendez-vous", message);
        Assert.Equal(8000, delay);
    }
}
