// Stand-in for ShiftSoftware.ShiftIdentity.Blazor (no registry here serves it): a plain stand-in for the ShiftIdentity
// sign-in service. The user whose token the store holds is signed in from the start.
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace ShiftSoftware.ShiftIdentity.Blazor.Services;

public class SignedInUserAuthenticationStateProvider : AuthenticationStateProvider
{
    private readonly IIdentityStore IdentityStore;

    public SignedInUserAuthenticationStateProvider(IIdentityStore identityStore)
    {
        IdentityStore = identityStore;
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var token = await IdentityStore.GetTokenAsync();

        if (token?.UserData == null)
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));

        var identity = new ClaimsIdentity(new[]
        {
            new Claim(ClaimTypes.NameIdentifier, token.UserData.ID),
            new Claim(ClaimTypes.Name, token.UserData.Name ?? token.UserData.ID),
        }, "ShiftIdentity");

        return new AuthenticationState(new ClaimsPrincipal(identity));
    }
}
