/*
 * Builds the ground as a terrain of GridWidthCount by GridHeightCount cells with surfaces named
 * Glass1 and SoilMud1, centred at half the grid extent on X and Z. DrawTerrain reads a row-major
 * tile list and paints random SoilMud1 circles over Plain and Tree tiles, with extra circles
 * around trees. SetViewingArea uploads one byte per cell into a texture that the material block
 * exposes as g_viewingTexture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ace;

namespace thrts3.Renderer
{
    /// <summary>
    /// 地面を表す。
    /// </summary>
    public class Map : TerrainObject3D
    {
        /// <summary>
        /// Set once in the constructor; holds the viewing texture and its blur offset.
        /// </summary>
        MaterialPropertyBlock block;

        /// <summary>
        /// One R8 texel per grid cell, so its size must match the byte array given to
        /// SetViewingArea.
        /// </summary>
        Texture2D viewingAreaTexture;

        /// <summary>
        /// 横幅のマス目を取得、または設定する。
        /// </summary>
        public int GridWidthCount { get; private set; }

        /// <summary>
        /// 縦幅のマス目を取得、または設定する。
        /// </summary>
        public int GridHeightCount { get; private set; }

        Terrain3D terrain;

        public Map(int gridWidthCount, int gridHeightCount)
        {
            this.GridWidthCount = gridWidthCount;
            this.GridHeightCount = gridHeightCount;

            this.terrain = Engine.Graphics.CreateTerrain3D();
            this.terrain.New(Define.GridSize, gridWidthCount, gridHeightCount);

            {
                string filepath = "thrts3/Surface/Grass1";
                // The surface is registered as "Glass1"; DrawTerrain looks up only "SoilMud1" by
                // name.
                this.terrain.AddSurface("Glass1", 256.0f, filepath + "_DI.png", filepath + "_NO.png", filepath + "_SP.png");
            }

            {
                string filepath = "thrts3/Surface/SoilMud1";
                this.terrain.AddSurface("SoilMud1", 256.0f, filepath + "_DI.png", filepath + "_NO.png", filepath + "_SP.png");
            }

            this.terrain.SetMaterial(0, Shader.MapMaterial);

            // 地形を設定する。
            this.SetTerrain(this.terrain);

            // 座標を設定する。
            Position = new Vector3DF(
                Define.GridSize * this.GridWidthCount / 2.0f,
                0,
                Define.GridSize * this.GridHeightCount / 2.0f);

            viewingAreaTexture = Engine.Graphics.CreateEmptyTexture2D(GridWidthCount, GridHeightCount, TextureFormat.R8_UNORM);

            block = Engine.Graphics.CreateMaterialPropertyBlock();
            block.SetTexture2D("g_viewingTexture", viewingAreaTexture);
            block.SetTextureFilterType("g_viewingTexture", TextureFilterType.Linear);
            // The offset is half the reciprocal of the mean grid count; a 256 by 256 grid gives 1
            // / 256 / 2 ≈ 0.00195.
            block.SetFloat("blurOffset", 1.0f / ((float)(GridWidthCount + GridHeightCount) / 2.0f) / 2);
            SetMaterialPropertyBlock(block);
        }

        /// <summary>
        /// 地形を描画する。
        /// </summary>
        public void DrawTerrain(IList<MapTipType> maptips, int widthCount, int heightCount)
        {
            // maptips is read row-major as x + y * widthCount and must hold at least widthCount *
            // heightCount entries; both arrays start at zero.
            float[] tips = new float[widthCount * heightCount];
            float[] trees = new float[widthCount * heightCount];

            int y, x;

            for (y = 0; y < heightCount; y++)
            {
                for (x = 0; x < widthCount; x++)
                {
                    // Plain and Tree tiles count as open ground that may receive soil circles.
                    if (maptips[x + y * widthCount] == MapTipType.Plain || maptips[x + y * widthCount] == MapTipType.Tree)
                    {
                        tips[x + y * widthCount] = 1.0f;
                    }
                }
            }

            for (y = 0; y < heightCount; y++)
            {
                for (x = 0; x < widthCount; x++)
                {
                    if (maptips[x + y * widthCount] == MapTipType.Tree)
                    {
                        trees[x + y * widthCount] = 1.0f;
                    }
                }
            }

            // ぼかしフィルタをtreesにかける。
            {
                // Dilates the tree mask: a cell becomes 1 when any tree lies within two cells in
                // both directions, clipped at the edges, so one tree at (10, 10) marks the 25
                // cells from (8, 8) to (12, 12).
                float[] buf = new float[widthCount * heightCount];
                int y1, x1;

                for (y1 = 0; y1 < heightCount; y1++)
                {
                    for (x1 = 0; x1 < widthCount; x1++)
                    {
                        // found stops the window search at the first tree, since one hit settles
                        // the cell.
                        bool found = false;
                        for (int yj = -2; yj <= 2 && !found; yj++)
                        {
                            for (int xj = -2; xj <= 2 && !found; xj++)
                            {
                                if (x1 + xj >= 0 && x1 + xj < widthCount &&
                                y1 + yj >= 0 && y1 + yj < heightCount)
                                {
                                    if (trees[(x1 + xj) + (y1 + yj) * widthCount] == 1.0f)
                                    {
                                        buf[x1 + y1 * widthCount] = 1.0f;
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Writing into a separate buffer keeps newly marked cells from spreading the mask
                // further within the same pass.
                trees = buf;
            }

            // 座標リストを作る。
            List<Vector2DI> tileVecs = new List<Vector2DI>();
            List<Vector2DI> treeVecs = new List<Vector2DI>();
            int y2, x2;
            for (y2 = 0; y2 < heightCount; y2++)
            {
                for (x2 = 0; x2 < widthCount; x2++)
                {
                    if (tips[x2 + y2 * widthCount] > 0.0f)
                    {
                        tileVecs.Add(new Vector2DI(x2, y2));
                    }

                    if (trees[x2 + y2 * widthCount] > 0.0f)
                    {
                        treeVecs.Add(new Vector2DI(x2, y2));
                    }
                }
            }

            // パラメータ
            float factor = widthCount * heightCount / 256.0f / 256.0f;

            // 作る荒野の大きさ
            Random rand = new Random();
            // The circle count scales with area against 256 by 256: 256×256 gives 2000 circles,
            // 128×128 gives factor 0.25 and 500; Random is unseeded, so each call paints a
            // different pattern.
            int targetFoundIndex = terrain.GetSurfaceIndex("SoilMud1");
            for (int c = 0; c < (int)(2000 * factor); c++)
            {
                // If the count is above zero while no tile is Plain or Tree, tileVecs is empty and
                // this index throws.
                var mapTipVec = tileVecs[rand.Next(tileVecs.Count)];
                // Example: tile (10, 5) gives px = 160 − 2048 plus up to ±8, so between −1896 and
                // −1880; the radius pr ranges from 20 to 70.
                float px = (mapTipVec.X * 16.0f) - 2048 + ((float)rand.NextDouble() - 0.5f) * 16;
                float py = (mapTipVec.Y * 16.0f) - 2048 + ((float)rand.NextDouble() - 0.5f) * 16;
                float pr = (float)rand.NextDouble() * 50 + 20.0f;

                terrain.AssignSurfaceWithCircle(targetFoundIndex, px, py, pr, 255, 1.0f);
            }

            // 木の周囲を荒野にする。
            if (treeVecs.Count > 0)
            {
                int targetFoundIndex2 = terrain.GetSurfaceIndex("SoilMud1");
                // Four circles per dilated tree cell, each centred on a randomly picked cell, so
                // some cells may get several and others none.
                for (int c = 0; c < (treeVecs.Count * 4); c++)
                {
                    var treeVec = treeVecs[rand.Next(treeVecs.Count)];
                    float px = (treeVec.X * 16.0f) - 2048 + ((float)rand.NextDouble() - 0.5f) * 16;
                    float py = (treeVec.Y * 16.0f) - 2048 + ((float)rand.NextDouble() - 0.5f) * 16;
                    float pr = (float)rand.NextDouble() * 50 + 20.0f;

                    terrain.AssignSurfaceWithCircle(targetFoundIndex2, px, py, pr, 255, 1.0f);
                }
            }
        }

        /// <summary>
        /// The size checks throw unless the data matches the grid, and data must hold at least
        /// width * height bytes with a first element to pin.
        /// </summary>
        public unsafe void SetViewingArea(byte[] data, int width, int height)
        {
            if (width != GridWidthCount) throw new Exception();
            if (height != GridHeightCount) throw new Exception();

            TextureLockInfomation info = new TextureLockInfomation();
            // When Lock fails nothing is copied and the old viewing data stays.
            if (viewingAreaTexture.Lock(ref info))
            {
                fixed (byte* ptr_ = &data[0])
                {
                    var dst = (byte*)info.Pixels.ToPointer();
                    var src = ptr_;

                    // Copies width * height bytes straight into the locked pixels, one byte per
                    // cell in data's order.
                    Unmanaged.CopyMemory((IntPtr)dst, (IntPtr)src, width * height);
                }

                // Unlocked only inside the success branch, so a failed lock is never unlocked.
                viewingAreaTexture.Unlock();
            }
        }
    }
}
