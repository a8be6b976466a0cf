// Stand-in for the Unity engine: the project's physics layers and sorting layers (fixed tables).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "Field";
		}

		/// <summary>-1 for a name not in the table.</summary>
		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : Array.IndexOf(names, layerName);
		}
	}

	public struct SortingLayer
	{
		/// <summary>Back to front; a layer's id is its index here.</summary>
		static readonly string[] names = { "Default", "CharacterArea", "MissionArea" };

		/// <summary>0 (Default) for a name not in the table.</summary>
		public static int NameToID(string name)
		{
			int i = name == null ? -1 : Array.IndexOf(names, name);
			return i < 0 ? 0 : i;
		}

		/// <summary>"" for an unknown id.</summary>
		public static string IDToName(int id)
		{
			return id >= 0 && id < names.Length ? names[id] : "";
		}
	}
}
