/// <summary>
/// The two kinds of VK request: an invite or a request.
/// </summary>
public enum VkRequestType
{
    Invite,
    Request
}
