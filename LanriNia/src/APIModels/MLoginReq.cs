/*
 * Carries login request fields: username and password plus device id, model, type and token
 * strings.
 */
namespace LanriNia.APIModels
{
    public class MLoginReq
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Devid { get; set; }
        public string Devmodel { get; set; }
        public string Devtype { get; set; }
        public string Devtoken { get; set; }
    }
}
