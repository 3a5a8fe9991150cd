/*
 * Tests parts that run without a game loop: the byte round trips of UIToFieldCommand and
 * InitializationParameter, reuse through RecycleContainer, type lookup by name in Script.Cache,
 * selection of what projects into a screen rectangle, conversation playback and the native copy
 * helper. Each deserialization reads from an offset past leading bytes, so the start index is
 * checked along with the fields. The cache test initializes Script.Cache with this assembly, and
 * the shared collection keeps it from running beside the content tests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using thrts3.Command;
using thrts3.Model.UI;
using thrts3.Script;
using thrts3.Utils;
using Xunit;

namespace thrts3.Tests.GameCore
{
	/// <summary>A sound effect type for Script.Cache to find in this assembly.</summary>
	public class CacheSampleSE : SEParameter
	{
		public CacheSampleSE() { Path = "sample.wav"; }
	}

	[Collection("Script.Cache")]
	public class CoreTests
	{
		[Fact]
		public void UIToFieldCommand_SurvivesSerializeAndDeserialize_AndSerializeClearsTheList()
		{
			var command = new UIToFieldCommand();
			command.Type = UIToFieldCommandType.ExecuteButtonBuilding;
			command.Objects.AddRange(new[] { 3, 7, 11 });
			command.Position = new ace.Vector2DF(12.5f, -4.25f);
			command.IsShiftPressed = true;
			command.TargetObjectType = ObjectType.Resource;
			command.TargetObjectID = 42;
			command.SenderIndex = 1;
			command.ObjectType = ObjectType.Building;
			command.ObjectID = 9;
			command.ButtonIndex = 5;
			command.BuildingPosition = new ace.Vector2DI(20, 31);

			// Three filler bytes go in first; equal content after a second Serialize shows that
			// Serialize clears the list before writing instead of appending to it.
			var buffer = new List<byte> { 0xFF, 0xFF, 0xFF };
			command.Serialize(buffer);
			var once = buffer.ToArray();
			command.Serialize(buffer);
			Assert.Equal(once, buffer.ToArray());

			// Read back at an offset, as the connector does after its header bytes.
			var data = new byte[] { 4, 1 };
			Array.Resize(ref data, 2 + once.Length);
			once.CopyTo(data, 2);
			var read = new UIToFieldCommand();
			// A stale ID is put in first; the exact match of Objects below shows that Deserialize
			// replaces the list rather than adding to it.
			read.Objects.Add(99);
			read.Deserialize(data, 2);

			Assert.Equal(UIToFieldCommandType.ExecuteButtonBuilding, read.Type);
			Assert.Equal(new[] { 3, 7, 11 }, read.Objects);
			Assert.Equal(12.5f, read.Position.X);
			Assert.Equal(-4.25f, read.Position.Y);
			Assert.True(read.IsShiftPressed);
			Assert.Equal(ObjectType.Resource, read.TargetObjectType);
			Assert.Equal(42, read.TargetObjectID);
			Assert.Equal(1, read.SenderIndex);
			Assert.Equal(ObjectType.Building, read.ObjectType);
			Assert.Equal(9, read.ObjectID);
			Assert.Equal(5, read.ButtonIndex);
			Assert.Equal(20, read.BuildingPosition.X);
			Assert.Equal(31, read.BuildingPosition.Y);
		}

		[Fact]
		public void InitializationParameter_SurvivesSerializeAndDeserialize()
		{
			var param = new InitializationParameter();
			param.Mission = "thrts3.Story.Main01";
			param.TheNumberOfTeam = 2;
			param.PlayerParameters = new[]
			{
				new InitializationParameter.PlayerParameter { Name = "プレイヤー1", Team = 0, Faction = "thrts3.Parameter.Faction.Heroine", IsHuman = true },
				new InitializationParameter.PlayerParameter { Name = "プレイヤー2", Team = 1, Faction = "thrts3.Parameter.Faction.Kishinjyou", IsHuman = false },
			};

			var buffer = param.Serialize();
			var data = new byte[buffer.Length + 1];
			// Copying one byte in leaves a zero at index 0 that Deserialize must skip by honouring
			// its offset; the non-ASCII names also exercise the string encoding in both
			// directions.
			buffer.CopyTo(data, 1);

			var read = new InitializationParameter();
			read.Deserialize(data, 1);

			Assert.Equal("thrts3.Story.Main01", read.Mission);
			Assert.Equal(2, read.TheNumberOfTeam);
			Assert.Equal(2, read.PlayerParameters.Length);
			Assert.Equal("プレイヤー2", read.PlayerParameters[1].Name);
			Assert.Equal(1, read.PlayerParameters[1].Team);
			Assert.Equal("thrts3.Parameter.Faction.Kishinjyou", read.PlayerParameters[1].Faction);
			Assert.True(read.PlayerParameters[0].IsHuman);
			Assert.False(read.PlayerParameters[1].IsHuman);
		}

		[Fact]
		public void RecycleContainer_HandsBackDiscardedObjectsReset()
		{
			var container = new RecycleContainer<UIToFieldCommand>();
			// An empty container makes a new command. Once that command is discarded, the same
			// instance comes back reset to None with no objects, and a pop with nothing discarded
			// gives a different one.
			var command = container.PopBuffer();
			command.Type = UIToFieldCommandType.ClickObject;
			command.Objects.Add(1);
			container.DiscardBuffer(command);

			var again = container.PopBuffer();

			Assert.Same(command, again);
			Assert.Equal(UIToFieldCommandType.None, again.Type);
			Assert.Empty(again.Objects);
			Assert.NotSame(again, container.PopBuffer());
		}

		[Fact]
		public void ScriptCache_CreatesATypeByNameFromTheGivenAssembly_AndRefusesUnknownNames()
		{
			// With only this assembly given, the cache knows CacheSampleSE and no content types,
			// and an unknown name throws at GetCache rather than at Create.
			Cache.Initialize(new[] { typeof(CacheSampleSE).Assembly });

			var entry = Cache.GetCache<SEParameter>(typeof(CacheSampleSE).FullName);
			var first = entry.Create();

			Assert.IsType<CacheSampleSE>(first);
			Assert.Equal("sample.wav", first.Path);
			Assert.NotSame(first, entry.Create());
			Assert.Throws<TypeLoadException>(() => Cache.GetCache<SEParameter>("thrts3.Parameter.SE.Missing"));
		}

		[Fact]
		public void SelectionWorld_RectangleQuery_TakesWhatProjectsIntoTheArea()
		{
			var focus = new ace.Vector3DF(100, 0, 100);
			ace.Vector3DF f, position;
			float fov, znear, zfar;
			CameraUtils.CalcCameraParameters(focus, 800, 0, out f, out position, out fov, out znear, out zfar);
			var matrix = CameraUtils.CalcCameraProjectionMatrix(ref f, ref position, ref fov, ref znear, ref zfar);

			// The camera stands on the +Z side of the focus, so a point further in -Z and +X is
			// drawn up and to the right of the screen centre.
			var world = new SelectionWorld();
			var at = new ace.Vector3DF(250, 0, -50);
			var size = new ace.Vector3DF(10, 10, 10);
			// The accessory sits 150 right of and 150 behind the focus at (100, 0, 100), which the
			// comment above places in the upper-right quarter of a 1280 by 720 screen.
			var accessory = new MapAccessory(new MapAccessoryParameter(), at, new ace.Vector2DI(15, 0), 1);
			world.AddObject(accessory, ref at, ref size);

			var screen = new ace.Vector2DF(1280, 720);
			var upperRight = new ace.RectF { X = 640, Y = 0, Width = 640, Height = 360 };
			// Each GetObject call refills AccessoryObjects, so the lower-left query below comes
			// back empty instead of keeping the earlier result.
			world.GetObject(ref screen, ref upperRight, ref matrix, null);
			Assert.Equal(new[] { accessory }, world.AccessoryObjects);

			var lowerLeft = new ace.RectF { X = 0, Y = 360, Width = 640, Height = 360 };
			world.GetObject(ref screen, ref lowerLeft, ref matrix, null);
			Assert.Empty(world.AccessoryObjects);
			world.Terminate();
		}

		[Fact]
		public void Conversation_EndingWithCommandsAfterItsLastMessage_Finishes()
		{
			var conversation = new Conversation(null);
			conversation.AddCommands(new Conversation.Command[]
			{
				new Conversation.CommandShowMessage { Name = "博麗霊夢", Message = "……" },
				new Conversation.CommandSetMoon { MoonNumber = 1 },
			});

			// Twenty updates get through the one message and the trailing command; the assert
			// shows that a command after the last message is run rather than left pending.
			for (int i = 0; i < 20; i++)
			{
				conversation.Update(true);
			}

			Assert.False(conversation.HasRestCommands());
		}

		[Fact]
		public void CopyMemory_ReachesMemmoveThroughTheDllMap()
		{
			var source = new byte[] { 1, 2, 3, 4, 5 };
			var destination = new byte[5];
			var s = GCHandle.Alloc(source, GCHandleType.Pinned);
			var d = GCHandle.Alloc(destination, GCHandleType.Pinned);
			try
			{
				// Both arrays are pinned so their addresses stay fixed during the native call;
				// copying 4 of the 5 bytes leaves the last destination byte at 0, which shows the
				// length is honoured.
				Unmanaged.CopyMemory(d.AddrOfPinnedObject(), s.AddrOfPinnedObject(), 4);
			}
			finally
			{
				s.Free();
				d.Free();
			}

			Assert.Equal(new byte[] { 1, 2, 3, 4, 0 }, destination);
		}
	}
}
