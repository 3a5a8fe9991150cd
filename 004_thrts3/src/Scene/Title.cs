/*
 * The title scene has one layer that starts looping music and lays out images from UI/Title.aip by
 * name. Two buttons drive it: Story builds the first story mission as an offline two-player game
 * scene and fades into it, and Exit stops the music and closes the engine. Each Button polls the
 * mouse on every update, switching to its hover image inside its area and raising Click on a
 * left-button push.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ace;


namespace thrts3.Scene
{
    class Title : ace.Scene
    {
        protected override void OnUpdateForTheFirstTime()
        {
            AddLayer(new Layer());
        }

        class Layer : Layer2D
        {
            /// <summary>
            /// The package must hold images named Base, Story, Story_Over, Exit, Exit_Over and
            /// Logo, because each lookup by name below is dereferenced without a null check.
            /// </summary>
            ImagePackage package;

            public Layer()
            {
                // Bgm
                        var bgm = Engine.Sound.CreateSoundSource("BGM/Title.ogg", false);
                bgm.IsLoopingMode = true;
                // Looping restarts at the 29.0 point of the track rather than at its start.
                bgm.LoopStartingPoint = 29.0f;
                // Both click handlers capture this id to fade or stop this same playback.
                var bgmID = Engine.Sound.Play(bgm);
                package = Engine.Graphics.CreateImagePackage("UI/Title.aip");
                var imgList = new List<Image>();

                // Copies each packaged image with its area and name, so the code below can find
                // images by name.
                for (int i = 0; i < package.ImageCount; i++)
                {

                    var img = new Image();
                    img.Img = package.GetImage(i);
                    img.Area = package.GetImageArea(i);
                    img.Name = package.GetImageName(i);

                    imgList.Add(img);
                }

                // FirstOrDefault takes the first image with this name, so a later duplicate name
                // is ignored.
                var baseImg = imgList.FirstOrDefault(e => (e.Name == "Base"));

                var architectureObject_base = new TextureObject2D();
                architectureObject_base.Position = new ace.Vector2DF(baseImg.Area.X, baseImg.Area.Y);
                architectureObject_base.Texture = baseImg.Img;

                AddObject(architectureObject_base);

                //Gameスタートボタン
                var gameImg = imgList.FirstOrDefault(e => (e.Name == "Story"));
                var gameImgOver = imgList.FirstOrDefault(e => (e.Name == "Story_Over"));

                var architectureObject_game = new TextureObject2D();
                architectureObject_game.Position = new ace.Vector2DF(gameImg.Area.X, gameImg.Area.Y);
                architectureObject_game.Texture = gameImg.Img;


                // The mouse area is the normal image's area, while each texture keeps its own
                // position, so the hover image may sit at a different offset.
                var gameButton = new Button(gameImg.Area,
                                                gameImg.Img, new Vector2DF(gameImg.Area.X, gameImg.Area.Y),
                                                gameImgOver.Img, new Vector2DF(gameImgOver.Area.X, gameImgOver.Area.Y));
                AddObject(gameButton);

                gameButton.Click +=
                () =>
                {
                    // シーン移行
                    Engine.Sound.FadeOut(bgmID, 0.5f);

                    InitializationParameter param = new InitializationParameter();
                    // Matches RunStory with stage 1, so the mission name becomes
                    // thrts3.Story.Main01.
                    param.Mission = "thrts3.Story.Main" + 1.ToString("00");
                    param.TheNumberOfTeam = 2;
                    param.PlayerParameters = new InitializationParameter.PlayerParameter[2];
                    param.PlayerParameters[0] = new InitializationParameter.PlayerParameter();
                    param.PlayerParameters[0].Name = "プレイヤー1";
                    param.PlayerParameters[0].Faction = "thrts3.Parameter.Faction.Heroine";
                    param.PlayerParameters[0].Team = 0;
                    param.PlayerParameters[0].IsHuman = true;
                    param.PlayerParameters[1] = new InitializationParameter.PlayerParameter();
                    param.PlayerParameters[1].Name = "プレイヤー2";
                    param.PlayerParameters[1].Faction = "thrts3.Parameter.Faction.Heroine";
                    param.PlayerParameters[1].Team = 1;

                    var asm1 = System.Reflection.Assembly.LoadFrom("thrts3System.dll");
                    var renderSettings = new Renderer.RenderSettings()
                    {
                        LightweightMode = Settings.LightweightMode,
                        LightBloom = Settings.LightBloom,
                        AO = Settings.AO,
                        MinimumObjects = Settings.MinimumObjects
                    };

                    // Builds the game as a scene of this engine instead of calling Main.Run, so it
                    // can be entered with a fade.
                    var scene = Main.CreateScene(renderSettings, new thrts3.Network.ConnectorForOffline(), 0, param, new System.Reflection.Assembly[] { asm1 });
                    Engine.ChangeSceneWithTransition(scene, new TransitionFade(0.5f, 0.5f));

                    // Buttons are disabled after the change is requested, so further pushes during
                    // the fade cannot start a second scene or close the engine.
                    foreach (Button button in Objects.OfType<Button>())
                    {
                        button.IsEnabled = false;
                    }
                };

                //Exitボタン
                var exitImg = imgList.FirstOrDefault(e => (e.Name == "Exit"));
                var exitImgOver = imgList.FirstOrDefault(e => (e.Name == "Exit_Over"));

                var architectureObject_exit = new TextureObject2D();
                architectureObject_exit.Position = new ace.Vector2DF(exitImg.Area.X, exitImg.Area.Y);
                architectureObject_exit.Texture = exitImg.Img;


                var exitButton = new Button(exitImg.Area,
                                                exitImg.Img, new Vector2DF(exitImg.Area.X, exitImg.Area.Y),
                                                exitImgOver.Img, new Vector2DF(exitImgOver.Area.X, exitImgOver.Area.Y));
                AddObject(exitButton);

                exitButton.Click +=
                () =>
                {
                    // Stops the music first, then closes the engine.
                    Engine.Sound.Stop(bgmID);
                    Engine.Close();
                };

                var tmpImag = imgList.FirstOrDefault(e => (e.Name == "Logo"));
                var logoImg = new TextureObject2D();
                logoImg.Position = new ace.Vector2DF(tmpImag.Area.X, tmpImag.Area.Y);
                logoImg.Texture = tmpImag.Img;

                AddObject(logoImg);

            }

            /// <summary>
            /// A texture that tracks the mouse itself, switching each update between a normal and a
            /// hover texture, each with its own position.
            /// </summary>
            public class Button : TextureObject2D
            {
                RectI mouseArea;

                Texture2D image;
                Vector2DF imagePos;

                Texture2D imageOver;
                Vector2DF imagePosOver;

                public bool IsEnabled = true;

                public Button(RectI mouseArea, Texture2D image, Vector2DF imagePos, Texture2D imageOver, Vector2DF imagePosOver)
                {
                    this.mouseArea = mouseArea;

                    this.image = image;
                    this.imagePos = imagePos;

                    this.imageOver = imageOver;
                    this.imagePosOver = imagePosOver;
                }

                protected override void OnUpdate()
                {
                    var mousePos = Engine.Mouse.Position;
                    // Bounds are strict, so an area at X 100 with Width 200 reacts only for 100 <
                    // x < 300, and the edges count as outside. A disabled button always shows its
                    // normal image.
                    if (
                        mouseArea.X < mousePos.X &&
                        mousePos.X < mouseArea.X + mouseArea.Width &&
                        mouseArea.Y < mousePos.Y &&
                        mousePos.Y < mouseArea.Y + mouseArea.Height
                        && IsEnabled)
                    {
                        Texture = imageOver;
                        Position = imagePosOver;

                        // Push is the state on the update the button goes down, so holding it does
                        // not repeat Click.
                        if (Engine.Mouse.LeftButton.ButtonState == MouseButtonState.Push)
                        {

                            // With no handlers attached, a push only shows the hover image.
                            if (Click != null)
                            {
                                Click();
                            }
                        }
                    }
                    else
                    {
                        Texture = image;
                        Position = imagePos;
                    }
                }

                public event Action Click;
            }

            /// <summary>
            /// One entry per packaged image: its name, its area (used as both position and size)
            /// and its texture.
            /// </summary>
            public class Image
            {
                public String Name;
                public RectI Area;
                public Texture2D Img;
            }
        }
    }
}
