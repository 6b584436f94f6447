namespace SellaRex
{
    /// <summary>
    /// The Azure app registration that modern authentication signs in with.
    /// </summary>
    public class AccessParameters
    {
        public string ClientId { get; set; }
        public string TenantId { get; set; }
        public string Tenant_type { get; set; }
    }
}
