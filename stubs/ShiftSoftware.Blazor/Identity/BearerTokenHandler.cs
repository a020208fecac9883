// Stand-in for ShiftSoftware.ShiftIdentity.Blazor (no registry here serves it): a plain stand-in for the ShiftIdentity
// sign-in service. Adds "Authorization: Bearer <token>" to every request of the app's HttpClient.
using System.Net.Http.Headers;

namespace ShiftSoftware.ShiftIdentity.Blazor.Services;

public class BearerTokenHandler : DelegatingHandler
{
    private readonly IIdentityStore IdentityStore;

    public BearerTokenHandler(IIdentityStore identityStore)
    {
        IdentityStore = identityStore;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var token = await IdentityStore.GetTokenAsync();

        if (token != null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.Token);

        return await base.SendAsync(request, cancellationToken);
    }
}
