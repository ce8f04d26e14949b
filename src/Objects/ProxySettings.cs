namespace iFileCoreBase.Objects
{
    /// <summary>
    /// The proxy that taxonomy downloads go through: its address is server and port, and the
    /// other three make its credentials.
    /// </summary>
    public class ProxySettings
    {
        public string server { get; set; }
        public string port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
    }
}
