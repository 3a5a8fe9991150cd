using System;
using System.Runtime.InteropServices;

namespace RTS.swig {

	/// <summary>
	/// The minimap (behind swig.Minimap): layers the game writes in grid cells, composed into an
	/// RGBA image of Width x Height pixels, row-major. The game writes every unit and building of
	/// every faction, so the fog of the player given to StartUpdate filters them at write time:
	/// units only where shown, buildings only where searched.
	/// </summary>
	internal class CoreMinimap : CoreHandle {
		readonly CoreMap map;
		public readonly int Width, Height;

		/// <summary>
		/// Colours per pixel as 0x01RRGGBB; 0 is nothing written.
		/// </summary>
		readonly int[] baseLayer, fixedLayer, movableLayer, selectedLayer;
		readonly IntPtr image, selectedImage;
		int player;

		public CoreMinimap(CoreMap map, int width, int height) {
			this.map = map;
			Width = width;
			Height = height;
			baseLayer = new int[width * height];
			fixedLayer = new int[width * height];
			movableLayer = new int[width * height];
			selectedLayer = new int[width * height];
			image = Marshal.AllocHGlobal(width * height * 4);
			selectedImage = Marshal.AllocHGlobal(width * height * 4);
			Compose();
		}

		/// <summary>
		/// Fills the pixels a grid rectangle covers, at least one pixel each way.
		/// </summary>
		void Fill(int[] layer, int gx, int gy, int w, int h, byte r, byte g, byte b) {
			int x0 = gx * Width / map.W, y0 = gy * Height / map.H;
			int x1 = Math.Max(x0 + 1, (int)Math.Ceiling((gx + w) * (double)Width / map.W));
			int y1 = Math.Max(y0 + 1, (int)Math.Ceiling((gy + h) * (double)Height / map.H));
			for(int y = Math.Max(y0, 0); y < Math.Min(y1, Height); y++) {
				for(int x = Math.Max(x0, 0); x < Math.Min(x1, Width); x++) {
					layer[x + y * Width] = 0x1000000 | r << 16 | g << 8 | b;
				}
			}
		}

		public void WriteBase(int gx, int gy, int w, int h, byte r, byte g, byte b) {
			lock(map.Sync) {
				Fill(baseLayer, gx, gy, w, h, r, g, b);
			}
		}

		public void WriteFixed(int gx, int gy, int w, int h, byte r, byte g, byte b) {
			lock(map.Sync) {
				if(map.IsArea(false, player, gx, gy, gx, gy)) {
					Fill(fixedLayer, gx, gy, w, h, r, g, b);
				}
			}
		}

		public void WriteMovable(int gx, int gy, int w, int h, byte r, byte g, byte b) {
			lock(map.Sync) {
				if(map.IsArea(true, player, gx, gy, gx, gy)) {
					Fill(movableLayer, gx, gy, w, h, r, g, b);
				}
			}
		}

		public void WriteSelected(int gx, int gy, int w, int h, byte r, byte g, byte b) {
			lock(map.Sync) {
				Fill(selectedLayer, gx, gy, w, h, r, g, b);
			}
		}

		public void ClearBase() {
			lock(map.Sync) {
				Array.Clear(baseLayer, 0, baseLayer.Length);
			}
		}

		public void ClearSelected() {
			lock(map.Sync) {
				Array.Clear(selectedLayer, 0, selectedLayer.Length);
			}
		}

		/// <summary>
		/// Starts a redraw of the objects for a player. Nothing is cached per player, so a change of
		/// player (isResetted) needs nothing more.
		/// </summary>
		public void StartUpdate(int playerIndex, bool isResetted) {
			lock(map.Sync) {
				player = playerIndex;
				Array.Clear(fixedLayer, 0, fixedLayer.Length);
				Array.Clear(movableLayer, 0, movableLayer.Length);
			}
		}

		/// <summary>
		/// Composes the image: black where never seen, the ground (half as bright where not in view
		/// now), then buildings, then units.
		/// </summary>
		public void Compose() {
			lock(map.Sync) {
				WriteImage(image, i => {
					if(movableLayer[i] != 0 || fixedLayer[i] != 0) {
						return movableLayer[i] != 0 ? movableLayer[i] : fixedLayer[i];
					}
					int gx = i % Width * map.W / Width, gy = i / Width * map.H / Height;
					if(player >= map.Players || !map.IsArea(false, player, gx, gy, gx, gy)) {
						return 0;
					}
					return map.IsArea(true, player, gx, gy, gx, gy) ? baseLayer[i] : baseLayer[i] >> 1 & 0x7F7F7F;
				});
			}
		}

		/// <summary>
		/// Writes each pixel as the bytes R, G, B, 255.
		/// </summary>
		void WriteImage(IntPtr target, Func<int, int> color) {
			for(int i = 0; i < Width * Height; i++) {
				int c = color(i);
				Marshal.WriteInt32(target, i * 4, (c >> 16 & 0xFF) | (c & 0xFF00) | (c & 0xFF) << 16 | unchecked((int)0xFF000000));
			}
		}

		/// <summary>
		/// The composed image, or the selected-objects overlay (written out on each call).
		/// </summary>
		public IntPtr GetImage(bool selected) {
			if(!selected) {
				return image;
			}
			lock(map.Sync) {
				WriteImage(selectedImage, i => selectedLayer[i]);
				return selectedImage;
			}
		}

		public void Destroy() {
			lock(map.Sync) {
				Marshal.FreeHGlobal(image);
				Marshal.FreeHGlobal(selectedImage);
			}
		}
	}

}
