/*
 * Keeps named AssetBundles in a sorted list and loads prefabs from them, falling back to Resources
 * when no bundle supplies the object. LoadObject picks a bundle from the second segment of the
 * path, then re-resolves every shader on the loaded prefab by name. UnmountAll unloads and forgets
 * every mounted bundle, and OnDestroy calls it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataLoadManager : MonoBehaviour
{
	/// <summary>
	/// SortedList.Add throws ArgumentException on a name that is already mounted.
	/// </summary>
	public void MountAdd(string name, AssetBundle ab)
	{
		this.m_AssetBundles.Add(name, ab);
	}

	/// <summary>
	/// Unload(true) also unloads objects already loaded from each bundle, then the list is emptied.
	/// </summary>
	public void UnmountAll()
	{
		foreach (AssetBundle assetBundle in this.m_AssetBundles.Values)
		{
			assetBundle.Unload(true);
		}
		this.m_AssetBundles.Clear();
	}

	public AudioClip LoadAsAudioClip(string dataPathName)
	{
		return (AudioClip)Resources.Load(dataPathName);
	}

	/// <summary>
	/// The bundle key is the second '/' segment when there are several, else the whole path:
	/// "UI/Atlas/Main" looks in bundle "Atlas" for "UI/Atlas/Main.prefab". Any miss falls through
	/// to Resources.Load.
	/// </summary>
	public GameObject LoadObject(string dataPathName)
	{
		GameObject gameObject = null;
		if (gameObject == null)
		{
			AssetBundle assetBundle;
			string[] array = dataPathName.Split(new char[]
			{
				'/'
			}, StringSplitOptions.RemoveEmptyEntries);
			if (this.m_AssetBundles.TryGetValue((array.Length > 1) ? array[1] : dataPathName, out assetBundle) && assetBundle.Contains(dataPathName + ".prefab"))
			{
				gameObject = (assetBundle.Load(dataPathName + ".prefab", typeof(GameObject)) as GameObject);
			}
			if (gameObject != null)
			{
				UIAtlas component = gameObject.GetComponent<UIAtlas>();
				if (component != null && component.spriteMaterial != null)
				{
					// Each shader is replaced by the one Shader.Find returns for its name, on the
					// atlas material, UITexture, root renderer and child renderers, inactive ones
					// included.
					component.spriteMaterial.shader = Shader.Find(component.spriteMaterial.shader.name);
				}
				UITexture component2 = gameObject.GetComponent<UITexture>();
				if (component2 != null && component2.shader != null)
				{
					component2.shader = Shader.Find(component2.shader.name);
				}
				Renderer component3 = gameObject.GetComponent<Renderer>();
				if (component3 != null)
				{
					foreach (Material material in component3.sharedMaterials)
					{
						material.shader = Shader.Find(material.shader.name);
					}
				}
				foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
				{
					foreach (Material material2 in renderer.sharedMaterials)
					{
						material2.shader = Shader.Find(material2.shader.name);
					}
				}
			}
		}
		if (gameObject == null)
		{
			try
			{
				gameObject = (GameObject)Resources.Load(dataPathName, typeof(GameObject));
			}
			catch (Exception ex)
			{
				// Load failures are only logged, so the method returns null.
				Debug.Log(ex.ToString());
			}
		}
		return gameObject;
	}

	private void OnDestroy()
	{
		this.UnmountAll();
	}

	public SortedList<string, AssetBundle> m_AssetBundles = new SortedList<string, AssetBundle>();
}
