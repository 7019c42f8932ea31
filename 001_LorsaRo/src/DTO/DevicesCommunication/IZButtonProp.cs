/*
 * Properties of a button device: its identity, click and state, the account, location, counter and
 * user it is linked to, and its mode flags.
 */
namespace LorsaRo.DTO.DevicesCommunication
{
    public class IZButtonProp
    {
        public string serialNumber { get; set; }
        public string clickType { get; set; }
        /// <summary>
        /// The state reads NA until it is set.
        /// </summary>
        public string state { get; set; } = "NA";
        public long accountID { get; set; }
        public long locationID { get; set; }
        public long counterID { get; set; }
        public long deviceID { get; set; }
        public long AssociatedUserID { get; set; }
        public string AssociatedUserDisplayText { get; set; }
        public string AssociatedTaskList { get; set; }
        public bool fileUnique { get; set; }
        public bool InvertCommand { get; set; }
        public bool AdvancedMode { get; set; }

        /// <summary>
        /// Optional counter state carried along as extended properties, and null when it is absent.
        /// </summary>
        public DTOCurrentStateGuichet? extendedProperties { get; set; }
    }
}
