/*
 * Holds a VAPID public and private key pair for web push.
 */
namespace LorsaRo.DTO.DevicesCommunication.PWA_Push
{
    public class VapidKeys
    {
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }
    }
}
