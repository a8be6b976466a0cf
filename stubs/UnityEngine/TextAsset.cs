// Stand-in for the Unity engine: a text file asset (a placeholder is empty).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }

		public byte[] bytes
		{
			get { return Encoding.UTF8.GetBytes(text); }
		}
	}
}
