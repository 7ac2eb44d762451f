namespace LanriNia.Models
{
    /// <summary>
    /// The server's answer to a submitted support message.
    /// </summary>
    public class MessageResponse
    {
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
