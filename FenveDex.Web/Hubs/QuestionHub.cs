/*
 * Runs a real-time question chat over SignalR: clients join a room by project key and user chat
 * key, post messages stored as Question rows, and moderators hide messages and mute or unmute
 * users. Each call reloads the non-archived project by key and resolves the root project (the
 * parent, or the project itself), where users and moderator rights are kept, before checking
 * access. Changes are saved to the database first and only then pushed to connection groups whose
 * names join a prefix with the project key or a user's chat key. JoinRoom has to run on a
 * connection before it gets any broadcasts, because group membership is what routes them. Results
 * go back as small anonymous objects built by SendError and SendSuccess.
 */
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using FenveDex.Core;
using FenveDex.Core.Localization;
using FenveDex.Web.Extensions;

namespace FenveDex.Web.Hubs
{
    public class QuestionHub : Hub<IChatClient>
    {
        /// <summary>
        /// Payload pushed through MessageReceived. UserKey carries the ProjectUser's Key, which is
        /// the value MuteUser and UnMuteUser expect; the chat key used to join rooms is never
        /// placed in it.
        /// </summary>
        public class Message 
        {
            public int QuestionId { get; set; }
            public string FullName { get; set; }
            public bool FromModerator { get; set; }
            public DateTimeOffset Added { get; set; }
            public string Content { get; set; }
            /// <summary>
            /// Set only for replies that SendMessage accepted, and null for ordinary messages.
            /// </summary>
            public int? ResponseToId { get; set; }
            public string UserKey { get; set; }    
        }

        private Db db;
        /// <summary>
        /// Group name prefixes. Moderators and group-chat members are grouped per project key, and
        /// private-chat users per their own chat key; for example, "user-" + "k9" gives "user-k9".
        /// </summary>
        private const string moderatorGroup = "moderators-";
        private const string userGroup = "user-";
        private const string chatGroup = "group-";
        public QuestionHub(Db db)
        {
            this.db = db;
        }

        /// <summary>
        /// Returns the given value unchanged. With no argument it answers "Echo " followed by the
        /// server's local time.
        /// </summary>
        public string Echo(string? value = null)
        {
            return value ?? "Echo " + DateTimeOffset.Now.ToString();
        }

