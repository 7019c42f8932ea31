/*
 * Holds one chat conversation: the first names taking part and the list of messages. Each list is
 * exposed through a property that reads or replaces it under a lock.
 */
namespace LorsaRo.BO.Com.Chat
{
    public class Conversation
    {
        #region Attributs
        /// <summary>
        /// Static, so one lock object is shared by every Conversation instance. It guards reading
        /// and replacing the two list references, but not later changes made through a returned
        /// list.
        /// </summary>
        private static object _sync = new();

        /// <summary>
        /// prenoms qui seront dans la conversation
        /// </summary>
        private List<String> _ConversationPeopleIn = new List<string>();

        /// <summary>
        /// messages de la conversation
        /// </summary>
        private List<Message> _ConversationMessagesList = new List<Message>();
        #endregion

        #region Propriétés
        public List<String> ConversationPeopleIn
        {
            get { lock (_sync) { return _ConversationPeopleIn; } }
            set { lock (_sync) { _ConversationPeopleIn = value; } }
        }

        public List<Message> ConversationMessagesList
        {
            get { lock (_sync) { return _ConversationMessagesList; } }
            set { lock (_sync) { _ConversationMessagesList = value; } }
        }
        #endregion
    }
}
