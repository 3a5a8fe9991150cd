/*
 * Draws health bars and team arrow icons over every on-screen unit and building as 2D sprites on
 * top of the 3D field. Each draw pass builds the camera projection once from the field layer's
 * camera values. It then projects a point above each object to pixel coordinates and shrinks the
 * graphics with camera distance. Finally it layers a backing box, frame, fill bar and arrow icon,
 * all at one drawing priority.
 */
using ace;

namespace thrts3.View.Battle
{
    class HpBar : TextureObject2D
    {

        const float FrameThickness = 2.0f;
        static public ace.Color LifeBarNone = new ace.Color(128, 128, 128, 255);
        static public ace.Color LifeBarClay = new ace.Color(206, 38, 38, 255);
        static public ace.Color LifeBarCloth = new ace.Color(0, 211, 255, 255);
        static public ace.Color LifeBarPaper = new ace.Color(0, 200, 0, 255);
        static public ace.Color LifeBarHero = new ace.Color(255, 255, 255, 255);
        static public ace.Color MPBar = new ace.Color(128, 128, 255, 255);

        // 自分
        static public ace.Color LifeBarSelf = new ace.Color(14, 106, 0, 255);
        // 味方
        static public ace.Color LifeBarAlly = new ace.Color(0, 39, 230, 255);
        // 敵
        static public ace.Color LifeBarEnemy = new ace.Color(139, 0, 46, 255);

        static public ace.Color LifeBarBack = new ace.Color(0, 0, 0, 128);

        const float HpBarHeight = 4.0f;

        private World World;

        private UIInformation UI;
        /// <summary>
        /// Drawing priority used by every sprite drawn here; the constructor sets it to 90.
        /// </summary>
        private int HpBarUIPriority;

        Texture2D TeamColorArrow;

        public HpBar(World world)
        {
            World = world;
            TeamColorArrow = Engine.Graphics.CreateTexture2D("UI/Battle/Arrow.png");
            HpBarUIPriority = 90;
        }

        protected override void OnStart()
        {
            
        }
       
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDrawAdditionally()
        {
            FieldLayer field = World.FieldLayer;

            // Built once per draw pass and reused for all objects below.
            Matrix44 cameraProjMat = thrts3.Utils.CameraUtils.CalcCameraProjectionMatrix(
                ref field.CameraFocus, ref field.CameraPosition, ref field.CameraFieldOfView, ref field.CameraZFar, ref field.CameraZNear);
            
            float depth, dist, scale;
            Vector3DF pos3d;
            Vector3DF posScreen;
            Vector2DF posScreen2d;

            foreach (var unit in World.FieldLayer.OnScreenUnits)
            {
                // The anchor is raised by each object's own HpBarHeight, so the bar sits above the
                // model rather than at its base.
                pos3d = unit.Position + new Vector3DF(0, unit.HpBarHeight, 0.0f);
                posScreen = cameraProjMat.Transform3D(pos3d);
                // Maps projected X and Y from -1..1 to a 1280 by 720 pixel space with Y flipped. X
                // -1 gives 0 and X 1 gives 1280; Y 1 gives 0 and Y -1 gives 720, so (0,0) lands at
                // (640,360).
                posScreen2d = new Vector2DF((posScreen.X + 1.0f) * 1280.0f / 2, -(posScreen.Y - 1.0f) * 720.0f / 2);
                depth = posScreen.Z;

                dist = Vector3DF.Distance(field.CameraPosition, pos3d);
                scale = CalcScaleWithDistance(dist);

                DrawHpBar(posScreen2d, depth, scale, unit.Hp, unit.MaxHp);

                int team = unit.Team;
                // Gets the unshifted anchor, because the upward shift inside DrawHpBar only
                // changes DrawHpBar's local copy.
                DrawTeamColorIcon(posScreen2d, scale, team);
            }


           

            // Buildings go through the same projection, scaling and drawing steps as units.
            foreach (var build in World.FieldLayer.OnScreenBuildings)
            {
                pos3d = build.Position + new Vector3DF(0, build.HpBarHeight, 0.0f);
                posScreen = cameraProjMat.Transform3D(pos3d);
                posScreen2d = new Vector2DF((posScreen.X + 1.0f) * 1280.0f / 2, -(posScreen.Y - 1.0f) * 720.0f / 2);
                depth = posScreen.Z;

                dist = Vector3DF.Distance(field.CameraPosition, pos3d);
                scale = CalcScaleWithDistance(dist);

                DrawHpBar(posScreen2d, depth, scale, build.Hp, build.maxHp);

                int team = build.Team;
                DrawTeamColorIcon(posScreen2d, scale, team);
            }

        }

