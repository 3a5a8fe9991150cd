/*
 * Event that starts a conversation from the given path through world.StartConversation, up to its
 * loop limit.
 */
namespace thrts3.Story
{
    public class ConversationEvent : Event
    {
        private World world;
        private string path;
        private int loop;
        private int loopCount;

        /// <summary>
        /// 自動再生動画を再生します。
        /// </summary>
        /// <param name="path">動画へのパス</param>
        /// <param name="loop">ループ回数。省略した場合は一回。-1はループ回数に上限がない事を示します</param>
        public ConversationEvent(World world, string path, int loop = 1)
        {
            this.world = world;
            this.path = path;
            this.loop = loop;
        }
        /// <summary>
        /// This returns true right after starting the conversation, without waiting for it to
        /// finish, so the next event in the group runs in the same update.
        /// </summary>
        public override bool Execute()
        {
            // A negative loop means no limit. Otherwise calls past the limit do nothing and return
            // true until Reset.
            if(loop >= 0 && loopCount >= loop)
                return true;
            
            world.StartConversation(path);
            loopCount++;
            
            return true;
        }

        public override bool CanExecute()
        {
            return true; 
        }

        public override void Reset()
        {
            loopCount = 0; 
        }
    }

}