        /// <summary>
        /// Adds the calling connection to exactly one group, chosen by role and chat setting.
        /// Moderators join the moderator group in either mode, group-chat users join the shared
        /// room group and are announced to moderators, and private-chat users join a group named by
        /// their own chat key. Unknown or archived projects, and chat settings other than
        /// PrivateChat and GroupChat, are refused before the user is looked up.
        /// </summary>
        public async Task<object> JoinRoom(string projectKey, string userChatKey)
        {
            var project = await db.Projects.FirstOrDefaultAsync(p => p.Key == projectKey && !p.IsArchived);
            // The root id is the parent when there is one, else the project's own id; for example,
            // room 12 under parent 3 gives 3. It is 0 only when no project was found, and that
            // case returns just below.
            var rootProjectId = project?.ParentProjectId ?? project?.ProjectId ?? 0;
            if (project == null)
            {
                return SendError(ContentString.Chat_Error_Chat_Closed);
            }
            if (project.ChatSetting != ChatSetting.PrivateChat && project.ChatSetting != ChatSetting.GroupChat)
            {
                return SendError(project.GetString(nameof(ContentString.Chat_Error_Chat_Closed), "English"));
            }
           
            var user = await GetUser(userChatKey, project);

            if (user == null)
            {
                return SendError(project.GetString(nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }
            // A user row flagged as moderator still needs the connection's own role checked
            // against the root project, so the flag alone gives no access to the moderator group.
            if (user.IsModerator)
            {
                var canModerate = await CheckModAccess(rootProjectId);
                if (!canModerate)
                {
                    return SendError(project.GetString(nameof(ContentString.Chat_Error_Access_Denied), "English"));
                }

                await Groups.AddToGroupAsync(
                    Context.ConnectionId,
                    moderatorGroup + projectKey
                );              
            }
            else if (project.ChatSetting == ChatSetting.GroupChat)
            {
                await Groups.AddToGroupAsync(
                    Context.ConnectionId,
                    chatGroup + projectKey
                );

                // Moderators are told who entered; other group members are not.
                await Clients.Group(moderatorGroup + projectKey).UserJoined(user.Key, user.FullName);
            }
            else if (project.ChatSetting == ChatSetting.PrivateChat)
            {
                // The group is keyed by chat key rather than by connection, so every connection
                // that joined with the same key receives replies addressed to that user.
                await Groups.AddToGroupAsync(
                    Context.ConnectionId,
                    userGroup + user.ChatKey
                );
            }
            return SendSuccess();
        }

        /// <summary>
        /// Returns null for empty or whitespace content without touching the database, an error
        /// object when the room or user is missing, and otherwise the new QuestionId.
        /// </summary>
        public async Task<object?> SendMessage(string projectKey, string userChatKey, int? responseToId, string questionContent)
        {
            if (string.IsNullOrWhiteSpace(questionContent))
            {
                return null;
            }

            var project = await db.Projects.FirstOrDefaultAsync(p => p.Key == projectKey && !p.IsArchived);
            var rootProjectId = project?.ParentProjectId ?? project?.ProjectId ?? 0;

            if (project == null)
            {
                return SendError(ContentString.Chat_Error_Chat_Closed);
            }

            // Encoded once here, so the stored row and every broadcast both carry encoded text;
            // for example, "<b>" is saved as "&lt;b&gt;".
            questionContent = HttpUtility.HtmlEncode(questionContent);

            var user = await GetUser(userChatKey, project);

            if (user == null)
            {
                return SendError(project.GetString(nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }
            var question = new Question
            {
                ProjectId = project.ProjectId,
                Content = questionContent,                 
                UserId = user.ProjectUserId
            };
            
            string? originalUserChatKey = null;
            // A reply link is kept only if the original message exists in this same room, the
            // caller passes CheckModAccess for the root project and the room is PrivateChat.
            // Otherwise responseToId is dropped and the message is saved as a plain one.
            if (responseToId.HasValue)
            {
                bool canRespond = false;
                var originalMessage = await db.Questions.Include(q => q.User).FirstOrDefaultAsync(
                    q => q.Project.ProjectId == project.ProjectId && q.QuestionId == responseToId.Value
                );
                var isModerator = originalMessage != null
                      && await CheckModAccess(rootProjectId);
                if (isModerator && project.ChatSetting == ChatSetting.PrivateChat)
                {
                    canRespond = true;
                } 

                if (canRespond)
                {
                    question.ResponseToId = responseToId;
                    originalUserChatKey = originalMessage.User.ChatKey;
                }
            }

            // Messages from muted users are still saved, but they are marked hidden with a
            // timestamp and never broadcast. The sender still gets the new id back.
            if (user.IsMuted)
            {
                question.IsHidden = true;
                question.HiddenOn = DateTimeOffset.Now;
            }

            db.Questions.Add(question);
            // Saved before the payload is built, so QuestionId and Added are read from the stored
            // row.
            await db.SaveChangesAsync();

            if (!question.IsHidden)
            {
                var message = new Message()
                {
                    QuestionId = question.QuestionId,
                    ResponseToId = question.ResponseToId,
                    UserKey = user.Key,
                    FullName = user.FullName,
                    FromModerator = user.IsModerator,
                    Content = questionContent,
                    Added = question.Added
                };
                // Moderators get every visible message. In GroupChat the room group also gets it,
                // while in PrivateChat only an accepted reply goes further, to the original
                // author's chat-key group. A private-chat user's own messages are not echoed back
                // to their chat-key group.
                await Clients.Group(moderatorGroup + projectKey).MessageReceived(message);
                if (!question.IsHidden && project.ChatSetting == ChatSetting.GroupChat)
                {
                    await Clients.Group(chatGroup + projectKey).MessageReceived(message);
                }
                else if (!string.IsNullOrEmpty(originalUserChatKey))
                {
                    await Clients.Group(userGroup + originalUserChatKey).MessageReceived(message);
                }
            }
            return new { question.QuestionId };
        }

        /// <summary>
        /// Hides a message and its direct replies; this is allowed for its author, matched by chat
        /// key, or for a moderator of the root project. Replies to replies are not touched, since
        /// only rows whose ResponseToId equals questionId are loaded.
        /// </summary>
        public async Task<object?> SendRemoveMessage(string projectKey, string userChatKey, int questionId)
        {
            var project = await db.Projects.FirstOrDefaultAsync(p => p.Key == projectKey && !p.IsArchived);
            if (project == null)
            {
                return SendError(ContentString.Chat_Error_Chat_Closed);
            }
            var rootProjectId = project.ParentProjectId.HasValue ? project.ParentProjectId.Value : project.ProjectId;
            var question = await db.Questions.Include(q => q.User).Include(q => q.Project).FirstOrDefaultAsync(
                o => o.Project.Key == projectKey && o.QuestionId == questionId
            );
            if (question == null)
            {
                return SendError(project.GetString(nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }

            var notAuthor = true; //either moderator or question author
            // A question with no user can never match, so only moderator access can hide it.
            if (question.User != null && question.User.ChatKey == userChatKey) { notAuthor = false;}

            if (notAuthor && !await CheckModAccess(rootProjectId))
            {
                return SendError(Strings.Get(question.ProjectId, nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }

            question.IsHidden = true;
            // Replies are searched in this room only. An empty result leaves ids holding just the
            // question's own id.
            var replies = await db.Questions.Where(p => p.Project.ProjectId == project.ProjectId && p.ResponseToId == questionId)
                .ToListAsync();
            foreach (var reply in replies)
            {
                reply.IsHidden = true;
            }
            await db.SaveChangesAsync();

            // The question id comes first, then the replies; hiding 7 with replies 9 and 11 sends
            // [7, 9, 11].
            List<int> ids = new List<int>();
            ids.Add(question.QuestionId);
            if (replies.Count > 0) {
                ids.AddRange(replies.Select((r) => r.QuestionId).ToArray());
            }

            await Clients.Group(moderatorGroup + projectKey).RemoveMessages(ids.ToArray());
            // Private-chat users are not told of removals; only moderators and, in GroupChat, the
            // room group are.
            if (question.Project.ChatSetting == ChatSetting.GroupChat)
            {
                await Clients.Group(chatGroup + projectKey).RemoveMessages(ids.ToArray());
            }         

            return SendSuccess();
        }

        /// <summary>
        /// SignalR rejects callers outside these roles before the method runs, and CheckModAccess
        /// then limits moderators to the room's root project.
        /// </summary>
        [Authorize(Roles = "moderator,admin")]
        public async Task<object?> MuteUser(string projectKey, string userKey)
        {
            var project = await db.Projects.FirstOrDefaultAsync(p => p.Key == projectKey && !p.IsArchived);
            var rootProjectId = project?.ParentProjectId ?? project?.ProjectId ?? 0;


            if (project == null)
            {
                return SendError(ContentString.Chat_Error_Chat_Closed);
            }

            var canModerate = await CheckModAccess(rootProjectId);
            if (!canModerate)
            {
                return SendError(Strings.Get(project.ProjectId, nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }

            // False when the key is unknown in the root project or belongs to a moderator, so
            // moderators cannot be muted.
            if (!await MuteUserInner(projectKey, rootProjectId, userKey))
            {
                return SendError(Strings.Get(project.ProjectId, nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }
            
            return SendSuccess();
        }

        [Authorize(Roles = "moderator,admin")]
        public async Task<object?> UnMuteUser(string projectKey, string userKey)
        {
            var project = await db.Projects.FirstOrDefaultAsync(p => p.Key == projectKey && !p.IsArchived);
            var rootProjectId = project?.ParentProjectId ?? project?.ProjectId ?? 0;

            if (project == null)
            {
                return SendError(ContentString.Chat_Error_Chat_Closed);
            }
            
            var canModerate = await CheckModAccess(rootProjectId);
            if (!canModerate)
            {
                return SendError(Strings.Get(project.ProjectId, nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }
            
            // Unlike muting, this lookup does not exclude moderators. No message is un-hidden
            // here, so messages hidden while the user was muted stay hidden.
            var user = await db.ProjectUsers.FirstOrDefaultAsync(
                p => p.Key == userKey && p.Project.ProjectId == rootProjectId
            );
            if (user == null)
            {
                return SendError(Strings.Get(project.ProjectId, nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }
            user.IsMuted = false;
            await db.SaveChangesAsync();

            // Only moderators are told of the change.
            await Clients.Group(moderatorGroup + projectKey).UserUnMuted(userKey);
            return SendSuccess();
        }

        [Authorize(Roles = "moderator,admin")]
        public async Task<object?> MuteAndEraseMessages(string projectKey, string userKey)
        {
            var project = await db.Projects.FirstOrDefaultAsync(p => p.Key == projectKey && !p.IsArchived);
            var rootProjectId = project?.ParentProjectId ?? project?.ProjectId ?? 0;

            if (project == null)
            {
                return SendError(ContentString.Chat_Error_Chat_Closed);
            }
            var canModerate = await CheckModAccess(rootProjectId);
            if (!canModerate)
            {
                return SendError(Strings.Get(project.ProjectId, nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }

            // Muting comes first, so an unknown user or a moderator stops the call before any
            // message is hidden.
            if (!await MuteUserInner(projectKey, rootProjectId, userKey))
            {
                return SendError(Strings.Get(project.ProjectId, nameof(ContentString.Chat_Error_Access_Denied), "English"));
            }

            // Covers only this room's messages by that user, including ones already hidden, and
            // skips rows whose user is a moderator.
            var messages = await db.Questions.Where(
                q => q.Project.ProjectId == project.ProjectId && q.User.Key == userKey && !q.User.IsModerator
            ).ToListAsync();
            foreach (var message in messages)
            {
                message.IsHidden = true;
            }
            await db.SaveChangesAsync();

            // The ids are sent even when the list is empty, so clients can receive RemoveMessages
            // with no ids.
            int[] ids = messages.Select(m => m.QuestionId).ToArray();
            await Clients.Group(moderatorGroup + projectKey).RemoveMessages(ids);
            await Clients.Group(moderatorGroup + projectKey).UserMuted(userKey);
            if (project.ChatSetting == ChatSetting.GroupChat) {
                await Clients.Group(chatGroup + projectKey).RemoveMessages(ids);
            }

            return SendSuccess();
        }

        /// <summary>
        /// Shared by MuteUser and MuteAndEraseMessages. It looks the user up by Key in the root
        /// project while skipping moderators, saves IsMuted and tells moderators. It returns false
        /// with no change when no such user exists.
        /// </summary>
        private async Task<bool> MuteUserInner(string projectKey, int rootProjectId, string userKey) 
        {
            var user = await db.ProjectUsers.FirstOrDefaultAsync(
                p => p.Key == userKey && p.Project.ProjectId == rootProjectId && !p.IsModerator
            );
            if (user == null)
            {
                return false;
            }
            user.IsMuted = true;
            await db.SaveChangesAsync();

            await Clients.Group(moderatorGroup + projectKey).UserMuted(userKey);
            return true;
        }

        //Looks the user up in the root project, where the users are stored,
        //rather than in the room where the chat takes place.
        private async Task<ProjectUser?> GetUser(string userChatKey, Project project)
        {
            // Matches on ChatKey, not Key. A null result means the key is not registered under the
            // root project, which every caller treats as access denied.
            var rootProjectId = project.ParentProjectId.HasValue ? project.ParentProjectId.Value : project.ProjectId;
            var user = await db.ProjectUsers.FirstOrDefaultAsync(
                p => p.ChatKey == userChatKey && p.Project.ProjectId == rootProjectId
            );
            return user;
        }

        /// <summary>
        /// Admins pass for every project. Moderators pass only when a ProjectUser row marked
        /// IsModerator exists in the given root project and matches their account id; any other
        /// caller fails. Callers must pass the root id, because moderator rows are looked up there.
        /// </summary>
        public async Task<bool> CheckModAccess(int rootProjectId)
        {
            if (Context.User.IsInRole("admin"))
            {
                return true;
            }

            if (Context.User.IsInRole("moderator"))
            {
                var userId = Context.User.Id();
                return await db.ProjectUsers.AnyAsync(p => p.UserId == userId && p.Project.ProjectId == rootProjectId  && p.IsModerator );
            }
            return false;
        } 

        /// <summary>
        /// Both helpers return anonymous objects that SignalR serializes as the call result, so
        /// clients tell outcomes apart by an error or a success property.
        /// </summary>
        public object? SendError(string error)
        {
            return new { error = error};
        }

        public object SendSuccess()
        {
            return new { success = "success"};
        }
       
    }
}
