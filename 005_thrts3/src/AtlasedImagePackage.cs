/*
 * Loads one atlas texture and a binary index of named regions, then builds one AtlasedImage per
 * region, all sharing the single texture. Load does its work once per instance, and later calls
 * return at once. Region names must be unique, because Dictionary.Add throws on a duplicate name.
 */
using System;
using System.Collections.Generic;
using ace;

namespace thrts3
{
    class AtlasedImagePackage
    {
        private bool isLoaded = false;

        public Texture2D Image;

        public Dictionary<string, AtlasedImage> Images = new Dictionary<string, AtlasedImage>();

        public void Load( string imagePath, string dataPath )
        {
            if( isLoaded )
            {
                return;
            }

            // The flag is set before any loading, so a load that throws part way still blocks
            // later calls.
            isLoaded = true;

            // 画像の読み込み
            Image = Engine.Graphics.CreateTexture2D( imagePath );

            // データの読み込み
            var file = Engine.File.CreateStaticFile( dataPath );
            var importer = new Utils.BufferImporter( file.Buffer, 0 );

            // Index layout: an int count, then for each region a string name and four ints x, y,
            // width and height, read in that order.
            int imageAmount = importer.ImportAsInt();

            for( int i = 0; i < imageAmount; i++ )
            {
                string name = importer.ImportAsString();

                int x = importer.ImportAsInt();
                int y = importer.ImportAsInt();
                int w = importer.ImportAsInt();
                int h = importer.ImportAsInt();

                var image = new AtlasedImage();

                image.Image = Image;
                image.Src = new RectI( x, y, w, h );
                // UV divides the pixel rectangle by the texture size. For example, x=64 on a
                // 256-pixel-wide texture gives 0.25.
                image.UV = new RectF( x / (float)Image.Size.X, y / (float)Image.Size.Y, w / (float)Image.Size.X, h / (float)Image.Size.Y );

                Images.Add( name, image );
            }
        }
    }
}
