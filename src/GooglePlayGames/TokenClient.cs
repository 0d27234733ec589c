/*
 * Declares the contract for fetching the email and access token, plus authorization codes and ID
 * tokens keyed by a server client id.
 */
namespace GooglePlayGames {
	internal interface TokenClient {
		string GetEmail();

		string GetAccessToken();

		string GetAuthorizationCode(string serverClientId);

		string GetIdToken(string serverClientId);
	}
}
