/*
 * On its first update, the logo scene places every image of UI/Logo.aip on one layer at its
 * packaged position. It then counts updates and fades to the Title scene.
 */
using ace;

namespace thrts3.Scene
{
    class Logo : ace.Scene
    {
        ImagePackage package;


        class Layer : Layer2D
        {
        }

        Layer layer;

        protected override void OnUpdateForTheFirstTime()
        {
            layer = new Layer();

            package = Engine.Graphics.CreateImagePackage("UI/Logo.aip");

            for (int i = 0; i < package.ImageCount; i++)
            {
                var image = package.GetImage(i);
                var area = package.GetImageArea(i);
                var name = package.GetImageName(i);

                var textureObject2D = new TextureObject2D();
                textureObject2D.Texture = image;
                textureObject2D.Position = new Vector2DF(area.X, area.Y);

                layer.AddObject(textureObject2D);
            }

            AddLayer(layer);
        }

        int time = 0;

        protected override void OnUpdated()
        {
            // Equality fires the change only once: time passes 60 and keeps growing, so later
            // updates never match again.
            if (time == 60)
            {
                Engine.ChangeSceneWithTransition(new Title(), new TransitionFade(0.5f, 0.5f));
            }

            time++;
        }
    }
}
