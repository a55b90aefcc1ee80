// Stand-in for the Unity engine: Texture2D - nothing is rendered here and nothing reads pixels back, so ReadPixels and Apply have nothing to do.
namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
}
