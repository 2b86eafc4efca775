/// <summary>
/// Client wrapper contract: init, login state, logout, and sending invitations or requests to a
/// user id.
/// </summary>
public interface IVKWrapper
{
    void init(int appID, string vkVersion, string gameObjID);
    void login();
    bool isLoggedIn();
    void logout();
    void sendInvitation(int userId, string inviteText, string requestName, string inviteKey);
    void sendRequest(int userId, string requestText, string requestName, string requestKey);
}
