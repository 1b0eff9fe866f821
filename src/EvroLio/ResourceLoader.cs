/*
 * Loads assets by id through Unity's Resources.Load, returning null when nothing matches.
 */
using System;
using UnityEngine;

namespace EvroLio
{
	public class ResourceLoader
	{
		private static string path = "Assets/Data/bundle/";

		public static UnityEngine.Object Load(string resourceId)
		{
			return Resources.Load(resourceId);
		}
	}
}
