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

        Assert.Equal("Parfait le rendez vous est confirmé. Vous recevrez un email de confirmation. Veuillez patienter. Vous allez être redirigé dans 5 secondes", message);
        Assert.Equal(5000, delay);
    }

    [Fact]
    public void UnknownCode_IsRefused()
    {
        var (message, delay) = MessageFor("9999", -1);

        Assert.Equal("Votre opération a échoué. Merci de vous rapprocher de l'établissement signataire", message);
        Assert.Equal(8000, delay);
    }
}
