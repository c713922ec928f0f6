namespace RenleVio.Domain.Gateways
{
    /// <summary>
    /// Per-domain cookie storage: set, read parsed or raw, clear one or all, and sync.
    /// </summary>
    public interface ICookieService
    {
        void SetCookie(string domain, string cookie);

        string GetCookie(string domain);

        string GetRawCookies(string domain);

        void ClearCoockie(string domain);

        void ClearAllCookies();

        void SyncCookies();
    }
}
