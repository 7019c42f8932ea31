// Stand-in for the card types of the Egelke.Eid.Client package (Belgian eID cards read through
// PC/SC readers), which is not served here: only the members SyleTia calls (BelvarioRegistration:
// the type test `card is EidCard`, Open, Identity, Address, Picture, Dispose), written from those
// calls. The card is the one described by the file that EID_STANDIN_CARD names (see Readers.cs).
using Egelke.Eid.Client.Model;

namespace Egelke.Eid.Client
{
    /// <summary>A card found in a reader; cards that are not eID cards are of this type only.</summary>
    public class Card : IDisposable
    {
        internal Card(string readerName)
        {
            ReaderName = readerName;
        }

        internal string ReaderName { get; }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>A Belgian eID card. Its data are read by Open and are there until Dispose.</summary>
    public sealed class EidCard : Card
    {
        private readonly string _descriptionPath;

        internal EidCard(string readerName, string descriptionPath) : base(readerName)
        {
            _descriptionPath = descriptionPath;
        }

        public Identity Identity { get; private set; }

        public Address Address { get; private set; }

        /// <summary>The holder's photo as stored on the card (the bytes of the described picture
        /// file), or null when the description names none.</summary>
        public byte[] Picture { get; private set; }

        /// <summary>Reads the card's identity, address and photo. A card taken out since it was
        /// listed (its description file gone) fails to open. The flag changes nothing for the
        /// stand-in, whose card needs no exclusive access.</summary>
        public void Open(bool exclusive)
        {
            CardDescription description = CardDescription.Read(_descriptionPath);
            Identity = description.Identity;
            Address = description.Address;
            Picture = description.ReadPicture(_descriptionPath);
        }

        public override void Dispose()
        {
            Identity = null;
            Address = null;
            Picture = null;
        }
    }
}
