// Stand-in for ShiftSoftware.ShiftIdentity.Blazor (no registry here serves it): a plain stand-in for the ShiftIdentity
// sign-in service. The one user named in the client settings ("SignedInUser": {"ID", "Name"}) is the signed-in user;
// the token string is that user's ID.
using Microsoft.Extensions.Configuration;

namespace ShiftSoftware.ShiftIdentity.Blazor.Services;

public class IdentityStore : IIdentityStore
{
    private readonly IConfiguration Configuration;

    public IdentityStore(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    public Task<TokenDTO?> GetTokenAsync()
    {
        var id = Configuration["SignedInUser:ID"];

        if (string.IsNullOrEmpty(id))
            return Task.FromResult<TokenDTO?>(null);

        return Task.FromResult<TokenDTO?>(new TokenDTO
        {
            Token = id,
            UserData = new TokenUserDataDTO { ID = id, Name = Configuration["SignedInUser:Name"] },
        });
    }
}
