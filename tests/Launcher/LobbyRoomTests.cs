extern alias launcher;

using Xunit;

namespace thrts3.Tests.Launcher
{
    using launcher::thrts3;

    public class LobbyRoomTests
    {
        [Fact]
        public void ServerIndexWalksTheCommaSeparatedServers()
        {
            // Program.RunOnlineClient tries room.Server from index 0 until it comes back empty.
            var room = new LobbyRoom(1, 5, "127.0.0.1:12800,localhost:12801", "v0", "room", "", "", "", false);

            Assert.Equal("127.0.0.1:12800", room.Server);
            room.ServerIndex++;
            Assert.Equal("localhost:12801", room.Server);
            room.ServerIndex++;
            Assert.Null(room.Server);
        }
    }
}
