/*
 * Plays a scripted conversation. LoadCommands decodes commands from a byte array and AddCommands
 * queues them. Each Update call moves the next batch (everything up to and including the first
 * Sync or ShowMessage) into CommandState entries, which advance one step per call. The states
 * write shared per-layer image data, the speaker name, the visible text, the next-indicator flag
 * and the moon number. AssignCommands copies that data into a FieldToViewCommand. A new batch is
 * taken only when every state of the current one is complete, so a message holds back later
 * commands until it is clicked through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using thrts3.Scene;
using thrts3.Command;
using ace;

namespace thrts3.Model.UI
{
	class Conversation
	{
		public enum TargetType
		{
			Fore,
			Back,
		}

		/// <summary>
		/// Integer codes read from the command stream; member order fixes which integer each type
		/// is encoded as.
		/// </summary>
		enum CommandType
		{
			Sync,
			ShowMessage,
			SetImage,
			TransitPosition,
			TransitLayer,
			SetMoon,
		}

		Game game;

		/// <summary>
		/// Pending commands not yet turned into states; Update consumes them from the front.
		/// </summary>
		List<Command> commands = new List<Command>();

		string name = string.Empty;
		string message = string.Empty;
		bool showNext = false;
		int moonNumber = 0;

		/// <summary>
		/// Indexed by the Layer number in commands and created on demand by GetLayer.
		/// </summary>
		List<Layer> layers = new List<Layer>();

		/// <summary>
		/// The batch of commands currently running.
		/// </summary>
		List<CommandState> states = new List<CommandState>();
		
		public Conversation(Game game)
		{
			this.game = game;
		}
		
		public void Initialize()
		{
			commands.Clear();
			layers.Clear();
			states.Clear();

			name = string.Empty;
			message = string.Empty;
			showNext = false;
			moonNumber = 0;
		}

		public void AddCommands(IEnumerable<Command> commands)
		{
			this.commands.AddRange(commands);
		}

		/// <summary>
		/// True while queued commands remain or any state of the current batch has not finished.
		/// </summary>
		public bool HasRestCommands()
		{
			if (commands.Count > 0) return true;
			else return states.Any(a => !a.IsCompleted());
		}

		/// <summary>
		/// Collapses each layer's from/to pair so a layer untouched by a running transition is
		/// reported as static; a transition step in Update then overwrites From with the previous
		/// To.
		/// </summary>
		public void UpdateAlaways()
		{
			foreach (var layer in layers)
			{
				layer.PositionFrom = layer.PositionTo;
				layer.FadeFrom = layer.FadeTo;
			}
		}

		public void Update(bool isClicked)
		{
			// ステートが処理完了、または空のとき
			if (!states.Any(a => !a.IsCompleted()))
			{
				// Takes commands from the front up to and including the first Sync or ShowMessage.
				// For example, [SetImage, TransitLayer, ShowMessage, SetImage] yields three states
				// and leaves one command; with no separator, every queued command becomes a state.
				states.Clear();
				// Commands after the last Sync or ShowMessage become states and are removed from
				// the list together.
				for (int i = 0; i < commands.Count; i++)
				{
					// ステートが区切りの場合
					if (commands[i] is CommandSync || commands[i] is CommandShowMessage)
					{
						// ステートの作成
						states.Add(new CommandState(commands[i], this));

						// 新規コマンドの削除
						commands.RemoveRange(0, i + 1);
						break;
					}
					else
					{
						// ステートの作成
						states.Add(new CommandState(commands[i], this));

						// No separator remains, so the whole list has been turned into states.
						if (i == commands.Count - 1)
						{
							commands.Clear();
							break;
						}
					}
				}
			}

			// Every unfinished state of the batch runs in the same call, so image changes and
			// transitions queued before a message play alongside it.
			for (int i = 0; i < states.Count; i++)
			{
				var state = states[i];

				if (state.IsCompleted()) continue;

				// Sync does nothing; with end time 0 it completes after one step and only marks a
				// batch boundary.
				if (state.Command is CommandSync)
				{
				}
				else if (state.Command is CommandShowMessage)
				{
					var command = state.Command as CommandShowMessage;
					this.name = command.Name;

					// クリックされたとき
					if (state.Time == command.GetEndTime())
					{
						// 強制的に全文字表示する
						message = command.Message;
					}
					else
					{
						// 一文字ずつゆっくり表示する
						message = command.Message.Substring(0, state.Time);
					}

					// Time counts revealed characters up to the message length, so "abc" shows "",
					// "a", "ab", then "abc". At the end without a click, Time is decremented so
					// the increment below keeps it there, and showNext is raised. A click lets
					// Time pass the end, which completes the state. A click earlier sets Time to
					// end minus one, so the next step shows the full text.
					if (state.Time == command.GetEndTime())
					{
						// クリックされたとき
						if (isClicked)
						{
							showNext = false;
						}
						// クリックされていないとき
						else
						{
							showNext = true;
							state.Time--;
						}
					}
					else
					{
						// クリックされたとき
						if (isClicked)
						{
							state.Time = command.GetEndTime() - 1;
						}
					}
				}
				else if (state.Command is CommandSetImage)
				{
					var command = state.Command as CommandSetImage;

					var layer = GetLayer(command.Layer);

					// 指定対象が前面の場合
					if (command.Target == TargetType.Fore)
					{
						layer.ForePath = command.Path;
						layer.ForeCenterPosition = command.CenterPosition;
					}
					// 指定対象が背面の場合
					else if (command.Target == TargetType.Back)
					{
						layer.BackPath = command.Path;
						layer.BackCenterPosition = command.CenterPosition;
					}
				}
				else if (state.Command is CommandTransitPosition)
				{
					// 移動

					var command = state.Command as CommandTransitPosition;

					var layer = GetLayer(command.Layer);

					// t runs from 0 to 1 over Time steps; a Time of 0 jumps straight to the
					// target. Example: Time 4 at step 2 gives t 0.5, halfway between the start
					// captured in the state and the target.
					float t = 1.0f;
					if (command.Time > 0)
					{
						t = state.Time / (float)command.Time;
					}

					// From keeps the previous step's position so the view can interpolate within
					// this frame.
					layer.PositionFrom = layer.PositionTo;
					layer.PositionTo = state.Position * (1 - t) + command.Position * t;
				}
				else if (state.Command is CommandTransitLayer)
				{
					// 入れ替え

					var command = state.Command as CommandTransitLayer;

					var layer = GetLayer(command.Layer);

					// Fade rises from 0 to 1, shifting weight from the fore image to the back
					// image (see AssignCommands).
					if (command.Time > 0)
					{
						var t = state.Time / (float)command.Time;

						layer.FadeFrom = layer.FadeTo;
						layer.FadeTo = t;
					}
					else
					{
						layer.FadeFrom = 1.0f;
						layer.FadeTo = 1.0f;
					}

					// On the last step the images swap slots and the fades are inverted, so the
					// same picture stays on screen. With Time 2, the final 0.5→1 becomes 0.5→0 on
					// the new fore image. With Time 0, both fades become 0, showing the former
					// back image fully as fore.
					if (state.Time == command.Time)
					{
						var backPath = layer.BackPath;
						var backCenterPosition = layer.BackCenterPosition;
						layer.BackPath = layer.ForePath;
						layer.BackCenterPosition = layer.ForeCenterPosition;
						layer.ForePath = backPath;
						layer.ForeCenterPosition = backCenterPosition;

						layer.FadeFrom = 1.0f - layer.FadeFrom;
						layer.FadeTo = 1.0f - layer.FadeTo;
					}
				}
				else if (state.Command is CommandSetMoon)
				{
					var command = state.Command as CommandSetMoon;
					moonNumber = command.MoonNumber;
				}

				// Moving Time past GetEndTime completes the state, so a zero-length command runs
				// exactly once.
				state.Time++;
			}
		}

		/// <summary>
		/// Alpha is 255 times the fade: the back image uses the fade and the fore image uses one
		/// minus it. An image is skipped when its alpha is zero at both ends or its path is empty.
		/// Both images share the layer's positions, and back is added before fore within each
		/// layer.
		/// </summary>
		public void AssignCommands(FieldToViewCommand command)
		{
			command.IsConversationMode = true;
			command.ConversationName = name;
			command.ConversationMessage = message;
			command.ConversationShowNext = showNext;
			command.ConversationMoon = moonNumber;

			foreach (var layer in layers)
			{
				// 背面
				if (layer.FadeFrom != 0.0 || layer.FadeTo != 0.0)
				{
					if (!string.IsNullOrEmpty(layer.BackPath))
					{
						var imageCommand = game.RecycledImageCommands.PopBuffer();
						imageCommand.Path = layer.BackPath;
						imageCommand.CenterPosition = layer.BackCenterPosition;
						imageCommand.ColorFrom = new Color(255, 255, 255, (byte)(255 * layer.FadeFrom));
						imageCommand.ColorTo = new Color(255, 255, 255, (byte)(255 * layer.FadeTo));
						imageCommand.PositionFrom = layer.PositionFrom;
						imageCommand.PositionTo = layer.PositionTo;

						command.ConversationImageCommands.Add(imageCommand);
					}
				}

				// 前面
				if (layer.FadeFrom != 1.0 || layer.FadeTo != 1.0)
				{
					if (!string.IsNullOrEmpty(layer.ForePath))
					{
						var imageCommand = game.RecycledImageCommands.PopBuffer();
						imageCommand.Path = layer.ForePath;
						imageCommand.CenterPosition = layer.ForeCenterPosition;
						imageCommand.ColorFrom = new Color(255, 255, 255, (byte)(255 * (1.0f - layer.FadeFrom)));
						imageCommand.ColorTo = new Color(255, 255, 255, (byte)(255 * (1.0f - layer.FadeTo)));
						imageCommand.PositionFrom = layer.PositionFrom;
						imageCommand.PositionTo = layer.PositionTo;

						command.ConversationImageCommands.Add(imageCommand);
					}
				}
			}
		}

		/// <summary>
		/// A negative index clamps to 0, and the list grows to reach the index, so any layer number
		/// a command uses exists. For example, index 2 on an empty list adds three layers.
		/// </summary>
		Layer GetLayer(int index)
		{
			if (index < 0) index = 0;

			if (index >= layers.Count)
			{
				for (int i = layers.Count; i <= index; i++)
				{
					layers.Add(new Layer());
				}
			}

			return layers[index];
		}

		/// <summary>
		/// Reads an int count, then for each command an int type followed by its fields in the
		/// order below; fields carry no tags, so the layout must match the writer exactly.
		/// </summary>
		public static Command[] LoadCommands(byte[] data)
		{
			var buffer = new Utils.BufferImporter(data, 0);

			var commands = new List<Command>();

			var commandCount = buffer.ImportAsInt();
			for (int i = 0; i < commandCount; i++)
			{
				var commandType = (CommandType)buffer.ImportAsInt();

				if (commandType == CommandType.Sync)
				{
					var command = new CommandSync();
					commands.Add(command);
				}
				else if (commandType == CommandType.ShowMessage)
				{
					var command = new CommandShowMessage();
					command.Name = buffer.ImportAsString();
					command.Message = buffer.ImportAsString();
					commands.Add(command);
				}
				else if (commandType == CommandType.SetImage)
				{
					var command = new CommandSetImage();
					command.Layer = buffer.ImportAsInt();
					command.Target = (TargetType)buffer.ImportAsInt();
					command.CenterPosition = (ImageCommand.CenterPositionType)buffer.ImportAsInt();
					command.Path = buffer.ImportAsString();
					commands.Add(command);
				}
				else if (commandType == CommandType.TransitPosition)
				{
					var command = new CommandTransitPosition();
					command.Layer = buffer.ImportAsInt();
					command.Position.X = buffer.ImportAsFloat();
					command.Position.Y = buffer.ImportAsFloat();
					command.Time = buffer.ImportAsInt();
					commands.Add(command);
				}
				else if (commandType == CommandType.TransitLayer)
				{
					var command = new CommandTransitLayer();
					command.Layer = buffer.ImportAsInt();
					command.Time = buffer.ImportAsInt();
					commands.Add(command);
				}
				else if (commandType == CommandType.SetMoon)
				{
					var command = new CommandSetMoon();
					command.MoonNumber = buffer.ImportAsInt();
					commands.Add(command);
				}
			}

			return commands.ToArray();
		}

		/// <summary>
		/// Per-layer picture: two image slots plus fade and position ranges for the current step.
		/// Fade 0 shows only the fore image; fade 1 shows only the back image.
		/// </summary>
		class Layer
		{
			public string ForePath = string.Empty;
			public string BackPath = string.Empty;
			public ImageCommand.CenterPositionType ForeCenterPosition;
			public ImageCommand.CenterPositionType BackCenterPosition;
			public float FadeFrom;
			public float FadeTo;
			public Vector2DF PositionFrom;
			public Vector2DF PositionTo;
		}

		/// <summary>
		/// Runtime progress of one command. Time is a step counter starting at 0. For
		/// TransitPosition, Position holds the layer's position when the state was created and
		/// serves as the interpolation start.
		/// </summary>
		class CommandState
		{
			public Command Command
			{
				get;
				private set;
			}

			public int Time
			{
				get;
				set;
			}

			public Vector2DF Position
			{
				get;
				set;
			}

			public CommandState(Command command, Conversation conversation)
			{
				this.Command = command;
				Time = 0;

				if (command is CommandTransitPosition)
				{
					var commandPos = command as CommandTransitPosition;
					var layer = conversation.GetLayer(commandPos.Layer);
					this.Position = layer.PositionTo;
				}
			}

			/// <summary>
			/// Completed once Time exceeds the end time, so a command with end time N runs N+1
			/// steps.
			/// </summary>
			public bool IsCompleted()
			{
				return Time > Command.GetEndTime();
			}
		}

		/// <summary>
		/// GetEndTime is the last step index at which a state still runs.
		/// </summary>
		public class Command
		{
			public virtual int GetEndTime()
			{
				return 0;
			}
		}
		
		public class CommandSync : Command
		{
			public override int GetEndTime()
			{
				return 0;
			}
		}

		public class CommandShowMessage : Command
		{
			public string Name = string.Empty;
			public string Message = string.Empty;

			public override int GetEndTime()
			{
				// The text length sets the steps, one character per step; an empty message ends at
				// 0 and waits for a click at once.
				if (Message == string.Empty) return 0;
				return Message.Length;
			}
		}

		public class CommandSetImage : Command
		{
			public TargetType Target;
			public int Layer;
			public string Path = string.Empty;
			public ImageCommand.CenterPositionType CenterPosition;

			public override int GetEndTime()
			{
				return 0;
			}
		}

		public class CommandTransitPosition : Command
		{
			public int Layer;
			public Vector2DF Position;
			public int Time;

			public override int GetEndTime()
			{
				return Time;
			}
		}

		public class CommandTransitLayer : Command
		{
			public int Layer;
			public int Time;

			public override int GetEndTime()
			{
				return Time;
			}
		}

		public class CommandSetMoon : Command
		{
			public int MoonNumber;

			public override int GetEndTime()
			{
				return 0;
			}
		}
	}
}
