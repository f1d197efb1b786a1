// Stand-in for the Unity engine (UnityEngine): Texture2D, an RGBA image in memory (blank until pixels are read from the blank screen).
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        int mWidth;
        int mHeight;
        // RGBA8, rows from the bottom up as in the engine.
        internal byte[] mPixels;

        public Texture2D(int width, int height)
        {
            mWidth = width;
            mHeight = height;
            mPixels = new byte[width * height * 4];
        }

        public override int width { get { return mWidth; } }
        public override int height { get { return mHeight; } }

        // Copies the screen's pixels (opaque black, nothing is rendered) into this texture at destX, destY.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                int ty = destY + y, sy = (int)source.y + y;
                if (ty < 0 || ty >= mHeight || sy < 0 || sy >= Screen.height)
                    continue;
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x, sx = (int)source.x + x;
                    if (tx < 0 || tx >= mWidth || sx < 0 || sx >= Screen.width)
                        continue;
                    int i = (ty * mWidth + tx) * 4;
                    mPixels[i] = 0;
                    mPixels[i + 1] = 0;
                    mPixels[i + 2] = 0;
                    mPixels[i + 3] = 255;
                }
            }
        }

        public void Apply()
        {
        }
    }
}
