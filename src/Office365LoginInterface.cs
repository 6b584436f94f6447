/*
 * Signs in to Office 365 through MSAL for the EWS scope. GetClient builds one public client
 * application on first use and keeps it in pca. GetAccessToken removes every cached account and
 * then always prompts the user. RefreshAccessToken tries a silent token first and falls back to
 * the prompt only when MSAL requires user interaction.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Identity.Client;

namespace SellaRex
{
    /// <summary>
    /// Modern authentication through MSAL for the EWS scope.
    /// </summary>
    public class Office365LoginInterface
    {
        public string accout_type { get; set; }
        public string enterprise_client_id { get; set; }
        public string enterprise_tenant_id { get; set; }
        private readonly string[] Scopes = new string[] { "https://outlook.office365.com/EWS.AccessAsUser.All" };
        /// <summary>
        /// Built once and reused. Whatever AccessParameters the first call passes fixes the client
        /// id and authority, and later arguments are ignored.
        /// </summary>
        private IPublicClientApplication pca;

        private IPublicClientApplication GetClient(AccessParameters access)
        {
            if (pca == null)
            {
                // A null ClientId falls back to enterprise_client_id. The authority takes
                // Tenant_type, or enterprise_tenant_id when Tenant_type is null.
                pca = PublicClientApplicationBuilder.Create(access.ClientId ?? enterprise_client_id)
                    .WithAuthority(AzureCloudInstance.AzurePublic, access.Tenant_type ?? enterprise_tenant_id)
                    .WithDefaultRedirectUri()
                    .Build();
            }
            return pca;
        }

        /// <summary>
        /// Clears the cached accounts, then signs in interactively.
        /// </summary>
        public async Task<AuthenticationResult> GetAccessToken(AccessParameters access)
        {
            IPublicClientApplication client = GetClient(access);
            // Removing all cached accounts first means the interactive call cannot reuse an
            // earlier signed-in account.
            foreach (IAccount account in await client.GetAccountsAsync())
            {
                await client.RemoveAsync(account);
            }
            return await client.AcquireTokenInteractive(Scopes).ExecuteAsync();
        }

        /// <summary>
        /// Takes the token of a cached account silently, else signs in interactively.
        /// </summary>
        public async Task<AuthenticationResult> RefreshAccessToken(AuthenticationResult authResult, AccessParameters access)
        {
            IPublicClientApplication client = GetClient(access);
            // Uses the account from the previous result, else the first cached one. With neither,
            // account is null, MSAL's silent call throws MsalUiRequiredException, and the
            // interactive branch runs.
            IAccount account = authResult?.Account ?? (await client.GetAccountsAsync()).FirstOrDefault();
            try
            {
                return await client.AcquireTokenSilent(Scopes, account).ExecuteAsync();
            }
            catch (MsalUiRequiredException)
            {
                // Only a UI-required failure falls back to the prompt. Any other MSAL or network
                // exception reaches the caller.
                return await client.AcquireTokenInteractive(Scopes).ExecuteAsync();
            }
        }
    }
}
