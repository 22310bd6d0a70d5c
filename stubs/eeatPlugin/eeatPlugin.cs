// A plain stand-in of the ad/CPI tracking plugin, written for this project from the scripts' calls.
// Ad services are not rebuilt: it does nothing.
public static class eeatPlugin
{
    public static void CPI(string appId, string hashKey, string userId, string host, string secretKey) { }
}
