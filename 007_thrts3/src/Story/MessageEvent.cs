/*
 * Event that sends a message with an icon, name and display time to a faction's friendly side
 * through the MessageManager, up to its loop limit.
 */
namespace thrts3.Story
{
    public class MessageEvent : Event
    {
        World world;
        Faction faction;
        string iconPath;
        string name;
        string message;
        int time;

        int loop;
        int loopCount;

        /// <summary>
        /// メッセージを送信します。
        /// </summary>
        /// <param name="world">ワールド</param>
        /// <param name="faction">想定する陣営</param>
        /// <param name="iconPath">プロフィール画像へのパス</param>
        /// <param name="name">名前</param>
        /// <param name="message">メッセージ</param>
        /// <param name="time">表示する時間</param>
        /// <param name="loop">ループ回数。省略した場合は一回。-1はループ回数に上限がない事を示します</param>
        public MessageEvent(World world, Faction faction, string iconPath, string name, string message, int time, int loop = 1)
        {
            this.world = world;
            this.faction = faction;
            this.iconPath = iconPath;
            this.name = name;
            this.message = message;
            this.time = time;
            this.loop = loop;
        }
        public override bool Execute()
        {
            // A negative loop means no limit. Otherwise the message is sent at most loop times
            // between Resets.
            if (loop >= 0 && loopCount >= loop)
                return true;

            // time is passed through as the display time. Execute does not wait for the message to
            // finish, so the next event follows in the same update.
            world.MessageManager.SendMessage(faction, TargetableTeamType.Friend, iconPath,
                name, message, time);

            loopCount++;

            return true;
        }

        public override bool CanExecute()
        {
            return true;
        }

        public override void Reset()
        {
            // After Reset the message can be sent again.
            loopCount = 0;
        }
    }

}
