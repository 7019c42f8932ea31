/*
 * Keeps the host name, user name and password given to the constructor in readonly fields, which
 * cannot change afterwards.
 */
namespace LorsaRo.DTO.Server
{
    public class FtpFileManager
    {
        private readonly string host;
        private readonly string username;
        private readonly string password;

        public FtpFileManager(string host, string username, string password)
        {
            this.host = host;
            this.username = username;
            this.password = password;
        }
    }
}