        /// <summary>
        /// Linear shrink with distance: 200 gives 1.0, 1000 gives 1 - 0.8 * 0.4 = 0.68, and 0 gives
        /// 1.08. The scale reaches 0 at a distance of 2700.
        /// </summary>
        private float CalcScaleWithDistance(float distance)
        {
            return 1.0f - (distance / 1000.0f - 0.2f) * 0.4f;
        }

        private void DrawHpBar(Vector2DF pos, float depth, float scale, float hp, float max_hp)
        {
            float hp_dot = 0;
            float mh_dot = 0;

            // Pixels per point of health are 0.4 below 400 max HP and 0.2 from 400 up. A 300-max
            // bar is 120 wide, a 500-max bar is 100 wide, and 150 of 300 HP fills 60.
            if (max_hp < 400)
            {
                hp_dot = hp * 0.4f;
                mh_dot = max_hp * 0.4f;
            }
            else if (max_hp >= 400)
            {
                hp_dot = hp * 0.2f;
                mh_dot = max_hp * 0.2f;
            }
            // Draws nothing unless the projected depth lies within 0 to 1.
            if (1.0f >= depth && depth >= 0.0f)
            {
                // Raises the bar by 15 pixels at scale 1, truncated to whole pixels before it is
                // added.
                pos += new Vector2DF(0, (int)(-15 * scale));

                // Translucent black backing box, 3 pixels wider than the fill span on each side,
                // covering y -5 to HpBarHeight + 1 before scaling.
                this.DrawSpriteAdditionally
                (
                    pos + new Vector2DF((-mh_dot / 2) - 2 - 1, 0 - 4 - 1) * scale,
                    pos + new Vector2DF((mh_dot / 2) + 2 + 1, 0 - 4 - 1) * scale,
                    pos + new Vector2DF((mh_dot / 2) + 2 + 1, HpBarHeight + 1) * scale,
                    pos + new Vector2DF((-mh_dot / 2) - 2 - 1, HpBarHeight + 1) * scale,
                    LifeBarBack, LifeBarBack, LifeBarBack, LifeBarBack,
                    blendMode: AlphaBlendMode.Blend,
                    drawingPriority: HpBarUIPriority
                    );

                // The top strip (y -4..-2) and bottom strip (2..4) leave a 4-pixel-high gap in
                // which the fill is drawn.
                this.DrawSpriteAdditionally
                (
                    pos + new Vector2DF((-mh_dot / 2) - 2, -4) * scale,
                    pos + new Vector2DF((mh_dot / 2) + 2, -4) * scale,
                    pos + new Vector2DF((mh_dot / 2) + 2, -2) * scale,
                    pos + new Vector2DF((-mh_dot / 2) - 2, -2) * scale,
                    LifeBarSelf, LifeBarSelf, LifeBarSelf, LifeBarSelf,
                    blendMode: AlphaBlendMode.Blend,
                    drawingPriority: HpBarUIPriority
                    );

                this.DrawSpriteAdditionally
                    (
                    pos + new Vector2DF((-mh_dot / 2) - 2, 2) * scale,
                    pos + new Vector2DF((mh_dot / 2) + 2, 2) * scale,
                    pos + new Vector2DF((mh_dot / 2) + 2, 4) * scale,
                    pos + new Vector2DF((-mh_dot / 2) - 2, 4) * scale,
                    LifeBarSelf, LifeBarSelf, LifeBarSelf, LifeBarSelf,
                    blendMode: AlphaBlendMode.Blend,
                    drawingPriority: HpBarUIPriority
                    );

                // The left and right posts are 2 pixels wide and sit just outside the 0..mh_dot
                // span, closing the frame.
                this.DrawSpriteAdditionally
                    (
                    pos + new Vector2DF((-mh_dot / 2) - 2, -4) * scale,
                    pos + new Vector2DF((-mh_dot / 2), -4) * scale,
                    pos + new Vector2DF((-mh_dot / 2), 4) * scale,
                    pos + new Vector2DF((-mh_dot / 2) - 2, 4) * scale,
                    LifeBarSelf, LifeBarSelf, LifeBarSelf, LifeBarSelf,
                    blendMode: AlphaBlendMode.Blend,
                    drawingPriority: HpBarUIPriority
                    );

                this.DrawSpriteAdditionally
                    (
                    pos + new Vector2DF((mh_dot / 2), -4) * scale,
                    pos + new Vector2DF((mh_dot / 2) + 2, -4) * scale,
                    pos + new Vector2DF((mh_dot / 2) + 2, 4) * scale,
                    pos + new Vector2DF((mh_dot / 2), 4) * scale,
                    LifeBarSelf, LifeBarSelf, LifeBarSelf, LifeBarSelf,
                    blendMode: AlphaBlendMode.Blend,
                    drawingPriority: HpBarUIPriority
                    );

                // The fill starts at the left inner edge and extends right by hp_dot. It covers
                // the full inner width only when hp equals max_hp.
                this.DrawSpriteAdditionally
                    (
                        pos + new Vector2DF((-mh_dot / 2), -2) * scale,
                        pos + new Vector2DF((-mh_dot / 2) + hp_dot, -2) * scale,
                        pos + new Vector2DF((-mh_dot / 2) + hp_dot, 2) * scale,
                        pos + new Vector2DF((-mh_dot / 2), 2) * scale,
                        LifeBarHero, LifeBarHero, LifeBarHero, LifeBarHero,
                        blendMode: AlphaBlendMode.Blend,
                        drawingPriority: HpBarUIPriority
                        );
            }
            
            return;
       
        }

