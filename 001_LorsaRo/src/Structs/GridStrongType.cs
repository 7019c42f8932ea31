/*
 * Lists five distinct lowercase grid-type keys.
 */
namespace LorsaRo.Structs
{
    public struct GridStrongType
    {
        public const string CallerFileVirtuelle = "caller";
        public const string CallerFileUnique = "caller_file_unique";
        public const string StatParTachePublic = "statpartachepublic";
        /// <summary>
        /// The value starts with temp, not temps, so it differs from the constant's name.
        /// </summary>
        public const string TempsParTachePrevuPublic = "temppartacheprevupublic";
        public const string WaitingPeoplePublic = "waitingpeoplepublic";
    }
}
