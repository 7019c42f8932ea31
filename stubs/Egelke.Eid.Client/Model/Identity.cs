// Stand-in for the data model of the Egelke.Eid.Client package (Belgian eID cards), which is not
// served here: Identity, Address, Gender and Spec with only the members SyleTia reads
// (EidCardData in BelvarioRegistration.PrintAndIdentity.cs), written from those uses. Their values come from the
// card description the stand-in reads (see CardDescription.cs).
namespace Egelke.Eid.Client.Model
{
    /// <summary>The holder's identity as the card gives it.</summary>
    public class Identity
    {
        public string Surname { get; init; }
        public string FirstNames { get; init; }
        public string NationalNr { get; init; }
    }

    /// <summary>The holder's address file of the card; SyleTia reads none of its fields, it only
    /// carries it along with the identity.</summary>
    public class Address
    {
    }

    /// <summary>The holder's gender; SyleTia only keeps a field of this type.</summary>
    public enum Gender
    {
    }

    /// <summary>The card's special status; SyleTia only keeps a field of this type.</summary>
    public class Spec
    {
    }
}