        private void DrawTeamColorIcon(Vector2DF pos, float scale, int team)
        {
            // Team is used directly as an index into Config.PlayerColors, so it must be a valid
            // index there.
            Color color = Config.PlayerColors[team];
            int alpha = 0;
            // With alpha at 0, each channel passes through unchanged before being cast back to
            // byte.
            ace.Color teamColor = new ace.Color((byte)(color.R - alpha), (byte)(color.G - alpha), (byte)(color.B - alpha), color.A);

            float size = 13.0f;
            float y = FrameThickness;
            // At scale 1 the icon centre sits 2 + FrameThickness - 6.5 = -2.5 pixels from the
            // anchor, so the 13-pixel square spans y -9 to 4.
            Vector2DF p = pos + new Vector2DF(0, (2.0f + y - size / 2) * scale);
            // The 0..1 texture coordinates map the whole arrow texture onto the square, tinted by
            // the team color.
            this.DrawSpriteAdditionally(
                p + new Vector2DF(-size / 2, -size / 2) * scale,
                p + new Vector2DF(size / 2, -size / 2) * scale,
                p + new Vector2DF(size / 2, size / 2) * scale,
                p + new Vector2DF(-size / 2, size / 2) * scale,
                teamColor, teamColor, teamColor, teamColor,
                new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                TeamColorArrow, AlphaBlendMode.Blend,
                drawingPriority: HpBarUIPriority
                );
        }


    }
}
