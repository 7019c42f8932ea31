/*
 * Message channel: Email 0; SMS and Notification follow as 1 and 2.
 */
namespace LorsaRo.Enums.MsgLog
{
    public enum MsgLogType
    { 
        Email = 0,
        SMS,
        Notification
    }
     
}
