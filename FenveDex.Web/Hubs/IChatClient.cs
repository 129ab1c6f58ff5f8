namespace FenveDex.Web.Hubs
{
    /// <summary>
    /// The calls QuestionHub makes on its browsers.
    /// </summary>
    public interface IChatClient
    {
        Task UserJoined(string userKey, string fullName);

        Task MessageReceived(QuestionHub.Message message);

        Task RemoveMessages(int[] questionIds);

        Task UserMuted(string userKey);

        Task UserUnMuted(string userKey);
    }
}
