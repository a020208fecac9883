// Stand-in for ShiftSoftware.ShiftIdentity.Blazor (no registry here serves it): a plain stand-in for the ShiftIdentity
// sign-in service. The store hands out the signed-in user's token.
namespace ShiftSoftware.ShiftIdentity.Blazor;

public interface IIdentityStore
{
    Task<TokenDTO?> GetTokenAsync();
}

public class TokenDTO
{
    /// <summary>The bearer token the backend reads; here it is the user's ID.</summary>
    public string Token { get; set; } = "";
    public TokenUserDataDTO? UserData { get; set; }
}

public class TokenUserDataDTO
{
    public string ID { get; set; } = "";
    public string? Name { get; set; }
}
