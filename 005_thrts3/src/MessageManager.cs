/*
 * Queues chat messages and map pings from any faction and hands them to each faction's view
 * command according to who they are meant for. Export runs per receiving faction, marking every
 * queued item Sent and copying the ones that faction may see into pooled commands; Update later
 * drops everything marked Sent. An item therefore reaches every faction exported before the next
 * Update, and one queued after an Export round waits for the next round.
 */
using System;
using System.Collections.Generic;
using thrts3.Command;

namespace thrts3
{
    public class MessageManager
    {
        class Message
        {
            public Faction Sender;
            public TargetableTeamType TargetableTeam;
            public string Message_;
            public string IconPath;
            public string Name;
            public int Time;
            public bool Sent;
        }

        class Ping
        {
            public PingType Type;
            public Faction Sender;
            public TargetableTeamType TargetableTeam;
            public Vector3DF Position;
            public bool Sent;
        }

        public World World { get; private set; }
        List<Message> messages = new List<Message>();
        List<Ping> pings = new List<Ping>();

        internal MessageManager(World world)
        {
            World = world;
        }

        internal void Update()
        {
            // Only items already marked Sent by Export are dropped; anything queued since stays
            // for the next Export.
            messages.RemoveAll(a => a.Sent);
            pings.RemoveAll(a => a.Sent);
        }

        internal void Export(Faction self, thrts3.Command.FieldToViewCommand command)
        {
            foreach (var message in messages)
            {
                // Marked for removal whether or not this faction may see it.
                message.Sent = true;

                // All reaches everyone; Ally means the same Team number, which includes the
                // sender; Enemy means a different Team; Self means the very same Faction object.
                if (message.TargetableTeam == TargetableTeamType.All ||
                    (message.TargetableTeam == TargetableTeamType.Ally && Helper.IsSameTeam(self, message.Sender)) ||
                    (message.TargetableTeam == TargetableTeamType.Enemy && !Helper.IsSameTeam(self, message.Sender)) ||
                    (message.TargetableTeam == TargetableTeamType.Self && self == message.Sender))
                {
                    // Command objects come from the game's recycled pool instead of being
                    // allocated per message.
                    var pooled = World.Game.RecycledMessageCommands.PopBuffer();
                    // A missing speaker name falls back to the sender's PlayerName, and a missing
                    // icon path to an empty string.
                    pooled.Name = message.Name ?? message.Sender.PlayerName;
                    pooled.Path = message.IconPath ?? string.Empty;
                    pooled.Message = message.Message_;
                    command.MessageCommands.Add(pooled);
                }
            }

            foreach (var ping in pings)
            {
                ping.Sent = true;

                // Same visibility rule as for messages.
                if (ping.TargetableTeam == TargetableTeamType.All ||
                    (ping.TargetableTeam == TargetableTeamType.Ally && Helper.IsSameTeam(self, ping.Sender)) ||
                    (ping.TargetableTeam == TargetableTeamType.Enemy && !Helper.IsSameTeam(self, ping.Sender)) ||
                    (ping.TargetableTeam == TargetableTeamType.Self && self == ping.Sender))
                {
                    var pooled = World.Game.RecycledPingCommands.PopBuffer();
                    pooled.Position = ping.Position;
                    pooled.Ping = ping.Type;
                    command.PingCommands.Add(pooled);
                }
            }
        }

        public void SendMessage(Faction sender, TargetableTeamType targetableTeam, string message)
        {
            Message message_ = new Message();
            message_.Sender = sender;
            message_.TargetableTeam = targetableTeam;
            message_.Message_ = message;
            messages.Add(message_);
        }

        /// <param name="iconPath">話し手の画像へのパス</param>
        /// <param name="name">話し手の名前</param>
        /// <param name="time">表示する時間</param>
        public void SendMessage(Faction sender, TargetableTeamType targetableTeam, string iconPath, string name, string message, int time)
        {
            // The short overload appends the message as the last list item, which the next line
            // relies on to fill in the extra fields.
            SendMessage(sender, targetableTeam, message);
            var message_ = messages[messages.Count - 1];
            message_.IconPath = iconPath;
            message_.Name = name;
            message_.Time = time;
        }

        /// <summary>
        /// Each ping method queues one ping of its own PingType; the three differ only in that
        /// type.
        /// </summary>
        public void SendAlertPing(Faction sender, TargetableTeamType targetableTeam, Vector3DF position)
        {
            Ping ping_ = new Ping();
            ping_.Type = PingType.Alert;
            ping_.Sender = sender;
            ping_.TargetableTeam = targetableTeam;
            ping_.Position = position;
            pings.Add(ping_);
        }

        public void SendRetreatPing(Faction sender, TargetableTeamType targetableTeam, Vector3DF position)
        {
            Ping ping_ = new Ping();
            ping_.Type = PingType.Retreat;
            ping_.Sender = sender;
            ping_.TargetableTeam = targetableTeam;
            ping_.Position = position;
            pings.Add(ping_);
        }

        public void SendWarningPing(Faction sender, TargetableTeamType targetableTeam, Vector3DF position)
        {
            Ping ping_ = new Ping();
            ping_.Type = PingType.Warning;
            ping_.Sender = sender;
            ping_.TargetableTeam = targetableTeam;
            ping_.Position = position;
            pings.Add(ping_);
        }
    }
}
