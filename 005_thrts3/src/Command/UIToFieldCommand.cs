using System.Collections.Generic;
using thrts3.Utils;

namespace thrts3.Command
{
	/// <summary>
	/// One order from a player's UI to the field. It is sent to every player and replayed, so
	/// Serialize and Deserialize carry every field in the same order.
	/// </summary>
	class UIToFieldCommand : IResettable
	{
		public UIToFieldCommandType Type;

		/// <summary>
		/// IDs of the objects the order is given to.
		/// </summary>
		public List<int> Objects = new List<int>();

		/// <summary>
		/// Field position on the ground plane: X is field X, Y is field Z.
		/// </summary>
		public ace.Vector2DF Position;

		public bool IsShiftPressed;

		public ObjectType TargetObjectType;
		public int TargetObjectID;

		/// <summary>
		/// Index of the player who sent a ping.
		/// </summary>
		public int SenderIndex;

		/// <summary>
		/// The object whose button was pressed, and the button's slot.
		/// </summary>
		public ObjectType ObjectType;
		public int ObjectID;
		public int ButtonIndex;

		/// <summary>
		/// Grid cell of a building to construct.
		/// </summary>
		public ace.Vector2DI BuildingPosition;

		public void Reset()
		{
			this.Type = UIToFieldCommandType.None;
			this.Objects.Clear();
			this.Position = new ace.Vector2DF();
			this.IsShiftPressed = false;
			this.TargetObjectType = ObjectType.Unit;
			this.TargetObjectID = 0;
			this.SenderIndex = 0;
			this.ObjectType = ObjectType.Unit;
			this.ObjectID = 0;
			this.ButtonIndex = 0;
			this.BuildingPosition = new ace.Vector2DI();
		}

		/// <summary>
		/// Clears the buffer and writes this command into it.
		/// </summary>
		public void Serialize(List<byte> buffer)
		{
			var exporter = new BufferExporter();

			exporter.Export((int)this.Type);
			exporter.Export(this.Objects.Count);
			foreach (var id in this.Objects)
			{
				exporter.Export(id);
			}
			exporter.Export(this.Position.X);
			exporter.Export(this.Position.Y);
			exporter.Export(this.IsShiftPressed);
			exporter.Export((int)this.TargetObjectType);
			exporter.Export(this.TargetObjectID);
			exporter.Export(this.SenderIndex);
			exporter.Export((int)this.ObjectType);
			exporter.Export(this.ObjectID);
			exporter.Export(this.ButtonIndex);
			exporter.Export(this.BuildingPosition.X);
			exporter.Export(this.BuildingPosition.Y);

			buffer.Clear();
			buffer.AddRange(exporter.GetBuffer());
		}

		/// <summary>
		/// Reads a command written by Serialize, starting at offset.
		/// </summary>
		public void Deserialize(byte[] buffer, int offset)
		{
			var importer = new BufferImporter(buffer, offset);

			this.Type = (UIToFieldCommandType)importer.ImportAsInt();
			this.Objects.Clear();
			var count = importer.ImportAsInt();
			for (int i = 0; i < count; i++)
			{
				this.Objects.Add(importer.ImportAsInt());
			}
			this.Position.X = importer.ImportAsFloat();
			this.Position.Y = importer.ImportAsFloat();
			this.IsShiftPressed = importer.ImportAsBool();
			this.TargetObjectType = (ObjectType)importer.ImportAsInt();
			this.TargetObjectID = importer.ImportAsInt();
			this.SenderIndex = importer.ImportAsInt();
			this.ObjectType = (ObjectType)importer.ImportAsInt();
			this.ObjectID = importer.ImportAsInt();
			this.ButtonIndex = importer.ImportAsInt();
			this.BuildingPosition.X = importer.ImportAsInt();
			this.BuildingPosition.Y = importer.ImportAsInt();
		}
	}
}
