// Stand-in for Readers and ReaderScope of the Egelke.Eid.Client package (Belgian eID cards read
// through PC/SC smart-card readers), which is not served here. Only the members SyleTia calls
// (Api_lec, BelvarioRegistration) are written, from those calls. A card reader is a device: this
// stand-in lets the code run with none. It finds no reader and no card unless a card is described
// to it: when the environment variable EID_STANDIN_CARD names a JSON file that exists, one reader
// holding that card is found (file format: see CardDescription.cs).
namespace Egelke.Eid.Client
{
    /// <summary>Context a reader list is made in (the stand-in finds the same described card in either).</summary>
    public enum ReaderScope
    {
        Local,
        Terminal
    }

    /// <summary>The smart-card readers of the machine and the cards in them.</summary>
    public sealed class Readers : IDisposable
    {
        private readonly List<Card> _listed = new List<Card>();

        public Readers(ReaderScope scope)
        {
        }

        /// <summary>Names of the readers found now: the described card's reader, or none.</summary>
        public List<string> List
        {
            get
            {
                List<string> names = new List<string>();
                CardDescription description = CardDescription.Find(out _);
                if (description != null)
                {
                    names.Add(description.ReaderName);
                }
                return names;
            }
        }

        /// <summary>The cards in the readers now: the described card (an EidCard unless its
        /// description says it is another kind of card), or none. Each call gives new card objects;
        /// they are closed with the reader list.</summary>
        public List<Card> ListCards()
        {
            List<Card> cards = new List<Card>();
            CardDescription description = CardDescription.Find(out string path);
            if (description != null)
            {
                Card card = description.IsEid ? new EidCard(description.ReaderName, path) : new Card(description.ReaderName);
                cards.Add(card);
                _listed.Add(card);
            }
            return cards;
        }

        public void Dispose()
        {
            foreach (Card card in _listed)
            {
                card.Dispose();
            }
            _listed.Clear();
        }
    }
}
